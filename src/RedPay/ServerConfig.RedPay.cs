using System;

public partial class ServerConfig
{
    /// <summary>The keepsake exchange shop's window (UpAndRedPointManager.CheckXinWuDuiHuanShop).</summary>
    public DateTime XinWuExchangeStartTime, XinWuExchangeEndTime;
}
