using System.Collections.Generic;
using ProtoBuf;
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

    /// <summary>The server's activity data (GC_SyncPlayerState.Activities): the activity bar checks its gates again.</summary>
    public void ApplyActivities(SMDActivityPart p)
    {
        Seal = p.Seal;
        RechargeGiftTime = p.RechargeGiftTime;
        TaiGuRelicEndTime = p.TaiGuRelicEndTime;
        TaiGuRelicData = p.TaiGuRelicData;
        LingYuanGouData = p.LingYuanGouData;
        QianKunDuoBaoData = p.QianKunDuoBaoData;
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateActivityMenu);
    }
}

/// <summary>The player's activity data that the activity bar's gates read, as the server sends it.</summary>
[ProtoContract] public class SMDActivityPart
{
    [ProtoMember(1)] public bool Seal;
    [ProtoMember(2)] public long RechargeGiftTime;
    [ProtoMember(3)] public long TaiGuRelicEndTime;
    [ProtoMember(4)] public List<TaiGuRelicItem> TaiGuRelicData = new List<TaiGuRelicItem>();
    [ProtoMember(5)] public List<SMDLingYuanGou> LingYuanGouData = new List<SMDLingYuanGou>();
    [ProtoMember(6)] public GC_QianKunDuoBao QianKunDuoBaoData;
}

/// <summary>A TaiGu relic shop item: times bought, on sale until ItemValidTime (ms).</summary>
[ProtoContract] public class TaiGuRelicItem
{
    [ProtoMember(1)] public int TabId;
    [ProtoMember(2)] public int BuyCount;
    [ProtoMember(3)] public long ItemValidTime;
}

/// <summary>A zero-yuan purchase; state 0: its rebate is not claimed yet.</summary>
[ProtoContract] public class SMDLingYuanGou
{
    [ProtoMember(1)] public int state;
}

[ProtoContract] public class GC_QianKunDuoBao
{
    [ProtoContract] public class Data { [ProtoMember(1)] public List<int> RewList = new List<int>(); }
    /// <summary>The activity's end, ticks (/10000 gives ms).</summary>
    [ProtoMember(1)] public long ActContinueTime;
    [ProtoMember(2)] public Data DuoBaoData = new Data();
}

/// <summary>The phoenix armour's painting dots.</summary>
public class ZhanJiaData
{
    public bool PaintingRewardRedPoint, PaintingMissionRedPoint;
    public bool CheckZhanJiaPaintingRewardRedPoint() { return PaintingRewardRedPoint; }
    public bool CheckZhanJiaPaintingMissionRedPoint() { return PaintingMissionRedPoint; }
}
