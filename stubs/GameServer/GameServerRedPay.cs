// Stand-in for the game server: red points, first recharge and flash sale. At enter game it
// sends the function bits, mission data slots (recharge total, claimed bits, ChongJi time), the red-dot data
// and the running flash sale from RedPayState.json; it answers first-recharge claims (CG_RewardType).
// Commands: "md ID VALUE" (a mission data slot), "item ID COUNT" (a bag count), "flag NAME 0|1" (a red-dot flag).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Shark;

public partial class GameServerHost
{
    public static string RedPayStateFile = Path.Combine(AppContext.BaseDirectory, "RedPayState.json");

    class RedPayState
    {
        public Dictionary<int, int> MissionData = new Dictionary<int, int>();
        public GC_SyncRedPointData RedPoint;
    }
    readonly Dictionary<Client, RedPayState> m_RedPay = new Dictionary<Client, RedPayState>();

    bool AnswerRedPay(Client client, object packet)
    {
        switch (packet)
        {
            case CG_EnterGame _:
                if (m_Accounts.ContainsKey(client)) SendRedPayState(client);
                return false;
            case CG_RewardType claim:
                ClaimReward(client, claim);
                return true;
        }
        return false;
    }

    void SendRedPayState(Client client)
    {
        JObject file = JObject.Parse(File.ReadAllText(RedPayStateFile));
        RedPayState st = new RedPayState { RedPoint = file["RedPoint"].ToObject<GC_SyncRedPointData>() };
        foreach (SMDMissionDataSlot s in file["MissionData"].ToObject<List<SMDMissionDataSlot>>()) st.MissionData[s.Id] = s.Value;
        st.MissionData[(int)EMissionDataId.MDI_StartChongJiTime] = (int)(DateTime.Now.AddMinutes((int)file["ChongJiStartInMinutes"]) - new DateTime(1970, 1, 1)).TotalSeconds;
        lock (m_RedPay) m_RedPay[client] = st;

        GC_SyncPlayerState state = StateOf(client) ?? LoadPlayerState(out _);
        byte[] bits = (byte[])state.Attr.FunctionOpen.Clone();
        foreach (int bit in file["FunctionOpenBits"].ToObject<List<int>>()) BitOperator.SetBitFlag(bits, bit, true);
        state.Attr.FunctionOpen = bits;
        Send(client, new GC_SyncPlayerState { Attr = state.Attr, MissionData = Slots(st) });

        JObject sale = (JObject)file["FlashSale"];
        long now = DateTime.Now.Ticks;
        GC_RedPayConfig cfg = new GC_RedPayConfig { XinWuExchangeStartTime = now - TimeSpan.TicksPerDay, XinWuExchangeEndTime = DateTime.Now.AddDays((int)file["XinWuExchangeDays"]).Ticks };
        cfg.DirectPurchaseActivities.Add(new DirectPurchaseActivity { Kind = (int)sale["Kind"], ActivityId = (int)sale["ActivityId"], StartTime = now - TimeSpan.TicksPerHour, EndTime = DateTime.Now.AddHours((int)sale["HoursLeft"]).Ticks });
        Send(client, cfg);
        Send(client, st.RedPoint);
    }

    static List<SMDMissionDataSlot> Slots(RedPayState st, params int[] ids)
    {
        List<SMDMissionDataSlot> list = new List<SMDMissionDataSlot>();
        foreach (KeyValuePair<int, int> kv in st.MissionData)
            if (ids.Length == 0 || Array.IndexOf(ids, kv.Key) >= 0) list.Add(new SMDMissionDataSlot { Id = kv.Key, Value = kv.Value });
        return list;
    }

    RedPayState RedPayOf(Client client)
    {
        lock (m_RedPay) return m_RedPay.TryGetValue(client, out RedPayState s) ? s : null;
    }

    /// <summary>A first-recharge tier (Type 16, nParam1 = tier-699): granted once when the recharge total reaches it; its class gift (as the page picks it) and its gifts go to the bag.</summary>
    void ClaimReward(Client client, CG_RewardType claim)
    {
        RedPayState st = RedPayOf(client);
        FB_OperationActivityGift tier = FB_OperationActivityGiftProvider.Instance.GetDataById(699 + claim.nParam1);
        if (st == null || claim.Type != GC_RewardType_RetHandler.TYPE_NEW_FIRST_RECHARGE || tier == null)
        {
            Send(client, new GC_RewardType_Ret { Type = claim.Type, nParam1 = claim.nParam1, Result = 1 });
            return;
        }
        st.MissionData.TryGetValue((int)EMissionDataId.EMD_MONTH_CARD_COST_FOR_RMB, out int total);
        st.MissionData.TryGetValue((int)EMissionDataId.EMD_NEW_FIRST_RECHARGE, out int claimed);
        bool reached = tier.ID == 700 ? total > 0 : total >= tier.Param;
        if (!reached || (claimed & (1 << claim.nParam1)) != 0)
        {
            Send(client, new GC_RewardType_Ret { Type = claim.Type, nParam1 = claim.nParam1, Result = 1 });
            return;
        }
        st.MissionData[(int)EMissionDataId.EMD_NEW_FIRST_RECHARGE] = claimed | (1 << claim.nParam1);
        GC_SyncPlayerState state = StateOf(client);
        GC_SyncPlayerState sync = new GC_SyncPlayerState { MissionData = Slots(st, (int)EMissionDataId.EMD_NEW_FIRST_RECHARGE) };
        if (state != null)
        {
            GiveItem(state, tier.GetGiftJobIDList(state.Attr.MenPai / 10 - 1), tier.GiftJobNum);
            for (int i = 0; i < tier.GiftIDListLength; i++) if (tier.GetGiftIDList(i) > 0) GiveItem(state, tier.GetGiftIDList(i), tier.GetGiftNumList(i));
            sync.BackPack = state.BackPack;
        }
        Send(client, sync);
        Send(client, new GC_RewardType_Ret { Type = claim.Type, nParam1 = claim.nParam1, Result = 0 });
    }

    static void GiveItem(GC_SyncPlayerState state, int itemId, int count)
    {
        SMDItem item = state.BackPack.Items.Find(i => i.ItemId == itemId);
        if (item != null) item.Count += count; else state.BackPack.Items.Add(new SMDItem { ItemId = itemId, Count = count });
    }

    public bool CommandRedPay(string line)
    {
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length != 3 || (w[0] != "md" && w[0] != "item" && w[0] != "flag")) return false;
        foreach (Client client in ClientList())
        {
            RedPayState st = RedPayOf(client);
            GC_SyncPlayerState state = StateOf(client);
            if (st == null) continue;
            if (w[0] == "md")
            {
                st.MissionData[int.Parse(w[1])] = int.Parse(w[2]);
                Send(client, new GC_SyncPlayerState { MissionData = Slots(st, int.Parse(w[1])) });
            }
            else if (w[0] == "item" && state != null)
            {
                int id = int.Parse(w[1]), count = int.Parse(w[2]);
                state.BackPack.Items.RemoveAll(i => i.ItemId == id);
                if (count > 0) state.BackPack.Items.Add(new SMDItem { ItemId = id, Count = count });
                Send(client, new GC_SyncPlayerState { BackPack = state.BackPack });
            }
            else if (w[0] == "flag")
            {
                System.Reflection.FieldInfo f = typeof(RedPointFlagData).GetField(w[1]);
                if (f == null || f.FieldType != typeof(bool)) return false;
                if (st.RedPoint.Flags == null) st.RedPoint.Flags = new RedPointFlagData();
                f.SetValue(st.RedPoint.Flags, w[2] == "1");
                Send(client, new GC_SyncRedPointData { Flags = st.RedPoint.Flags });
            }
        }
        return true;
    }
}
