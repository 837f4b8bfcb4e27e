// Stand-in for the game server: the activity configuration of the main screen's menus.
// MenusConfig.json holds the ServerConfig windows and ids, the function-open bits and the mission
// flags and data the activity gates read; they go to the client right after enter game, and the
// typed commands change them and send them again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class GameServerHost
{
    public static string MenusConfigFile = Path.Combine(AppContext.BaseDirectory, "MenusConfig.json");

    readonly object m_MenusLock = new object();
    JObject m_MenusConfig;

    JObject MenusConfig
    {
        get
        {
            if (m_MenusConfig == null) m_MenusConfig = File.Exists(MenusConfigFile) ? JObject.Parse(File.ReadAllText(MenusConfigFile)) : new JObject();
            foreach (string key in new[] { "Values", "MissionFlags", "MissionData" }) if (m_MenusConfig[key] == null) m_MenusConfig[key] = new JObject();
            if (m_MenusConfig["FunctionBits"] == null) m_MenusConfig["FunctionBits"] = new JArray();
            return m_MenusConfig;
        }
    }

    /// <summary>A value: a time relative to now ("+2h", "-1d", "+30m", "now") or absolute, in ticks; or a number.</summary>
    static long ConfigValue(JToken v)
    {
        if (v.Type == JTokenType.Integer || v.Type == JTokenType.Boolean) return (long)v;
        string s = ((string)v).Trim();
        if (s == "now") return DateTime.Now.Ticks;
        if (s.Length > 1 && (s[0] == '+' || s[0] == '-') && "dhms".IndexOf(s[s.Length - 1]) >= 0)
        {
            double n = double.Parse(s.Substring(0, s.Length - 1), CultureInfo.InvariantCulture);
            char u = s[s.Length - 1];
            TimeSpan span = u == 'd' ? TimeSpan.FromDays(n) : u == 'h' ? TimeSpan.FromHours(n) : u == 'm' ? TimeSpan.FromMinutes(n) : TimeSpan.FromSeconds(n);
            return (DateTime.Now + span).Ticks;
        }
        return DateTime.Parse(s, CultureInfo.InvariantCulture).Ticks;
    }

    GC_ServerConfig BuildServerConfig()
    {
        lock (m_MenusLock)
        {
            JObject cfg = MenusConfig;
            GC_ServerConfig packet = new GC_ServerConfig();
            foreach (JProperty p in ((JObject)cfg["Values"]).Properties()) packet.Values.Add(new SMDConfigValue { Name = p.Name, Value = ConfigValue(p.Value) });
            foreach (JProperty p in ((JObject)cfg["MissionFlags"]).Properties()) packet.MissionFlags.Add(new SMDConfigValue { Name = p.Name, Value = (long)p.Value });
            foreach (JProperty p in ((JObject)cfg["MissionData"]).Properties()) packet.MissionData.Add(new SMDConfigValue { Name = p.Name, Value = (long)p.Value });
            foreach (JToken t in (JArray)cfg["ActivityTimes"] ?? new JArray())
                packet.ActivityTimes.Add(new SMDActivityTime { Group = (int)t["Group"], ABId = (int)t["ABId"], StartTime = ConfigValue(t["Start"]), EndTime = ConfigValue(t["End"]) });
            foreach (JToken t in (JArray)cfg["NewRechargeActivities"] ?? new JArray())
                packet.NewRechargeActivities.Add(Window(t));
            if (cfg["JuBaoPen"] != null && cfg["JuBaoPen"].HasValues)
                packet.JuBaoPen = Window(cfg["JuBaoPen"]);
            packet.ClosedActivityIds.AddRange(cfg["ClosedActivityIds"]?.ToObject<List<int>>() ?? new List<int>());
            return packet;
        }
    }

    /// <summary>An activity window { "BaseId", "Start", "End" }, times in ticks.</summary>
    static SMDNewRechargeActivity Window(JToken t)
    {
        return new SMDNewRechargeActivity { BaseId = (int?)t["BaseId"] ?? 0, StartTime = ConfigValue(t["Start"]), EndTime = ConfigValue(t["End"]) };
    }

    /// <summary>A typed value: JSON (1, true, [..], {..}) or else a time text (+1d, now, a date).</summary>
    static JToken Typed(string s)
    {
        try { return JToken.Parse(s); }
        catch (Newtonsoft.Json.JsonReaderException) { return s; }
    }

    /// <summary>The value with each time text as the client keeps it: ms, or ticks for ActContinueTime.</summary>
    static JToken ClientTimes(JToken v, string name)
    {
        if (v.Type == JTokenType.String) return name == "ActContinueTime" ? ConfigValue(v) : ConfigValue(v) / TimeSpan.TicksPerMillisecond;
        foreach (JToken c in v.Children().ToList())
        {
            JToken inner = c is JProperty p ? p.Value : c;
            JToken t = ClientTimes(inner, c is JProperty q ? q.Name : name);
            if (t != inner) inner.Replace(t);
        }
        return v;
    }

    /// <summary>Sets the config's function bits in the client's state and sends its attributes again.</summary>
    void SendFunctionBits(Client client)
    {
        GC_SyncPlayerState state = StateOf(client);
        if (state == null || state.Attr == null) return;
        if (state.Attr.FunctionOpen == null || state.Attr.FunctionOpen.Length < 128) Array.Resize(ref state.Attr.FunctionOpen, 128);
        lock (m_MenusLock)
        {
            HashSet<int> bits = new HashSet<int>(MenusConfig["FunctionBits"].Select(t => (int)t));
            foreach (int bit in bits) BitOperator.SetBitFlag(state.Attr.FunctionOpen, bit, true);
            foreach (int bit in m_ClearedBits) if (!bits.Contains(bit)) BitOperator.SetBitFlag(state.Attr.FunctionOpen, bit, false);
        }
        Send(client, new GC_SyncPlayerState { Attr = state.Attr });
    }

    readonly HashSet<int> m_ClearedBits = new HashSet<int>();

    /// <summary>After enter game (and the player's state): the function bits, then the activity configuration.</summary>
    bool AnswerMenus(Client client, object packet)
    {
        switch (packet)
        {
            case CG_EnterGame _:
                if (!m_Accounts.ContainsKey(client)) return false;
                SendFunctionBits(client);
                Send(client, BuildServerConfig());
                return false;
            case CG_CancelNewIcon_Ask ask:
                lock (m_MenusLock) ((JObject)MenusConfig["MissionFlags"]).Remove(ask.MFId.ToString());
                Send(client, new GC_CancelNewIcon_Ret { MFId = ask.MFId });
                return true;
            case CG_OpenSearchAncientSealUI_Ask _:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Typed commands: "cfg NAME VALUE" (a ServerConfig window end or id: +2h, -1d, now, a date or
    /// a number; or a list as JSON: NewRechargeActivities, JuBaoPen, ClosedActivityIds), "funcbit N 0|1",
    /// "mflag N 0|1", "mdata N VALUE", "preview N" (a broadcast of a limited activity, FB_LimitActivityBroadcast
    /// id), "part NAME VALUE" (a field of the player's activity data, times as +1d ...); each sends the change to the
    /// clients (a function bit with the configuration after it, so the bar checks at once). False for other lines.
    /// </summary>
    public bool CommandMenus(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 2 && w[0] == "preview")
        {
            foreach (Client client in ClientList()) if (m_Accounts.ContainsKey(client)) Send(client, new GC_LimitActivityBroadcast { Id = int.Parse(w[1]) });
            return true;
        }
        if (w.Length == 3 && w[0] == "part")
        {
            foreach (Client client in ClientList())
            {
                GC_SyncPlayerState state = StateOf(client);
                if (state == null) continue;
                JObject part = JObject.FromObject(state.Activities ?? new SMDActivityPart());
                part[w[1]] = ClientTimes(Typed(w[2]), w[1]);
                state.Activities = part.ToObject<SMDActivityPart>();
                Send(client, new GC_SyncPlayerState { Activities = state.Activities });
            }
            return true;
        }
        if (w.Length < 3 || !new[] { "cfg", "funcbit", "mflag", "mdata" }.Contains(w[0])) return false;
        lock (m_MenusLock)
        {
            JObject cfg = MenusConfig;
            switch (w[0])
            {
                case "cfg":
                    if (new[] { "NewRechargeActivities", "JuBaoPen", "ClosedActivityIds" }.Contains(w[1])) cfg[w[1]] = JToken.Parse(w[2]);
                    else cfg["Values"][w[1]] = long.TryParse(w[2], out long n) ? (JToken)n : w[2];
                    break;
                case "mflag": cfg["MissionFlags"][w[1]] = int.Parse(w[2]); break;
                case "mdata": cfg["MissionData"][w[1]] = int.Parse(w[2]); break;
                case "funcbit":
                    int bit = int.Parse(w[1]);
                    JArray bits = (JArray)cfg["FunctionBits"];
                    foreach (JToken t in bits.Where(t => (int)t == bit).ToList()) t.Remove();
                    if (w[2] == "1") bits.Add(bit); else m_ClearedBits.Add(bit);
                    break;
            }
        }
        foreach (Client client in ClientList())
        {
            if (!m_Accounts.ContainsKey(client)) continue;
            if (w[0] == "funcbit") SendFunctionBits(client);
            Send(client, BuildServerConfig());
        }
        return true;
    }
}
