// Stand-in for the Unity engine's player executable: argument parsing only (see PlayerHost).
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        PlayerOptions o;
        try { o = PlayerOptions.Parse(args); }
        catch (ArgumentException e)
        {
            Console.Error.WriteLine(e.Message);
            Console.Error.WriteLine("usage: Player [--platform editor|android|ios|windows] [--cdn DIR] [--data DIR] [--channel ID] [--account NAME] [--version V] [--prefs FILE] [--script FILE]");
            return 2;
        }
        var host = new PlayerHost();
        host.Boot(o);
        using var input = o.script != null ? (TextReader)new StreamReader(o.script) : Console.In;
        host.Run(input);
        return 0;
    }
}
