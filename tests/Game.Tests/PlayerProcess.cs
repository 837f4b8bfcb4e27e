using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the player as its own process (each start gets fresh engine and game statics) with a
/// command script, and gives back everything it printed. The temporary folders it makes are removed
/// by RemoveDirs, which the tests that make them call when done.
/// </summary>
public static class PlayerProcess
{
    public static string RepoRoot
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.sln")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    public static string Cdn { get { return Path.Combine(RepoRoot, "stubs", "cdn"); } }

    private static readonly List<string> s_Dirs = new List<string>();

    public static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "gametest_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        lock (s_Dirs) s_Dirs.Add(dir);
        return dir;
    }

    public static void RemoveDirs()
    {
        lock (s_Dirs)
        {
            foreach (string dir in s_Dirs) if (Directory.Exists(dir)) Directory.Delete(dir, true);
            s_Dirs.Clear();
        }
    }

    /// <summary>
    /// A copy of the CDN stand-in that a test may change.
    /// </summary>
    public static string CopyCdn()
    {
        string dest = NewDir();
        foreach (string file in Directory.GetFiles(Cdn, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(dest, Path.GetRelativePath(Cdn, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        return dest;
    }

    public static string Run(string args, string commands)
    {
        string script = Path.Combine(NewDir(), "script.txt");
        File.WriteAllText(script, commands);
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" " + args + " --script \"" + script + "\"");
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        using (Process process = Process.Start(info))
        {
            var stderr = process.StandardError.ReadToEndAsync();
            string stdout = process.StandardOutput.ReadToEnd();
            process.WaitForExit(60000);
            return stdout + stderr.Result;
        }
    }
}
