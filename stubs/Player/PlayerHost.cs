// Stand-in for the Unity engine's player: boots the game's start component, runs frames and takes typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

public class PlayerOptions
{
    public string platform = "editor", cdn, data, channel, account, version = "1.0.0", prefs, script;
    public const string CdnPrefix = "https://res.cdn.example/shengwang100";

    /// <summary>Reads --platform, --cdn, --data, --channel, --account, --version, --prefs, --script.</summary>
    public static PlayerOptions Parse(string[] args)
    {
        var o = new PlayerOptions();
        for (int i = 0; i < args.Length; i++)
        {
            string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException("missing value for " + args[i]);
            switch (args[i])
            {
                case "--platform": o.platform = Next(); break;
                case "--cdn": o.cdn = Next(); break;
                case "--data": o.data = Next(); break;
                case "--channel": o.channel = Next(); break;
                case "--account": o.account = Next(); break;
                case "--version": o.version = Next(); break;
                case "--prefs": o.prefs = Next(); break;
                case "--script": o.script = Next(); break;
                default: throw new ArgumentException("unknown option " + args[i]);
            }
        }
        return o;
    }
}

public class PlayerHost
{
    public readonly TextWriter Out;
    public GameObject Root { get; private set; }
    public PlayerHost(TextWriter output = null) { Out = output ?? Console.Out; }

    /// <summary>Sets the engine up for the options, creates the root object and adds the game's start component.</summary>
    public void Boot(PlayerOptions o)
    {
        Engine.Reset();
        var s = Engine.Settings = new EngineSettings();
        (s.platform, s.isEditor) = o.platform switch
        {
            "editor" => (RuntimePlatform.WindowsEditor, true),
            "android" => (RuntimePlatform.Android, false),
            "ios" => (RuntimePlatform.IPhonePlayer, false),
            "windows" => (RuntimePlatform.WindowsPlayer, false),
            _ => throw new ArgumentException("unknown platform " + o.platform)
        };
        // Unity reports a debug build in the editor and in development players. Here only the
        // editor gets true.
        s.isDebugBuild = s.isEditor;
        s.version = o.version;
        var data = Path.GetFullPath(o.data ?? Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N").Substring(0, 8)));
        if (o.data == null) Engine.RemoveAtExit(data);
        // Unity's persistentDataPath is a fixed per-app folder kept across runs. Without --data,
        // this one lies under a new temp folder on each boot.
        s.persistentDataPath = Path.Combine(data, "persistent");
        s.temporaryCachePath = Path.Combine(data, "cache");
        s.dataPath = Path.Combine(data, "Data");
        // Unity's Android path points inside the package and ends in !/assets. Here the scheme is
        // put in front of a plain folder under the data path.
        s.streamingAssetsPath = (o.platform == "android" ? "jar:file://" : "") + Path.Combine(s.dataPath, "StreamingAssets"); // Android's carries its scheme
        s.urlMap[PlayerOptions.CdnPrefix] = Path.GetFullPath(o.cdn ?? FindCdn());
        s.playerPrefsFile = o.prefs == null ? null : Path.GetFullPath(o.prefs);
        if (o.channel != null) ChannelSdk.ChannelId = o.channel;
        if (o.account != null) ChannelSdk.Account = o.account;
        Engine.Boot();

        Root = new GameObject("GameRoot");
        var start = FindType("UnityInvoke");
        if (start == null) Out.WriteLine("no start component: type UnityInvoke is not in the Game assembly");
        else Root.AddComponent(start);
    }

    static string FindCdn()
    {
        foreach (var from in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var d = new DirectoryInfo(from); d != null; d = d.Parent)
            {
                var c = Path.Combine(d.FullName, "stubs", "cdn");
                if (Directory.Exists(c) || File.Exists(Path.Combine(d.FullName, "Game.sln"))) return c;
            }
        return Path.Combine(Directory.GetCurrentDirectory(), "stubs", "cdn");
    }

    static Type FindType(string name)
    {
        try { System.Reflection.Assembly.Load("Game"); } catch { }
        var asms = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name == "Game" ? 0 : 1);
        foreach (var a in asms)
        {
            Type t = null;
            try { t = a.GetTypes().FirstOrDefault(x => x.Name == name && typeof(MonoBehaviour).IsAssignableFrom(x)); } catch { }
            if (t != null) return t;
        }
        return null;
    }

    /// <summary>Runs commands until quit or the end of input; the engine quits at the end.</summary>
    public void Run(TextReader input)
    {
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
            if (!Execute(line)) break;
        if (!Engine.QuitRequested) Application.Quit();
    }

    /// <summary>Runs one command (at least one frame). Returns false after quit.</summary>
    public bool Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#")) return true;
        var parts = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
        string cmd = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : "";
        try
        {
            switch (cmd)
            {
                case "wait":
                    // Frames are paced in real time, as the engine runs them, so that the game server's answers arrive.
                    for (int n = Math.Max(1, (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / Engine.FrameTime)); n > 0 && !Engine.QuitRequested; n--)
                    {
                        Engine.RunFrame();
                        System.Threading.Thread.Sleep((int)(Engine.FrameTime * 1000));
                    }
                    break;
                case "click":
                    if (!NGUIStandIn.Click(GameObject.Find(rest))) Out.WriteLine("click: no active object at " + rest);
                    Engine.RunFrame();
                    break;
                case "input":
                    {
                        var (path, text) = SplitPathText(rest);
                        var go = GameObject.Find(path);
                        var inp = go?.GetComponent<UIInput>();
                        if (inp == null) Out.WriteLine("input: no active UIInput at " + path); else inp.value = text;
                        Engine.RunFrame();
                        break;
                    }
                case "key":
                    {
                        // key KEYCODE [SECONDS]: down for one frame, or held for the seconds given.
                        var a = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        if (a.Length == 0 || !Enum.TryParse<KeyCode>(a[0], true, out var key)) { Out.WriteLine("key: unknown key " + rest); Engine.RunFrame(); break; }
                        Engine.KeyDown(key); Frames(a.Length > 1 ? Num(a[1]) : 0);
                        Engine.KeyUp(key); Engine.RunFrame();
                        break;
                    }
                case "gesture":
                    Gesture(rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                    break;
                case "touch":
                    {
                        var a = rest.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                        var phase = a.Length == 3 ? a[0] switch { "down" => TouchPhase.Began, "move" => TouchPhase.Moved, "up" => TouchPhase.Ended, _ => (TouchPhase?)null } : null;
                        if (phase == null) Out.WriteLine("touch: use touch down|move|up X Y");
                        else Engine.Touch(phase.Value, new Vector2(float.Parse(a[1], CultureInfo.InvariantCulture), float.Parse(a[2], CultureInfo.InvariantCulture)));
                        Engine.RunFrame();
                        break;
                    }
                case "dump":
                    Engine.RunFrame();
                    Out.Write(Dump(rest.Length == 0 ? null : rest));
                    break;
                case "log":
                    Engine.RunFrame();
                    PrintLog();
                    break;
                case "quit":
                    Engine.RunFrame();
                    Application.Quit();
                    return false;
                default:
                    Out.WriteLine("unknown command: " + cmd + " (wait, click, input, key, touch, gesture, dump, log, quit)");
                    Engine.RunFrame();
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException) { Out.WriteLine(cmd + ": " + e.Message); Engine.RunFrame(); }
        return !Engine.QuitRequested;
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    /// <summary>Runs the frames of the seconds given (at least one).</summary>
    static void Frames(float seconds) { for (int n = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime)); n > 0; n--) Engine.RunFrame(); }

    /// <summary>FingerGestures input: drag X0 Y0 X1 Y1 [SECONDS] (one finger, as touches), pinch DELTA [SECONDS]
    /// (two fingers, the gap grows by DELTA pixels; negative closes), tap X Y.</summary>
    void Gesture(string[] a)
    {
        if (a.Length >= 5 && a[0] == "drag")
        {
            Vector2 from = new Vector2(Num(a[1]), Num(a[2])), to = new Vector2(Num(a[3]), Num(a[4]));
            int n = Math.Max(1, (int)Math.Round((a.Length > 5 ? Num(a[5]) : 0.5f) / Engine.FrameTime));
            Engine.Touch(TouchPhase.Began, from); Engine.RunFrame();
            for (int i = 1; i <= n; i++) { Engine.Touch(TouchPhase.Moved, Vector2.Lerp(from, to, (float)i / n)); Engine.RunFrame(); }
            Engine.Touch(TouchPhase.Ended, to); Engine.RunFrame();
        }
        else if (a.Length >= 2 && a[0] == "pinch")
        {
            int n = Math.Max(1, (int)Math.Round((a.Length > 2 ? Num(a[2]) : 0.5f) / Engine.FrameTime));
            Common.Gesture.FingerGestures.FeedPinch(Num(a[1]), n);
            for (int i = 0; i < n + 2; i++) Engine.RunFrame();
        }
        else if (a.Length >= 3 && a[0] == "tap")
        {
            var p = new Vector2(Num(a[1]), Num(a[2]));
            Engine.Touch(TouchPhase.Began, p); Engine.RunFrame();
            Engine.Touch(TouchPhase.Ended, p); Engine.RunFrame();
        }
        else { Out.WriteLine("gesture: use gesture drag X0 Y0 X1 Y1 [SECONDS] | pinch DELTA [SECONDS] | tap X Y"); Engine.RunFrame(); }
    }

    void PrintLog()
    {
        var lines = Engine.TakeLog();
        foreach (var l in lines) Out.WriteLine(l);
        if (lines.Count == 0) Out.WriteLine("(no new log lines)");
    }

    /// <summary>"PATH TEXT" where PATH may be quoted when it holds spaces; otherwise the longest prefix naming an object.</summary>
    static (string, string) SplitPathText(string s)
    {
        if (s.StartsWith("\"")) { int q = s.IndexOf('"', 1); if (q > 0) return (s.Substring(1, q - 1), s.Substring(q + 1).Trim()); }
        int sp = s.IndexOf(' ');
        var best = sp < 0 ? (s, "") : (s.Substring(0, sp), s.Substring(sp + 1));
        for (int i = 1; i <= s.Length; i++)
            if ((i == s.Length || s[i] == ' ') && GameObject.Find(s.Substring(0, i)) != null)
                best = (s.Substring(0, i), i < s.Length ? s.Substring(i + 1) : "");
        return best;
    }

    /// <summary>An object by path from the roots, active or not.</summary>
    public static GameObject FindAny(string path)
    {
        var parts = path.TrimStart('/').Split(new[] { '/' }, 2);
        foreach (var r in Engine.Roots)
        {
            if (r.name != parts[0]) continue;
            var t = parts.Length == 1 ? r.transform : r.transform.Find(parts[1]);
            if (t != null) return t.gameObject;
        }
        return null;
    }

    /// <summary>The hierarchy under the path (or all roots): names, local positions, label texts, sprite names, a faded panel's alpha; inactive objects are marked and not expanded.</summary>
    public string Dump(string path = null)
    {
        var sb = new StringBuilder();
        if (path == null)
        {
            foreach (var r in Engine.Roots.ToList()) Dump(r.transform, 0, sb);
            DumpLighting(sb);
        }
        else
        {
            var go = FindAny(path);
            if (go == null) sb.AppendLine("dump: no object at " + path); else Dump(go.transform, 0, sb);
        }
        return sb.ToString();
    }
    /// <summary>The lighting the game set: shader keywords, then each global shader value.</summary>
    static void DumpLighting(StringBuilder sb)
    {
        var globals = Engine.ShaderGlobals;
        var keywords = Engine.ShaderKeywords;
        if (globals.Count == 0 && keywords.Count == 0) return;
        sb.Append("lighting: keywords ").AppendLine(string.Join(" ", keywords));
        foreach (var g in globals)
        {
            string v = g.Value switch
            {
                float f => FormattableString.Invariant($"{f:0.###}"),
                Color c => FormattableString.Invariant($"rgba({c.r:0.###},{c.g:0.###},{c.b:0.###},{c.a:0.###})"),
                Vector4 w => FormattableString.Invariant($"({w.x:0.###},{w.y:0.###},{w.z:0.###},{w.w:0.###})"),
                _ => g.Value?.ToString() ?? "null",
            };
            sb.Append("  ").Append(g.Key).Append(" = ").AppendLine(v);
        }
    }

    static void Dump(Transform t, int depth, StringBuilder sb)
    {
        var go = t.gameObject;
        var p = t.localPosition;
        sb.Append(' ', depth * 2).Append(go.name);
        if (!go.activeSelf) sb.Append(" [inactive]");
        if (p != Vector3.zero) sb.Append(FormattableString.Invariant($" ({p.x + 0f:0.##},{p.y + 0f:0.##},{p.z + 0f:0.##})"));
        var label = go.GetComponent<UILabel>();
        if (label != null) sb.Append(" label=\"").Append(label.text.Replace("\n", "\\n")).Append('"');
        var sprite = go.GetComponent<UISprite>();
        if (sprite != null) sb.Append(" sprite=").Append(sprite.spriteName);
        var panel = go.GetComponent<UIPanel>();
        if (panel != null && panel.alpha < 1f) sb.Append(FormattableString.Invariant($" alpha={panel.alpha:0.##}"));
        var input = go.GetComponent<UIInput>();
        if (input != null) sb.Append(" input=\"").Append(input.value).Append('"');
        sb.AppendLine();
        if (!go.activeSelf) return;
        for (int i = 0; i < t.childCount; i++) Dump(t.GetChild(i), depth + 1, sb);
    }
}
