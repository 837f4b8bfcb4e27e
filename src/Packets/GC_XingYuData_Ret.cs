/*
 * Two star-racing packets and their handlers: the full state and a later change. Each handler
 * passes its packet straight to GameManager's XingYuRacingManager, SetXingYuData for the full
 * state and UpdateXingYuData for the change, without reading any field itself.
 */
using System.Collections.Generic;
using ProtoBuf;

/// <summary>The star-racing event state: group, tickets, score, racing and map progress, stars, missions, rewards.</summary>
[ProtoContract]
public class GC_XingYuData_Ret
{
    [ProtoMember(1)] public int GroupID;
    [ProtoMember(2)] public int MenPiao;
    [ProtoMember(3)] public int MenPiaoRate;
    [ProtoMember(4)] public int UserScore;
    /// <summary>
    /// JingSuProgress is a string while AllMapProgress is a float, and the handler passes both on
    /// unparsed.
    /// </summary>
    [ProtoMember(5)] public string JingSuProgress;
    [ProtoMember(6)] public int JingSuRank;
    [ProtoMember(7)] public float AllMapProgress;
    [ProtoMember(8)] public int AllMapRank;
    /// <summary>
    /// The list fields start empty, so a packet with no entries gives the manager an empty list,
    /// not null. JiJieInfo and RewardInfo have no initializer and stay null when absent.
    /// </summary>
    [ProtoMember(9)] public List<SMDStarCraftStarUnit> StarData = new List<SMDStarCraftStarUnit>();
    [ProtoMember(10)] public SMDStarCraftJiJieInfo JiJieInfo;
    [ProtoMember(11)] public List<SMDStarCraftMissionData> MissionList = new List<SMDStarCraftMissionData>();
    [ProtoMember(12)] public SMDStarCraftUserReward RewardInfo;
}

public static class GC_XingYuData_RetHandler
{
    public static void Execute(GC_XingYuData_Ret packet) { GameManager.gameManager.XingYuRacingManager.SetXingYuData(packet); }
}

/// <summary>The star-racing user data after a change (tickets, scores, missions, rewards).</summary>
[ProtoContract]
public class GC_UpdateXingYuData_Ret
{
    [ProtoMember(1)] public long SeasonStartDate;
    [ProtoMember(2)] public int MenPiao;
    [ProtoMember(3)] public int MenPiaoRate;
    [ProtoMember(4)] public int UserScore;
    [ProtoMember(5)] public int LeftScore;
    [ProtoMember(6)] public List<SMDStarCraftMissionData> MissionList = new List<SMDStarCraftMissionData>();
    [ProtoMember(7)] public SMDStarCraftUserReward RewardInfo;
}

public static class GC_UpdateXingYuData_RetHandler
{
    public static void Execute(GC_UpdateXingYuData_Ret packet) { GameManager.gameManager.XingYuRacingManager.UpdateXingYuData(packet); }
}
