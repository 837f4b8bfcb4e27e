/*
 * Mission packets as protobuf contracts, with one handler per GC_ packet. Most handlers pass one
 * packet's fields straight to a MissionManager method. The sync handler first gives the round data
 * to MissionRoundManager, then replaces the mission dictionary, then fires the weather and
 * mission-list events in a fixed order. The CG_ classes hold only fields.
 */
using ProtoBuf;
using Shark;

// Mission packets: the asks the client sends (CG_*) and the server's mission changes (GC_*), each
// GC_Foo handed to GC_FooHandler.Execute on the main thread.

[ProtoContract] public class CG_MissionAccept { [ProtoMember(1)] public int missionId; [ProtoMember(2)] public int roundId; [ProtoMember(3)] public int selectNum; }
[ProtoContract] public class CG_MissionComplete { [ProtoMember(1)] public int missionId; [ProtoMember(2)] public int selectNum; [ProtoMember(3)] public long bindId; [ProtoMember(4)] public bool doubleExp; }
[ProtoContract] public class CG_MissionAbandon { [ProtoMember(1)] public int missionId; }
[ProtoContract] public class CG_MissionSkip { [ProtoMember(1)] public int MissionId; [ProtoMember(2)] public int Index; }
[ProtoContract] public class CG_PlayJump_Ask { }
[ProtoContract] public class CG_WorldTrans { [ProtoMember(1)] public int SceneId; }
[ProtoContract] public class CG_RequestSetScenePos { [ProtoMember(1)] public float PosX; [ProtoMember(2)] public float PosZ; }
[ProtoContract] public class CG_RequestTeamShip_Ask { [ProtoMember(1)] public bool IsBoard; }
[ProtoContract] public class CG_EndBloodAwaken_Ask { }
[ProtoContract] public class CG_ArtifactMissionAddImpact { [ProtoMember(1)] public int missionId; }
[ProtoContract] public class CG_RequestGoToCopyScene { [ProtoMember(1)] public bool Accept; [ProtoMember(2)] public int CopySceneId; }

/// <summary>The player's missions, sent after enter game.</summary>
[ProtoContract] public class GC_MissionSync { [ProtoMember(1)] public SMDMission Missions; }
/// <summary>
/// Add carries a whole SMDMissionUnit, while the packets after it carry only a mission id and the
/// changed field.
/// </summary>
[ProtoContract] public class GC_MissionAdd { [ProtoMember(1)] public SMDMissionUnit Mission; }
[ProtoContract] public class GC_MissionDel { [ProtoMember(1)] public int MissionId; }
/// <summary>
/// SelectNum starts at 1, so a state packet that leaves the field out still reaches SetMissionState
/// with 1 rather than 0.
/// </summary>
[ProtoContract] public class GC_MissionState { [ProtoMember(1)] public int MissionId; [ProtoMember(2)] public int State; [ProtoMember(3)] public int SelectNum = 1; }
[ProtoContract] public class GC_MissionParam { [ProtoMember(1)] public int MissionId; [ProtoMember(2)] public int Index; [ProtoMember(3)] public int Value; }
[ProtoContract] public class GC_MissionCommit { [ProtoMember(1)] public int MissionId; [ProtoMember(2)] public bool Committed; [ProtoMember(3)] public bool ShowDialogue; }
[ProtoContract] public class GC_MissionAbandon { [ProtoMember(1)] public int MissionId; }

public static class GC_MissionSyncHandler
{
    public static void Execute(GC_MissionSync p)
    {
        // A null Missions passes null to MissionRoundManager.Sync, but the next line substitutes
        // an empty SMDMission, so SyncMissionDict never receives null.
        MissionRoundManager.Instance.Sync(p.Missions != null ? p.Missions.Rounds : null);
        GameManager.gameManager.MissionManager.SyncMissionDict(p.Missions ?? new SMDMission());
        // The weather's story gate reads the held main mission; the list arrives after the scene loaded.
        CEventManager.Instance.FireEvent<bool>(EEventType.Event_SetWeatherSystemState, true);
        // Then the player's "weather off" preference, as WeatherManager.Init applies it.
        CEventManager.Instance.FireEvent(EEventType.Event_SelectShutWeatherMgr);
        // The shortcut and list refreshes come last, so their listeners read the mission
        // dictionary that was already replaced above.
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionList);
    }
}

public static class GC_MissionAddHandler
{
    /// <summary>
    /// AddMission gets p.Mission as it was deserialized; a packet without that field passes null.
    /// </summary>
    public static void Execute(GC_MissionAdd p) { GameManager.gameManager.MissionManager.AddMission(p.Mission); }
}

public static class GC_MissionDelHandler
{
    public static void Execute(GC_MissionDel p) { GameManager.gameManager.MissionManager.DelMission(p.MissionId); }
}

public static class GC_MissionStateHandler
{
    /// <summary>
    /// State and SelectNum pass through as raw ints, and no range is checked here.
    /// </summary>
    public static void Execute(GC_MissionState p) { GameManager.gameManager.MissionManager.SetMissionState(p.MissionId, p.State, p.SelectNum); }
}

public static class GC_MissionParamHandler
{
    public static void Execute(GC_MissionParam p) { GameManager.gameManager.MissionManager.SetMissionParam(p.MissionId, p.Index, p.Value); }
}

public static class GC_MissionCommitHandler
{
    /// <summary>
    /// Of the single-mission handlers, only this one fires an event after calling MissionManager.
    /// </summary>
    public static void Execute(GC_MissionCommit p)
    {
        GameManager.gameManager.MissionManager.SetMissionCommitFlag(p.MissionId, p.Committed, p.ShowDialogue);
        CEventManager.Instance.FireEvent(EEventType.Event_UpdateMissionShortcut);   // the next mission may now be acceptable
    }
}

public static class GC_MissionAbandonHandler
{
    /// <summary>
    /// This is separate from GC_MissionDel: abandon goes to OnMissionAbandon, a different
    /// MissionManager entry point.
    /// </summary>
    public static void Execute(GC_MissionAbandon p) { GameManager.gameManager.MissionManager.OnMissionAbandon(p.MissionId); }
}
