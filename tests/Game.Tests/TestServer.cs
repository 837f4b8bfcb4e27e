using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Shark;
using Xunit;

/// <summary>
/// What the tests share around the server stand-in: waiting for a condition that a socket thread
/// makes true, a players file whose account "acc" has one role, the game's client connected (and
/// entered), a packet handed to its handler, and the player run against the server.
/// </summary>
public static class TestServer
{
    public static void Until(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done()) { Assert.True(watch.ElapsedMilliseconds < 5000, "timed out"); Thread.Sleep(5); }
    }

    /// <summary>Account "acc" with role 1001, level 120.</summary>
    public static string PlayersWithOneRole()
    {
        string players = Path.Combine(PlayerProcess.NewDir(), "players.json");
        File.WriteAllText(players, "{ \"acc\": { \"roles\": [ { \"Guid\": 1001, \"Name\": \"英雄\", \"Level\": 120 } ] } }");
        return players;
    }

    /// <summary>The game's client connected to the server stand-in.</summary>
    public static NetworkSystem Connect(GameServerHost server)
    {
        NetworkSystem net = NetworkSystem.Instance;
        net.Init();
        bool? connected = null;
        net.Connect("127.0.0.1", server.Port, ok => connected = ok);
        Until(() => { net.Tick(); return connected != null; });
        Assert.True(connected);
        return net;
    }

    /// <summary>The server stand-in with account "acc", and the game's client logged in as it: its role enters the game.</summary>
    public static GameServerHost Enter(TextWriter log)
    {
        GameServerHost server = GameServerHost.Start(0, PlayersWithOneRole(), log);
        Connect(server).SendMessage(new CG_Login { Account = "acc" });
        return server;
    }

    /// <summary>The packet through the wire format (encode, decode) to its handler, as the client gets it from the server.</summary>
    public static void Deliver(object packet)
    {
        object received = NetworkSystem.Decode(new BinaryReader(new MemoryStream(NetworkSystem.Encode(packet))));
        packet.GetType().Assembly.GetType(packet.GetType().FullName + "Handler").GetMethod("Execute").Invoke(null, new[] { received });
    }

    /// <summary>
    /// Runs the player against the server, with a copy of the CDN stand-in whose server lists name the
    /// server's port and a new data folder: "wait 2", the commands, "quit".
    /// </summary>
    public static string Play(GameServerHost server, string args, string commands)
    {
        string cdn = PlayerProcess.CopyCdn();
        foreach (string tree in new[] { "dev", "multi" })
        {
            string list = Path.Combine(cdn, "Formal", tree, "fwqlist.txt");
            File.WriteAllText(list, File.ReadAllText(list).Replace("\t7101", "\t" + server.Port));
        }
        return PlayerProcess.Run(args + " --cdn " + cdn + " --data " + PlayerProcess.NewDir(), "wait 2\n" + commands + "quit\n");
    }
}

/// <summary>
/// The server's lines; the first line that holds a trigger runs that trigger's typed commands on the
/// server, a moment later and off the server's thread (what a tester would type at that point).
/// </summary>
public class ScriptedServerLog : StringWriter
{
    public GameServerHost Server;
    public readonly Dictionary<string, string[]> Triggers = new Dictionary<string, string[]>();

    public override void WriteLine(string value)
    {
        lock (this) base.WriteLine(value);
        string[] commands = null;
        lock (Triggers)
            foreach (string key in Triggers.Keys)
                if (value.Contains(key)) { commands = Triggers[key]; Triggers.Remove(key); break; }
        if (commands != null)
            Task.Run(() => { Thread.Sleep(300); foreach (string c in commands) Type(c); });
    }

    private void Type(string command) { if (!Server.CommandMenus(command)) Server.CommandRedPay(command); }

    /// <summary>
    /// Starts the server on this log with the account's one role, types "before" on it, runs the player
    /// on android into the game (the enter button, "wait 2") and then the commands, and stops the
    /// server; log holds the server's lines.
    /// </summary>
    public string PlayInTheGame(string account, string role, int guid, string commands, out string log, params string[] before)
    {
        Server = GameServerHost.Start(0, null, this);
        foreach (string c in before) Type(c);
        Server.Players[account] = JObject.FromObject(new { roles = new[] { new SMDRoleInfo { Guid = guid, Name = role, CreatePlayerId = 1, Level = 30 } } });
        string output = TestServer.Play(Server, "--platform android --account " + account, "click UI Root/BaseUIRoot/LoginUI/LoginMount/AfterLoginPanel/EnterGameBtn\nwait 2\n" + commands);
        Server.Stop();
        lock (this) log = ToString();
        return output;
    }
}
