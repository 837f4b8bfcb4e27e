// Stand-in for the game server: its login side (login with the account's roles, create role, enter game, the server's clock).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

public partial class GameServerHost
{
    /// <summary>The scene a new role starts in, and where.</summary>
    const int START_SCENE = 1;
    const float START_X = 20f, START_Z = 30f;

    readonly Dictionary<Client, string> m_Accounts = new Dictionary<Client, string>();

    /// <summary>
    /// Players: { account: { "roles": [SMDRoleInfo...] } }. Role names are unique over all accounts.
    /// </summary>
    bool AnswerLogin(Client client, object packet)
    {
        lock (Players)
        {
            switch (packet)
            {
                case CG_Login login:
                    m_Accounts[client] = login.Account;
                    Send(client, new GC_Login { Result = 0, Roles = Roles(login.Account), ServerBuild = "1" });
                    return true;
                case CG_CreateRole create:
                    if (!m_Accounts.TryGetValue(client, out string account)) return true;
                    if (AllRoles().Any(r => r.Name == create.Name))
                    {
                        Send(client, new GC_CreateRole { Result = GC_CreateRole.RESULT_NAME_TAKEN });
                        return true;
                    }
                    SMDRoleInfo role = new SMDRoleInfo { Guid = AllRoles().Select(r => r.Guid).DefaultIfEmpty(1000).Max() + 1, Name = create.Name, CreatePlayerId = create.CreatePlayerId, Level = 1, KneadFace = create.KneadFace };
                    if (Players[account] == null) Players[account] = new JObject { ["roles"] = new JArray() };
                    ((JArray)Players[account]["roles"]).Add(JObject.FromObject(role));
                    SavePlayers();
                    Send(client, new GC_CreateRole { Result = 0, Role = role });
                    return true;
                case CG_EnterGame enter:
                    if (!m_Accounts.TryGetValue(client, out account)) return true;
                    SMDRoleInfo entered = Roles(account).FirstOrDefault(r => r.Guid == enter.Guid);
                    if (entered != null)
                    {
                        Send(client, new GC_EnterGame { Role = entered, SceneId = START_SCENE, PosX = START_X, PosZ = START_Z });
                        Send(client, ServerTime());
                    }
                    return true;
            }
        }
        return false;
    }

    /// <summary>How far the server's clock is from this machine's, in ticks (the "time" command).</summary>
    long m_ClockOffset;

    GC_ServerTime ServerTime()
    {
        return new GC_ServerTime { ServerTime = (DateTime.Now.Ticks + m_ClockOffset) / TimeSpan.TicksPerMillisecond };
    }

    /// <summary>
    /// Typed "time +2h", "time -30m", "time now" (or a date): sets the server's clock that far from now
    /// and sends it to the clients in the game. False for other lines.
    /// </summary>
    public bool CommandTime(string line)
    {
        string[] w = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length != 2 || w[0] != "time") return false;
        m_ClockOffset = ConfigValue(w[1]) - DateTime.Now.Ticks;
        lock (m_Out) m_Out.WriteLine("clock " + new DateTime(DateTime.Now.Ticks + m_ClockOffset).ToString("yyyy-MM-dd HH:mm:ss"));
        foreach (Client client in ClientList()) if (m_Accounts.ContainsKey(client)) Send(client, ServerTime());
        return true;
    }

    List<SMDRoleInfo> Roles(string account)
    {
        JToken roles = Players[account]?["roles"];
        return roles != null ? roles.ToObject<List<SMDRoleInfo>>() : new List<SMDRoleInfo>();
    }

    IEnumerable<SMDRoleInfo> AllRoles()
    {
        return Players.Properties().SelectMany(p => Roles(p.Name));
    }
}
