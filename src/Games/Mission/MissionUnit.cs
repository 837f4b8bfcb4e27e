using System.Collections.Generic;
using ProtoBuf;
using Shark;

/// <summary>A mission as the server holds it: id, state and its 17 params.</summary>
[ProtoContract]
public class SMDMissionUnit
{
    [ProtoMember(1)] public int MissionId;
    [ProtoMember(2)] public int State;
    [ProtoMember(3)] public List<int> Param = new List<int>();
}

/// <summary>Rounds done of a round config (daily, guild): in the current section and in the cool-down time.</summary>
[ProtoContract]
public class SMDMissionRound
{
    [ProtoMember(1)] public int SubId;
    [ProtoMember(2)] public int RoundInSection;
    [ProtoMember(3)] public int RoundInCDTime;
}

/// <summary>The player's missions at enter game: those held and the ids already committed (done).</summary>
[ProtoContract]
public class SMDMission
{
    [ProtoMember(1)] public List<SMDMissionUnit> Missions = new List<SMDMissionUnit>();
    [ProtoMember(2)] public List<int> Committed = new List<int>();
    [ProtoMember(3)] public List<SMDMissionRound> Rounds = new List<SMDMissionRound>();
}

/// <summary>A held mission (or, for NPC dialogs, one that can be accepted).</summary>
public class MissionUnit
{
    public int MissionId;
    public EMission_State State;
    public int[] Param = new int[(int)EMission_Param_Index.EMPI_Count];
    /// <summary>A hint string id (FB_ClientDictionary) the tracker shows under the mission; -1 none.</summary>
    public int CommonTipStrId = -1;
    /// <summary>Set when the tracker must redraw this mission; the tracker clears it.</summary>
    public bool IsDirty;

    public MissionUnit(int missionId) { MissionId = missionId; State = EMission_State.E_STATE_CAN_ACCEPT; }

    public MissionUnit(SMDMissionUnit s)
    {
        MissionId = s.MissionId;
        State = (EMission_State)s.State;
        for (int i = 0; i < Param.Length && i < s.Param.Count; i++) Param[i] = s.Param[i];
    }

    public void SetDirty() { IsDirty = true; }
}

/// <summary>The player's missions (the mission part of MissionContainer).</summary>
public partial class MissionContainer
{
    public Dictionary<int, MissionUnit> MissionDict = new Dictionary<int, MissionUnit>();
    private readonly HashSet<int> m_Committed = new HashSet<int>();

    public MissionContainer() { }

    public MissionContainer(SMDMission s)
    {
        if (s == null) return;
        foreach (SMDMissionUnit u in s.Missions) AddMissionUnit(u);
        m_Committed.UnionWith(s.Committed);
    }

    public void AddMissionUnit(SMDMissionUnit s) { MissionDict[s.MissionId] = new MissionUnit(s); }
    public void DelMissionUnit(int id) { MissionDict.Remove(id); }

    public void SetMissionState(int id, int state)
    {
        MissionUnit u;
        if (MissionDict.TryGetValue(id, out u)) { u.State = (EMission_State)state; u.SetDirty(); }
    }

    /// <summary>A mission not held reads as can-accept.</summary>
    public EMission_State GetMissionState(int id)
    {
        MissionUnit u;
        return MissionDict.TryGetValue(id, out u) ? u.State : EMission_State.E_STATE_CAN_ACCEPT;
    }

    public void SetMissionParam(int id, int index, int value)
    {
        MissionUnit u;
        if (MissionDict.TryGetValue(id, out u) && index >= 0 && index < u.Param.Length) { u.Param[index] = value; u.SetDirty(); }
    }

    public int GetMissionParam(int id, int index)
    {
        MissionUnit u;
        return MissionDict.TryGetValue(id, out u) && index >= 0 && index < u.Param.Length ? u.Param[index] : 0;
    }

    public void SetMissionCommit(int id, bool committed) { if (committed) m_Committed.Add(id); else m_Committed.Remove(id); }
    public bool IsMissionCommit(int id) { return m_Committed.Contains(id); }
}

/// <summary>
/// The table's missions not yet committed (or repeatable), kept in id order so the acceptable ones
/// of a type are found without walking the whole table.
/// </summary>
public class MissionCache
{
    private readonly List<int> m_Open = new List<int>();

    public void SyncServerMissionCommit()
    {
        m_Open.Clear();
        MissionContainer missions = GameManager.gameManager.MissionManager.Missions;
        foreach (FB_MissionBase row in FB_MissionBaseProvider.Instance.ListData)
        {
            FB_MissionLimit limit = FB_MissionLimitProvider.Instance.GetDataById(row.LimitID);
            if (!missions.IsMissionCommit(row.Id) || (limit != null && limit.IsLoop)) m_Open.Add(row.Id);
        }
        m_Open.Sort();
    }

    /// <summary>The acceptable missions of a type, in a list from MyListPool (the caller recycles it).</summary>
    public List<int> GetMissionCanAccept(int missionType)
    {
        List<int> ret = MyListPool<int>.Get();
        MissionManager manager = GameManager.gameManager.MissionManager;
        foreach (int id in m_Open)
            if (manager.GetMissionType(id) == missionType && manager.CanAcceptMission(id)) ret.Add(id);
        return ret;
    }

    public void RemoveCommitMission(int id)
    {
        FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(id);
        FB_MissionLimit limit = row != null ? FB_MissionLimitProvider.Instance.GetDataById(row.LimitID) : null;
        if (limit == null || !limit.IsLoop) m_Open.Remove(id);
    }
}

/// <summary>Rounds done per round config, from the server's mission sync.</summary>
public class MissionRoundManager
{
    public static readonly MissionRoundManager Instance = new MissionRoundManager();
    private readonly Dictionary<int, SMDMissionRound> m_Rounds = new Dictionary<int, SMDMissionRound>();

    public void Sync(List<SMDMissionRound> rounds)
    {
        m_Rounds.Clear();
        if (rounds != null) foreach (SMDMissionRound r in rounds) m_Rounds[r.SubId] = r;
    }

    public int GetRoundInSection(int subId) { SMDMissionRound r; return m_Rounds.TryGetValue(subId, out r) ? r.RoundInSection : 0; }
    public int GetRoundInCDTime(int subId) { SMDMissionRound r; return m_Rounds.TryGetValue(subId, out r) ? r.RoundInCDTime : 0; }
}
