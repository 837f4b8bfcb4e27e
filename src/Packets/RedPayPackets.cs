using System.Collections.Generic;
using ProtoBuf;

/// <summary>Claims a reward: Type 16 is a first-recharge tier (nParam1 = tier index + 1).</summary>
[ProtoContract] public class CG_RewardType
{
    [ProtoMember(1)] public int Type;
    [ProtoMember(2)] public int nParam1;
}

/// <summary>The claim's answer (Result 0 granted; the changed mission data slots come before it).</summary>
[ProtoContract] public class GC_RewardType_Ret
{
    [ProtoMember(1)] public int Type;
    [ProtoMember(2)] public int nParam1;
    [ProtoMember(3)] public int Result;
}

public static class GC_RewardType_RetHandler
{
    /// <summary>The tip of a refused claim: the reward cannot be claimed (not reached, or claimed already).</summary>
    public const int TYPE_NEW_FIRST_RECHARGE = 16, TIP_CANNOT_CLAIM = 139021;
    public static void Execute(GC_RewardType_Ret p)
    {
        if (p.Result != 0) { MessageTipManager.ShowTips(TIP_CANNOT_CLAIM); return; }
        if (p.Type == TYPE_NEW_FIRST_RECHARGE) CEventManager.Instance.FireEvent(EEventType.Event_NewFirstSwitchTab);
        CEventManager.Instance.FireEvent(EEventType.Event_MissionChange);
        CEventManager.Instance.FireEvent(EEventType.Event_CheckAllRedPoint);
    }
}

/// <summary>A direct-purchase (flash-sale) activity: its kind (21 ...), FB_IapGift2.IapId, its window in DateTime ticks.</summary>
[ProtoContract] public class DirectPurchaseActivity
{
    [ProtoMember(1)] public int Kind;
    [ProtoMember(2)] public int ActivityId;
    [ProtoMember(3)] public long StartTime;
    [ProtoMember(4)] public long EndTime;
}

/// <summary>The recharge and shop windows of the server's config: the running direct purchases, the keepsake exchange window (ticks).</summary>
[ProtoContract] public class GC_RedPayConfig
{
    [ProtoMember(1)] public List<DirectPurchaseActivity> DirectPurchaseActivities = new List<DirectPurchaseActivity>();
    [ProtoMember(2)] public long XinWuExchangeStartTime;
    [ProtoMember(3)] public long XinWuExchangeEndTime;
}

public static class GC_RedPayConfigHandler
{
    public static void Execute(GC_RedPayConfig p)
    {
        ServerConfig cfg = GameManager.gameManager.ServerCfg;
        cfg.DirectPurchaseActivities = p.DirectPurchaseActivities;
        cfg.XinWuExchangeStartTime = new System.DateTime(p.XinWuExchangeStartTime);
        cfg.XinWuExchangeEndTime = new System.DateTime(p.XinWuExchangeEndTime);
        // A direct purchase is the activity of its kind (group) with the gift's activity id: the activity bar shows its button.
        GameManager.gameManager.PlayerDataPool.ActivityTimeManager.AddActivityTimes(p.DirectPurchaseActivities.ConvertAll(d => new SMDActivityTime { Group = d.Kind, ABId = d.ActivityId, StartTime = d.StartTime, EndTime = d.EndTime }));
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateActivityMenu);
    }
}
