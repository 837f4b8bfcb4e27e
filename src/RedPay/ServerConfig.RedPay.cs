using System;
using System.Collections.Generic;

public partial class ServerConfig
{
    /// <summary>The keepsake exchange shop's window (UpAndRedPointManager.CheckXinWuDuiHuanShop).</summary>
    public DateTime XinWuExchangeStartTime, XinWuExchangeEndTime;
    /// <summary>The running direct-purchase (flash-sale) activities (GC_RedPayConfig).</summary>
    public List<DirectPurchaseActivity> DirectPurchaseActivities = new List<DirectPurchaseActivity>();
}
