// Stand-in for the game server: the command line of stubs/GameServer.
using System;
using System.Threading;

static class Program
{
    // dotnet run --project stubs/GameServer -- --port N [--players FILE]; then typed commands: quit; state (the player state again);
    // wing practise [type] | break | change ID | activate ID (the wing answers, see GameServerPData.cs).
    public static int Main(string[] args)
    {
        Console.WriteLine("GameServer: a stand-in for the game server");
        int port = 0;
        string players = null;
        for (int i = 0; i < args.Length; i += 2)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            if (args[i] == "--port" && value != null) port = int.Parse(value);
            else if (args[i] == "--players" && value != null) players = value;
            else { Console.Error.WriteLine("usage: GameServer --port N [--players FILE]"); return 2; }
        }
        GameServerHost host = GameServerHost.Start(port, players, Console.Out);
        Console.WriteLine("listening on 127.0.0.1:" + host.Port);
        string line;
        while ((line = Console.ReadLine()?.Trim()) != "quit")
        {
            if (line == null) Thread.Sleep(Timeout.Infinite); // no input: serve until stopped
            else if (line != "" && !host.CommandPData(line) && !host.CommandMission(line) && !host.CommandMenus(line) && !host.CommandRedPay(line) && !host.CommandTime(line)) Console.WriteLine("unknown command: " + line + " (commands: quit, state, die, relive, wing practise|break|change ID|activate ID, mission add|param|state|del ID ..., money yb|bind N, cfg NAME VALUE, funcbit|mflag|mdata N V, preview N, part NAME VALUE, md ID VALUE, item ID COUNT, flag NAME 0|1, time +2h|-30m|now)");
        }
        host.Stop();
        return 0;
    }
}
