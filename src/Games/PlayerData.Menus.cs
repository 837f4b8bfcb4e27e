using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the main screen's menus read of the player: session flags "screen already
/// opened" that switch the menu effects off, the activity bar's data objects, and the scene the
/// player is in.
/// </summary>
public partial class PlayerData
{
    public bool IsOpenKaiFuPaiHang { get; set; }
    public bool IsOpenRecharge { get; set; }
    public bool IsOpenRecharge2 { get; set; }
    public bool IsOpenRechargeNew { get; set; }
    public bool IsOpenZhanJia { get; set; }
    public bool IsOpenFuLi { get; set; }
    public bool IsOfflineRewardRedPoint { get; set; }
    public bool IsOnTowerGuide { get; set; }
    public int CurSceneClassId { get; set; }
    public int CopySceneId { get; set; }

    public ActivityTimeManager ActivityTimeManager = new ActivityTimeManager();
    public ActivityDaZhiGouData ActivityDaZhiGouData = new ActivityDaZhiGouData();
    public MergeConsumeRankData MergeConsumeRankData = new MergeConsumeRankData();
    public ZhanJiaData ZhanJiaData = new ZhanJiaData();
    /// <summary>The seal activity is on.</summary>
    public bool Seal;
    /// <summary>When the recharge gift began (ms); its button shows for 7 days.</summary>
    public long RechargeGiftTime;
    /// <summary>The TaiGu relic shop's end (ms, negative: none) and its items.</summary>
    public long TaiGuRelicEndTime = -1;
    public List<TaiGuRelicItem> TaiGuRelicData = new List<TaiGuRelicItem>();
    public List<SMDLingYuanGou> LingYuanGouData = new List<SMDLingYuanGou>();
    public GC_QianKunDuoBao QianKunDuoBaoData;
    public int ServerLevel;
    /// <summary>Times each level gift was bought.</summary>
    public readonly Dictionary<int, int> LvlGiftLimit = new Dictionary<int, int>();
    public int GetLvlGiftLimit(int giftIndex) { int n; return LvlGiftLimit.TryGetValue(giftIndex, out n) ? n : 0; }
}

public class TaiGuRelicItem
{
    public int TabId, BuyCount;
    public long ItemValidTime;
}

/// <summary>A zero-yuan purchase; state 0: its rebate is not claimed yet.</summary>
public class SMDLingYuanGou
{
    public int state;
}

public class GC_QianKunDuoBao
{
    public class Data { public List<int> RewList = new List<int>(); }
    /// <summary>The activity's end, ticks (/10000 gives ms).</summary>
    public long ActContinueTime;
    public Data DuoBaoData = new Data();
}

/// <summary>The phoenix armour's painting dots.</summary>
public class ZhanJiaData
{
    public bool PaintingRewardRedPoint, PaintingMissionRedPoint;
    public bool CheckZhanJiaPaintingRewardRedPoint() { return PaintingRewardRedPoint; }
    public bool CheckZhanJiaPaintingMissionRedPoint() { return PaintingMissionRedPoint; }
}
