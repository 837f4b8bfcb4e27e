using System.Collections.Generic;
using ProtoBuf;
using Shark;

/// <summary>A ServerConfig value by field name: a time in ticks, a number or a switch (0/1).</summary>
[ProtoContract] public class SMDConfigValue
{
    [ProtoMember(1)] public string Name;
    [ProtoMember(2)] public long Value;
}

/// <summary>An activity window by base id; times in ticks.</summary>
[ProtoContract] public class SMDNewRechargeActivity
{
    [ProtoMember(1)] public int BaseId;
    [ProtoMember(2)] public long StartTime;
    [ProtoMember(3)] public long EndTime;
}

/// <summary>An open activity of a group (ActivityTimeManager); times in ticks.</summary>
[ProtoContract] public class SMDActivityTime
{
    [ProtoMember(1)] public int Group;
    [ProtoMember(2)] public int ABId;
    [ProtoMember(3)] public long StartTime;
    [ProtoMember(4)] public long EndTime;
}

/// <summary>The server's activity configuration: sent right after enter game and again when it changes.</summary>
[ProtoContract] public class GC_ServerConfig
{
    [ProtoMember(1)] public List<SMDConfigValue> Values = new List<SMDConfigValue>();
    [ProtoMember(2)] public List<SMDNewRechargeActivity> NewRechargeActivities = new List<SMDNewRechargeActivity>();
    [ProtoMember(3)] public SMDNewRechargeActivity JuBaoPen;
    [ProtoMember(4)] public List<int> ClosedActivityIds = new List<int>();
    [ProtoMember(5)] public List<SMDActivityTime> ActivityTimes = new List<SMDActivityTime>();
    /// <summary>Mission flags and data slots the activity gates read (id, value).</summary>
    [ProtoMember(6)] public List<SMDConfigValue> MissionFlags = new List<SMDConfigValue>();
    [ProtoMember(7)] public List<SMDConfigValue> MissionData = new List<SMDConfigValue>();
}

public static class GC_ServerConfigHandler
{
    public static void Execute(GC_ServerConfig packet)
    {
        GameManager.gameManager.ServerCfg.Apply(packet);
        GameManager.gameManager.PlayerDataPool.ActivityTimeManager.SetActivityTimes(packet.ActivityTimes);
        MissionContainer missions = GameManager.gameManager.MissionManager.Missions;
        foreach (SMDConfigValue v in packet.MissionFlags) missions.SetMissionFlagById(int.Parse(v.Name), v.Value != 0);
        foreach (SMDConfigValue v in packet.MissionData) missions.SetMissionDataById(int.Parse(v.Name), (int)v.Value);
        CEventManager.Instance.FireEvent(EEventType.Event_OnGCServerConfigBack);
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateActivityMenu);
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateActivityMenuRedPoint);
    }
}

/// <summary>Clears a function's "new" badge (its mission flag).</summary>
[ProtoContract] public class CG_CancelNewIcon_Ask
{
    [ProtoMember(1)] public int MFId;
}

/// <summary>The server cleared the flag.</summary>
[ProtoContract] public class GC_CancelNewIcon_Ret
{
    [ProtoMember(1)] public int MFId;
}

public static class GC_CancelNewIcon_RetHandler
{
    public static void Execute(GC_CancelNewIcon_Ret packet)
    {
        GameManager.gameManager.MissionManager.Missions.SetMissionFlagById(packet.MFId, false);
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateActivityMenuRedPoint);
    }
}

/// <summary>Asks for the ancient-seal (treasure hunt) screen's data.</summary>
[ProtoContract] public class CG_OpenSearchAncientSealUI_Ask
{
    [ProtoMember(1)] public int ActivityId;
}

/// <summary>Sends the ancient-seal data request when the treasure-hunt activity opens.</summary>
public static class CG_OpenSearchAncientSealUI_RetHandler
{
    public static void Execute()
    {
        NetworkSystem.Instance.SendMessage(new CG_OpenSearchAncientSealUI_Ask { ActivityId = GameManager.gameManager.ServerCfg.ActivityTreasureHuntId });
    }
}

/// <summary>A limited activity is announced (FB_LimitActivityBroadcast id): the bar shows and highlights it.</summary>
[ProtoContract] public class GC_LimitActivityBroadcast
{
    [ProtoMember(1)] public int Id;
}

public static class GC_LimitActivityBroadcastHandler
{
    public static void Execute(GC_LimitActivityBroadcast packet)
    {
        CEventManager.Instance.FireEvent<int>(EEventType.Event_UpdatePreActivityMenu, packet.Id);
    }
}
