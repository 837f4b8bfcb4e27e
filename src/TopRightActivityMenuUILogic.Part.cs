using System;
using Shark;

/// <summary>An activity button switched by the server config: its window, and the function bit (-100 none) and mission flag (-1 none) it needs.</summary>
public class AcBaseMenu
{
    public int AcID;
    public DateTime tStart, tEnd;
    public EFunctionOpenID funcOpenId;
    public EMissionFlagId mfId;
}

/// <summary>The activity bar's other part: the chong-ji gift button.</summary>
public partial class TopRightActivityMenuUILogic
{
    public const int CHONGJI_GIFT_ACTIVITY_ID = 3310;

    /// <summary>The chong-ji gift (3310): its function bit and the server's window.</summary>
    private void AddChongJiGiftActivity()
    {
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(CHONGJI_GIFT_ACTIVITY_ID);
        if (data == null) return;
        ServerConfig cfg = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if ((data.FunctionBaseID <= 0 || BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID))
            && curDate >= cfg.ChongJiGiftStartTime && curDate < cfg.ChongJiGiftEndTime)
        {
            if (!IsContains(data.ID)) m_RunTimeDataList.Add(data);
        }
        else RecycleItem(GetMenuItem(data.ID));
    }
}
