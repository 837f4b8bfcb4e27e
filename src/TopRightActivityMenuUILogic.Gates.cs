using System;
using System.Collections.Generic;
using Shark;

/// <summary>An activity button switched by the server config: its window, and the function bit (-100 none) and mission flag (-1 none) it needs.</summary>
public class AcBaseMenu
{
    public int AcID;
    public DateTime tStart, tEnd;
    public EFunctionOpenID funcOpenId;
    public EMissionFlagId mfId;
}

/// <summary>The activity bar's chong-ji gift button, and the gates its buttons ask.</summary>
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

    /// <summary>The gates that leave a closed activity's entry (its button asks them whether it is still open).</summary>
    private Dictionary<int, Action> m_AddOnlyGates;

    /// <summary>
    /// The activity is still open: a gate that only adds its entry adds it again to the list without
    /// it (a closed one stays dropped). The other gates recycle their own buttons.
    /// </summary>
    public bool IsGateOpen(int nActivityID)
    {
        if (m_AddOnlyGates == null)
            m_AddOnlyGates = new Dictionary<int, Action> { { 1001, AddZuoJiBaoJiActivity }, { 1002, AddYunGouActivity }, { 1013, AddMergeActivity }, { 1014, AddSealMenu }, { 1015, CheckRechargeGiftMenu }, { 1100, AddTaiGuYiBaoActivity }, { 2901, AddJuBaoActivity } };
        Action gate;
        if (!m_AddOnlyGates.TryGetValue(nActivityID, out gate))
            return true;
        List<FB_ActivityBase> savedList = m_RunTimeDataList;
        m_RunTimeDataList = savedList.FindAll(d => d.ID != nActivityID);
        gate();
        bool open = IsContains(nActivityID);
        if (open)
            m_RunTimeDataList = savedList;
        return open;
    }
}
