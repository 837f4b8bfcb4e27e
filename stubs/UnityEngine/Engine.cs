// Stand-in for the Unity engine: the engine's own loop and settings (UnityEngine.StandIn, used by the player and tests only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.StandIn
{
    public class EngineSettings
    {
        public RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public bool isEditor = true, isDebugBuild = true;
        public string version = "1.0.0", identifier = "com.example.game", productName = "Game", companyName = "Example";
        public string persistentDataPath, temporaryCachePath, streamingAssetsPath, dataPath;
        public string resourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>URL prefix -> local folder; a request under a prefix reads the file.</summary>
        public Dictionary<string, string> urlMap = new Dictionary<string, string>();
        /// <summary>JSON file PlayerPrefs are read from and saved to; null keeps them in memory.</summary>
        public string playerPrefsFile;
        public SystemLanguage systemLanguage = SystemLanguage.ChineseSimplified;
        public int screenWidth = 1280, screenHeight = 720;
        public bool echoLog = true;
        /// <summary>Real milliseconds each frame sleeps, so socket threads can deliver before the frame's network tick.</summary>
        public int frameSleepMs = 1;
    }

    /// <summary>The engine's part: settings, frame loop, input feeding, log buffer.</summary>
    public static class Engine
    {
        public static EngineSettings Settings = new EngineSettings();
        public static bool QuitRequested { get; internal set; }
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<(Object obj, float time)> s_destroys = new List<(Object, float)>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<string> s_log = new List<string>();
        static int s_logRead;
        class Invocation { public MonoBehaviour mb; public string method; public float time; }

        public static IReadOnlyList<GameObject> Roots => s_roots;
        public static IReadOnlyList<string> LogLines => s_log;
        /// <summary>The global shader values and keywords the game set (the screen's lighting), sorted by name.</summary>
        public static List<KeyValuePair<string, object>> ShaderGlobals => Shader.Globals.OrderBy(g => g.Key, StringComparer.Ordinal).ToList();
        public static List<string> ShaderKeywords => Shader.Keywords.OrderBy(k => k, StringComparer.Ordinal).ToList();
        /// <summary>Log lines since the last call.</summary>
        public static List<string> TakeLog() { lock (s_log) { var l = s_log.Skip(s_logRead).ToList(); s_logRead = s_log.Count; return l; } }
        /// <summary>Thread-safe: socket threads may log too.</summary>
        internal static void AddLog(string line)
        {
            lock (s_log) s_log.Add(line);
            if (Settings.echoLog) Console.Error.WriteLine(line);
        }

        /// <summary>Applies the settings: data folders and the PlayerPrefs file.</summary>
        public static void Boot()
        {
            var s = Settings;
            // Unlike Unity, whose persistentDataPath lasts between runs, paths left null here fall
            // under a temp folder named for this process. If persistentDataPath was null and that
            // folder did not exist yet, the whole folder is deleted when the process exits.
            var tmp = Path.Combine(Path.GetTempPath(), "standin-" + Environment.ProcessId);
            if (s.persistentDataPath == null && !Directory.Exists(tmp)) RemoveAtExit(tmp);
            s.persistentDataPath ??= Path.Combine(tmp, "persistent");
            s.temporaryCachePath ??= Path.Combine(tmp, "cache");
            s.dataPath ??= Path.Combine(tmp, "Data");
            s.streamingAssetsPath ??= Path.Combine(s.dataPath, "StreamingAssets");
            foreach (var d in new[] { s.persistentDataPath, s.temporaryCachePath }) Directory.CreateDirectory(d);
            Screen.width = s.screenWidth; Screen.height = s.screenHeight;
            PlayerPrefs.Load(s.playerPrefsFile);
        }

        /// <summary>A temporary folder made for this process: removed when the process ends.</summary>
        public static void RemoveAtExit(string dir)
        {
            AppDomain.CurrentDomain.ProcessExit += (o, e) => { if (Directory.Exists(dir)) Directory.Delete(dir, true); };
        }

        /// <summary>Fresh state for tests: destroys every object, clears time, prefs, logs, input, caches.</summary>
        public static void Reset()
        {
            foreach (var r in s_roots.ToList()) DestroyNow(r);
            s_roots.Clear(); s_behaviours.Clear(); s_destroys.Clear(); s_invokes.Clear();
            Coroutines.Clear(); Web.Clear(); Prefabs.Clear(); Input.Clear();
            SceneManagement.SceneManager.Clear();
            Time.Clear(); PlayerPrefs.Load(null); Shader.Clear();
            lock (s_log) { s_log.Clear(); s_logRead = 0; } QuitRequested = false; Application.Clear();
        }

        /// <summary>One frame: time, input edges, scene loads, web completions, Start, FixedUpdate, Update,
        /// coroutines and invokes, LateUpdate, deferred destroys, end-of-frame coroutines.</summary>
        public static void RunFrame(float dt = FrameTime)
        {
            // Unlike Unity, game time here does not follow the clock. Each frame advances it by
            // exactly dt, which is 1/30 s unless given, however long the frame really took.
            Time.Advance(dt);
            Input.NewFrame();
            SceneManagement.SceneManager.Process();
            Web.Process();
            Each(null);
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Coroutines.Run(Coroutines.Phase.Fixed);
            }
            Each(null);
            Each("Update");
            RunInvokes();
            Coroutines.Run(Coroutines.Phase.Update);
            Each("LateUpdate");
            RunDestroys();
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            RunDestroys();
            if (Settings.frameSleepMs > 0) System.Threading.Thread.Sleep(Settings.frameSleepMs);
        }
        /// <summary>Runs frames of 1/30 s until the given game time has passed (at least one frame).</summary>
        public static void RunFor(float seconds)
        {
            int n = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < n && !QuitRequested; i++) RunFrame(FrameTime);
        }

        // input feeding
        public static void KeyDown(KeyCode k) => Input.Feed(k, true);
        public static void KeyUp(KeyCode k) => Input.Feed(k, false);
        public static void Touch(TouchPhase phase, Vector2 p) => Input.FeedTouch(phase, p);

        // ---- internals: roots ----
        internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => s_roots.Remove(go);

        // ---- lifecycle ----
        static void Each(string message)
        {
            foreach (var mb in s_behaviours.ToArray())
            {
                if (!mb.IsAlive || !mb.m_onEnabled) continue;
                if (message == null) { if (!mb.m_started) { mb.m_started = true; Messages.Send(mb, "Start"); } }
                else if (mb.m_started) Messages.Send(mb, message);
            }
        }

        /// <summary>Awake (once) then OnEnable for a behaviour that became active and enabled.</summary>
        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                s_behaviours.Add(mb);
                Messages.Send(mb, "Awake");
                if (!mb.IsAlive || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.m_Enabled && !mb.m_onEnabled) { mb.m_onEnabled = true; Messages.Send(mb, "OnEnable"); }
        }
        internal static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.m_onEnabled) return;
            mb.m_onEnabled = false;
            Messages.Send(mb, "OnDisable");
        }
        /// <summary>The object's activeInHierarchy changed: walk its active subtree.</summary>
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (var t in go.transform.SelfAndDescendants().ToList())
            {
                if (nowActive && !t.gameObject.activeInHierarchy) continue;
                foreach (var mb in t.gameObject.m_components.OfType<MonoBehaviour>().ToList())
                {
                    if (!mb.IsAlive) continue;
                    if (nowActive) { if (t.gameObject.activeInHierarchy) Activate(mb); }
                    else Deactivate(mb);
                }
                if (!nowActive) Coroutines.Stop(t.gameObject);
            }
        }
        /// <summary>Lifecycle for a freshly instantiated tree placed in the scene.</summary>
        internal static void Awaken(GameObject root)
        {
            if (root.activeInHierarchy) ActivationChanged(root, true);
        }

        // ---- destroy ----
        internal static void ScheduleDestroy(Object o, float delay) => s_destroys.Add((o, Time.time + Math.Max(0, delay)));
        static void RunDestroys()
        {
            var due = s_destroys.Where(d => d.time <= Time.time).ToList();
            s_destroys.RemoveAll(d => d.time <= Time.time);
            foreach (var d in due) if (d.obj) DestroyNow(d.obj);
        }
        internal static void DestroyNow(Object o)
        {
            if (o is Transform t) { Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead."); return; }
            if (o is GameObject go)
            {
                var all = go.transform.SelfAndDescendants().ToList();
                foreach (var x in all) foreach (var mb in x.gameObject.m_components.OfType<MonoBehaviour>().ToList()) Deactivate(mb);
                foreach (var x in all)
                    foreach (var mb in x.gameObject.m_components.OfType<MonoBehaviour>().ToList())
                        if (mb.m_awoken && !mb.m_destroyed) Messages.Send(mb, "OnDestroy");
                foreach (var x in all)
                {
                    Coroutines.Stop(x.gameObject);
                    foreach (var c in x.gameObject.m_components) { c.m_destroyed = true; if (c is MonoBehaviour mb) { s_behaviours.Remove(mb); CancelInvoke(mb, null); } }
                    x.gameObject.m_destroyed = true;
                }
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                go.transform.m_parent = null;
                s_roots.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Deactivate(mb);
                    if (mb.m_awoken) Messages.Send(mb, "OnDestroy");
                    s_behaviours.Remove(mb); CancelInvoke(mb, null); Coroutines.Stop(mb);
                }
                c.m_destroyed = true;
                c.gameObject?.m_components.Remove(c);
            }
            else o.m_destroyed = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string m, float t) => s_invokes.Add(new Invocation { mb = mb, method = m, time = Time.time + t });
        internal static void CancelInvoke(MonoBehaviour mb, string m) => s_invokes.RemoveAll(i => i.mb == (object)mb && (m == null || i.method == m));
        internal static bool IsInvoking(MonoBehaviour mb, string m) => s_invokes.Any(i => i.mb == (object)mb && (m == null || i.method == m));
        static void RunInvokes()
        {
            foreach (var i in s_invokes.ToList())
            {
                if (!i.mb.IsAlive) { s_invokes.Remove(i); continue; }
                if (i.time > Time.time || !i.mb.gameObject.activeInHierarchy) continue;
                s_invokes.Remove(i);
                if (!Messages.Send(i.mb, i.method)) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        /// <summary>OnApplicationQuit to every behaviour, then the quit flag.</summary>
        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (var mb in s_behaviours.ToArray()) if (mb.IsAlive) Messages.Send(mb, "OnApplicationQuit");
            Application.RaiseQuitting();
            PlayerPrefs.Save();
        }
        /// <summary>Sends OnApplicationPause / OnApplicationFocus to every live behaviour.</summary>
        public static void Pause(bool paused) { foreach (var mb in s_behaviours.ToArray()) if (mb.IsAlive) { Messages.Send(mb, "OnApplicationFocus", !paused); Messages.Send(mb, "OnApplicationPause", paused); } }
    }
}
