// Stand-in for the game server: the player's data. The player's state, read from the
// state file, goes to the client right after enter game; soul-stone uses and wing practise,
// break, look change and activation are answered from it, and each packet is printed.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Shark;

public partial class GameServerHost
{
    /// <summary>
    /// { "State": GC_SyncPlayerState, "FunctionOpenBits": the function-open bits set in its attributes,
    /// "XingYu": GC_XingYuData_Ret }.
    /// </summary>
    public static string PlayerStateFile = Path.Combine(AppContext.BaseDirectory, "PlayerState.json");

    const int WING_PRACTISE_EXP = 50, WING_LEVEL_EXP = 100;
    readonly Dictionary<Client, GC_SyncPlayerState> m_States = new Dictionary<Client, GC_SyncPlayerState>();

    /// <summary>The state file's player, with its function-open bits set.</summary>
    public static GC_SyncPlayerState LoadPlayerState(out GC_XingYuData_Ret xingYu)
    {
        JObject file = JObject.Parse(File.ReadAllText(PlayerStateFile));
        GC_SyncPlayerState state = file["State"].ToObject<GC_SyncPlayerState>();
        state.Attr.FunctionOpen = new byte[128];
        foreach (int bit in file["FunctionOpenBits"].ToObject<List<int>>()) BitOperator.SetBitFlag(state.Attr.FunctionOpen, bit, true);
        xingYu = file["XingYu"]?.ToObject<GC_XingYuData_Ret>();
        return state;
    }

    /// <summary>Sends the player's state (and the star-racing data) to a client that entered the game.</summary>
    public void SendPlayerState(Client client)
    {
        GC_XingYuData_Ret xingYu;
        GC_SyncPlayerState state = LoadPlayerState(out xingYu);
        lock (m_States) m_States[client] = state;
        Send(client, state);
        if (xingYu != null) Send(client, xingYu);
    }

    public void SendPlayerStateToAll()
    {
        foreach (Client client in ClientList()) SendPlayerState(client);
    }

    Client[] ClientList()
    {
        lock (m_Clients) return m_Clients.ToArray();
    }

    GC_SyncPlayerState StateOf(Client client)
    {
        lock (m_States) return m_States.TryGetValue(client, out GC_SyncPlayerState s) ? s : null;
    }

    /// <summary>Runs after login's answer: the state follows enter game; the soul-stone asks are answered here.</summary>
    bool AnswerPData(Client client, object packet)
    {
        switch (packet)
        {
            case CG_EnterGame enter:
                if (m_Accounts.ContainsKey(client)) SendPlayerState(client);
                return false;
            case CG_AddJieSoulStone_Ask jie:
                FB_JieSoulStone jieRow = FB_JieSoulStoneProvider.Instance.GetDataById(jie.Id);
                UseSoulStone(client, jieRow != null ? jieRow.ItemID : -1, jie.IsAll);
                return true;
            case CG_AddPetSoulStone_Ask pet:
                FB_PetSoulStone petRow = FB_PetSoulStoneProvider.Instance.GetDataById(pet.Id);
                UseSoulStone(client, petRow != null ? petRow.ItemID : -1, pet.IsAll);
                return true;
        }
        return false;
    }

    /// <summary>Uses one stone (a batch), or every stone when isAll, and sends the bag after it.</summary>
    void UseSoulStone(Client client, int itemId, bool isAll)
    {
        GC_SyncPlayerState state = StateOf(client);
        if (state == null || state.BackPack == null) return;
        int have = Count(state, itemId);
        int used = TakeItem(state, itemId, isAll ? have : Math.Min(have, 1));
        Print(client, "soul stone " + itemId + ": used " + used + ", " + (have - used) + " left");
        Send(client, new GC_SyncPlayerState { BackPack = state.BackPack });
    }

    static int Count(GC_SyncPlayerState state, int itemId)
    {
        int n = 0;
        foreach (SMDItem item in state.BackPack.Items) if (item.ItemId == itemId) n += item.Count;
        return n;
    }

    /// <summary>Takes up to count of the item from the bag; returns how many were taken.</summary>
    static int TakeItem(GC_SyncPlayerState state, int itemId, int count)
    {
        int taken = 0;
        foreach (SMDItem item in state.BackPack.Items)
        {
            if (item.ItemId != itemId || taken >= count) continue;
            int n = Math.Min(item.Count, count - taken);
            item.Count -= n;
            taken += n;
        }
        state.BackPack.Items.RemoveAll(i => i.Count <= 0);
        return taken;
    }

    /// <summary>
    /// Typed commands for what the wing screen would ask: "wing practise [type]", "wing break",
    /// "wing change ID", "wing activate ID"; "state" to send the state again; "die" and "relive" for
    /// the main player's death and relive. False for others.
    /// </summary>
    public bool CommandPData(string line)
    {
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 1 && words[0] == "state") { SendPlayerStateToAll(); return true; }
        if (words.Length == 1 && (words[0] == "die" || words[0] == "relive"))
        {
            foreach (Client client in ClientList()) if (StateOf(client) != null) Send(client, words[0] == "die" ? (object)new GC_MainPlayerDie() : new GC_MainPlayerRelive());
            return true;
        }
        if (words.Length < 2 || words[0] != "wing") return false;
        int arg = words.Length > 2 ? int.Parse(words[2]) : 1;
        foreach (Client client in ClientList())
        {
            GC_SyncPlayerState state = StateOf(client);
            if (state == null || state.Wing == null) continue;
            switch (words[1])
            {
                case "practise": WingPractise(client, state, arg); break;
                case "break": WingBreak(client, state); break;
                case "change": Send(client, new GC_WingChange_Ret { result = state.Wing.Units.Exists(u => u.Id == arg) ? 0 : 1, type = 0, wingId = arg }); break;
                case "activate": WingActivate(client, state, arg); break;
                default: return false;
            }
        }
        return true;
    }

    /// <summary>Pays the level's practise items for 50 exp; 100 exp is a small level, up to 5 (then a break is due).</summary>
    void WingPractise(Client client, GC_SyncPlayerState state, int type)
    {
        SMDWingData wing = state.Wing;
        FB_WingBase row = WingData.GetWingDataByLevel((eWingBigLevel)wing.BigLevel, (eWingSmallLevel)wing.SmallLevel);
        bool full = wing.SmallLevel >= 5 && wing.Exp >= WING_LEVEL_EXP;
        if (row == null || full || Count(state, row.PayItemID) < row.PayItem)
        {
            Send(client, new GC_WingPractise_Ret { result = 1, type = type, wingBigLevel = wing.BigLevel, wingSmallLevel = wing.SmallLevel, exp = wing.Exp });
            return;
        }
        TakeItem(state, row.PayItemID, row.PayItem);
        wing.Exp += WING_PRACTISE_EXP;
        if (wing.Exp >= WING_LEVEL_EXP && wing.SmallLevel < 5)
        {
            wing.Exp -= WING_LEVEL_EXP;
            wing.SmallLevel++;
        }
        Send(client, new GC_SyncPlayerState { BackPack = state.BackPack });
        Send(client, new GC_WingPractise_Ret { result = 0, type = type, wingBigLevel = wing.BigLevel, wingSmallLevel = wing.SmallLevel, exp = wing.Exp, addExp = WING_PRACTISE_EXP });
    }

    /// <summary>At small level 5, with the player's level and the break items: the next big level. Result 1: not yet.</summary>
    void WingBreak(Client client, GC_SyncPlayerState state)
    {
        SMDWingData wing = state.Wing;
        FB_WingBase row = WingData.GetWingDataByLevel((eWingBigLevel)wing.BigLevel, (eWingSmallLevel)wing.SmallLevel);
        bool can = row != null && wing.SmallLevel >= 5 && state.Attr.Level >= row.LevelLimit && Count(state, row.BreakItemID) >= row.BreakItem
            && WingData.GetWingDataByLevel((eWingBigLevel)(wing.BigLevel + 1), (eWingSmallLevel)1) != null;
        if (can)
        {
            TakeItem(state, row.BreakItemID, row.BreakItem);
            wing.BigLevel++;
            wing.SmallLevel = 1;
            wing.Exp = 0;
            Send(client, new GC_SyncPlayerState { BackPack = state.BackPack });
        }
        Send(client, new GC_WingPractise_Ret { result = can ? 0 : 1, type = GC_WingPractise_Ret.TypeBreak, wingBigLevel = wing.BigLevel, wingSmallLevel = wing.SmallLevel, exp = wing.Exp });
    }

    /// <summary>A look unlocked with its item: the item is taken and the look owned. Result 1: not unlockable.</summary>
    void WingActivate(Client client, GC_SyncPlayerState state, int id)
    {
        FB_WingTransmog row = FB_WingTransmogProvider.Instance.GetDataById(id);
        bool can = row != null && row.UnlockType == 1 && !state.Wing.Units.Exists(u => u.Id == id) && Count(state, row.UnLockItemId) >= row.UnLockItemNum;
        if (can)
        {
            TakeItem(state, row.UnLockItemId, row.UnLockItemNum);
            state.Wing.Units.Add(new SMDWingUnit { Id = id });
            Send(client, new GC_SyncPlayerState { BackPack = state.BackPack });
        }
        Send(client, new GC_WingChange_Ret { result = can ? 0 : 1, type = 1, wingId = id });
    }
}
