using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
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
