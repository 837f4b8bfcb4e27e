// Stand-in for the game server: its mission side. The player's missions (Missions.json "Start") go to
// the client after enter game; accept, submit, abandon and skip are answered with the mission changes a
// game server makes; typed commands push the changes of kills and pick-ups that happen on the server.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Shark;

public partial class GameServerHost
{
    public static string MissionsFile = Path.Combine(AppContext.BaseDirectory, "Missions.json");
    readonly Dictionary<Client, SMDMission> m_Missions = new Dictionary<Client, SMDMission>();
    JObject m_MissionDefs;

    JObject MissionDefs { get { return m_MissionDefs ?? (m_MissionDefs = JObject.Parse(File.ReadAllText(MissionsFile))); } }

    SMDMission MissionsOf(Client client) { lock (m_Missions) return m_Missions.TryGetValue(client, out SMDMission m) ? m : null; }

    bool AnswerMission(Client client, object packet)
    {
        SMDMission missions = MissionsOf(client);
        switch (packet)
        {
            case CG_EnterGame _:
                if (!m_Accounts.ContainsKey(client)) return false;
                missions = MissionDefs["Start"].ToObject<SMDMission>();
                lock (m_Missions) m_Missions[client] = missions;
                Send(client, new GC_MissionSync { Missions = missions });
                return false;
            case CG_MissionAccept accept when missions != null:
                int id = accept.missionId;
                if (id <= 0 && accept.roundId > 0) id = (int?)MissionDefs["RoundMissions"][accept.roundId.ToString()] ?? -1;
                FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(id);
                SMDMissionUnit held = Held(missions, id);
                if (row == null || held != null && held.State != (int)EMission_State.E_STATE_FAIL) { Print(client, "mission " + id + ": cannot accept"); return true; }
                JToken def = MissionDefs["OnAccept"][id.ToString()];
                SMDMissionUnit unit = new SMDMissionUnit { MissionId = id, State = (int)EMission_State.E_STATE_ACCEPTED };
                for (int i = 0; i < (int)EMission_Param_Index.EMPI_Count; i++) unit.Param.Add(0);
                if (def != null && def["Param"] != null) foreach (JProperty p in def["Param"]) unit.Param[int.Parse(p.Name)] = (int)p.Value;
                int state = def != null && def["State"] != null ? (int)def["State"] : unit.State;
                missions.Missions.Remove(held);   // a failed mission is taken up anew
                missions.Missions.Add(unit);
                Send(client, new GC_MissionAdd { Mission = unit });
                if (state != unit.State) SetState(client, missions, id, state);
                return true;
            case CG_MissionComplete complete when missions != null:
                SMDMissionUnit done = Held(missions, complete.missionId);
                if (done == null || done.State != (int)EMission_State.E_STATE_FINISH) { Print(client, "mission " + complete.missionId + ": not finished"); return true; }
                Commit(client, missions, done);
                return true;
            case CG_MissionAbandon abandon when missions != null:
                if (Held(missions, abandon.missionId) == null) return true;
                missions.Missions.RemoveAll(u => u.MissionId == abandon.missionId);
                Send(client, new GC_MissionDel { MissionId = abandon.missionId });
                Send(client, new GC_MissionAbandon { MissionId = abandon.missionId });
                return true;
            case CG_MissionSkip skip when missions != null:
                SMDMissionUnit skipped = Held(missions, skip.MissionId);
                FB_MissionBase skipRow = FB_MissionBaseProvider.Instance.GetDataById(skip.MissionId);
                int cost = skipRow != null ? skipRow.GetPassMissionCostList((int)EMissionCost.E_YuanBao) : -1;
                if (skipped == null || cost <= 0 || !PayYuanBao(client, cost)) { Print(client, "mission " + skip.MissionId + ": skip refused"); return true; }
                Commit(client, missions, skipped);
                return true;
        }
        return false;
    }

    static SMDMissionUnit Held(SMDMission missions, int id) { return missions.Missions.Find(u => u.MissionId == id); }

    void SetState(Client client, SMDMission missions, int id, int state)
    {
        SMDMissionUnit unit = Held(missions, id);
        if (unit == null) return;
        unit.State = state;
        Send(client, new GC_MissionState { MissionId = id, State = state, SelectNum = 1 });
    }

    /// <summary>A submitted mission leaves the list and is committed; a round mission counts a round.</summary>
    void Commit(Client client, SMDMission missions, SMDMissionUnit unit)
    {
        missions.Missions.Remove(unit);
        if (!missions.Committed.Contains(unit.MissionId)) missions.Committed.Add(unit.MissionId);
        FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(unit.MissionId);
        SMDMissionRound round = row != null ? missions.Rounds.Find(r => r.SubId == row.SubId) : null;
        if (round != null) round.RoundInSection++;
        Send(client, new GC_MissionDel { MissionId = unit.MissionId });
        Send(client, new GC_MissionCommit { MissionId = unit.MissionId, Committed = true, ShowDialogue = true });
    }

    /// <summary>Pays from bound yuanbao, else from yuanbao; the new money goes to the client.</summary>
    bool PayYuanBao(Client client, long cost)
    {
        GC_SyncPlayerState state = StateOf(client);
        if (state == null || state.Attr == null) return false;
        foreach (MONEYTYPE type in new[] { MONEYTYPE.MONEY_BANDGOLD, MONEYTYPE.MONEY_YUANBAO })
        {
            SMDMoney money = state.Attr.Money.Find(m => m.Type == (int)type);
            if (money == null || money.Value < cost) continue;
            money.Value -= cost;
            Send(client, new GC_SyncPlayerState { Attr = state.Attr });
            return true;
        }
        return false;
    }

    /// <summary>
    /// Typed commands: "mission add ID [STATE]", "mission param ID INDEX VALUE", "mission state ID STATE",
    /// "mission del ID"; "money yb|bind N" sets yuanbao or bound yuanbao. False for others.
    /// </summary>
    public bool CommandMission(string line)
    {
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 3 && w[0] == "money" && (w[1] == "yb" || w[1] == "bind"))
        {
            MONEYTYPE type = w[1] == "yb" ? MONEYTYPE.MONEY_YUANBAO : MONEYTYPE.MONEY_BANDGOLD;
            foreach (Client client in ClientList())
            {
                GC_SyncPlayerState state = StateOf(client);
                if (state == null || state.Attr == null) continue;
                state.Attr.Money.RemoveAll(m => m.Type == (int)type);
                state.Attr.Money.Add(new SMDMoney { Type = (int)type, Value = long.Parse(w[2]) });
                Send(client, new GC_SyncPlayerState { Attr = state.Attr });
            }
            return true;
        }
        if (w.Length < 3 || w[0] != "mission") return false;
        int id = int.Parse(w[2]);
        foreach (Client client in ClientList())
        {
            SMDMission missions = MissionsOf(client);
            if (missions == null) continue;
            SMDMissionUnit unit = Held(missions, id);
            switch (w[1])
            {
                case "add":
                    if (unit != null) break;
                    unit = new SMDMissionUnit { MissionId = id, State = w.Length > 3 ? int.Parse(w[3]) : (int)EMission_State.E_STATE_ACCEPTED };
                    for (int i = 0; i < (int)EMission_Param_Index.EMPI_Count; i++) unit.Param.Add(0);
                    missions.Missions.Add(unit);
                    Send(client, new GC_MissionAdd { Mission = unit });
                    break;
                case "param":
                    if (unit == null || w.Length < 5) break;
                    unit.Param[int.Parse(w[3])] = int.Parse(w[4]);
                    Send(client, new GC_MissionParam { MissionId = id, Index = int.Parse(w[3]), Value = int.Parse(w[4]) });
                    break;
                case "state":
                    if (w.Length > 3) SetState(client, missions, id, int.Parse(w[3]));
                    break;
                case "del":
                    if (unit == null) break;
                    missions.Missions.Remove(unit);
                    Send(client, new GC_MissionDel { MissionId = id });
                    break;
                default: return false;
            }
        }
        return true;
    }
}
