using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// What the in-process tests share around the server stand-in: waiting for a condition that a
/// socket thread makes true, and a players file whose account "acc" has one role.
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
        string players = Path.Combine(Path.GetTempPath(), "players-" + Guid.NewGuid().ToString("N") + ".json");
        File.WriteAllText(players, "{ \"acc\": { \"roles\": [ { \"Guid\": 1001, \"Name\": \"英雄\", \"Level\": 120 } ] } }");
        return players;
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
            Task.Run(() => { Thread.Sleep(300); foreach (string c in commands) if (!Server.CommandMenus(c)) Server.CommandRedPay(c); });
    }
}
