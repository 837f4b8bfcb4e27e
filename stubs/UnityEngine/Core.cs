// Stand-in for the Unity engine: Time, Debug, Application, Screen, SystemInfo, PlayerPrefs, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>Follows the engine's unscaled clock (frames advance it), so runs are reproducible.</summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = Math.Min(dt, maximumDeltaTime) * timeScale; time += deltaTime;
        }
        internal static void Clear() { time = deltaTime = unscaledTime = unscaledDeltaTime = fixedTime = 0; frameCount = 0; timeScale = 1; }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public interface ILogger { bool logEnabled { get; set; } LogType filterLogType { get; set; } }
    public class Logger : ILogger { public bool logEnabled { get; set; } = true; public LogType filterLogType { get; set; } = LogType.Log; }

    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();
        public static bool isDebugBuild => Engine.Settings.isDebugBuild;
        static void Write(LogType type, object message)
        {
            // Only logEnabled is checked and filterLogType is ignored, while Unity's logger drops
            // messages below the filter type.
            if (!unityLogger.logEnabled) return;
            var text = message?.ToString() ?? "Null";
            Engine.AddLog((type == LogType.Log ? "" : type + ": ") + text);
            // The stack trace passed to logMessageReceived is always empty here, while Unity
            // supplies one for errors and exceptions.
            Application.RaiseLog(text, "", type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);
        public static void LogException(Exception e, Object context) => Write(LogType.Exception, e);
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        /// <summary>
        /// Does nothing in this stub, while in the Unity editor it pauses play.
        /// </summary>
        public static void Break() { }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static event Action quitting;
        static EngineSettings S => Engine.Settings;
        public static RuntimePlatform platform => S.platform;
        public static bool isEditor => S.isEditor;
        public static bool isMobilePlatform => S.platform == RuntimePlatform.Android || S.platform == RuntimePlatform.IPhonePlayer;
        public static bool isPlaying => true;
        public static string version => S.version;
        public static string unityVersion => "2019.4.40f1";
        public static string identifier => S.identifier;
        public static string productName => S.productName;
        public static string companyName => S.companyName;
        public static string persistentDataPath => S.persistentDataPath;
        public static string temporaryCachePath => S.temporaryCachePath;
        public static string streamingAssetsPath => S.streamingAssetsPath;
        public static string dataPath => S.dataPath;
        public static SystemLanguage systemLanguage => S.systemLanguage;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>Calls OnApplicationQuit and sets the engine's quit flag; the player ends the run.</summary>
        public static void Quit() => Engine.Quit();
        /// <summary>
        /// The exit code is ignored here, unlike Unity, which ends the process with it.
        /// </summary>
        public static void Quit(int exitCode) => Engine.Quit();
        /// <summary>
        /// Only logs the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        internal static void RaiseLog(string c, string st, LogType t) => logMessageReceived?.Invoke(c, st, t);
        internal static void RaiseQuitting() => quitting?.Invoke();
        internal static void Clear() { targetFrameRate = -1; runInBackground = false; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        /// <summary>
        /// Fixed at 160, where Unity reports the device's screen density.
        /// </summary>
        public static float dpi => 160f;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>As on a phone: the resolution set is the one reported afterwards.</summary>
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
        /// <summary>
        /// The preferred refresh rate is dropped, and currentResolution always reports 60.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen, int preferredRefreshRate) => SetResolution(w, h, fullscreen);
    }

    public static class SystemInfo
    {
        static bool Mobile => Application.isMobilePlatform;
        public static string deviceModel => Engine.Settings.platform == RuntimePlatform.IPhonePlayer ? "iPhone10,3" : Mobile ? "StandIn Phone" : "StandIn PC";
        public static string deviceName => Environment.MachineName;
        public static string deviceUniqueIdentifier => s_uid;
        static readonly string s_uid = Environment.MachineName.GetHashCode().ToString("x8") + "standin";
        /// <summary>
        /// Fixed by platform kind, where Unity reports the device's actual memory in megabytes.
        /// </summary>
        public static int systemMemorySize => Mobile ? 4096 : 16384;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_prefs = new Dictionary<string, object>();
        static string s_file;
        internal static void Load(string file)
        {
            s_file = file;
            s_prefs = new Dictionary<string, object>();
            if (file == null || !File.Exists(file)) return;
            try { s_prefs = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file)) ?? s_prefs; }
            catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
        }
        public static void SetInt(string key, int value) => s_prefs[key] = (long)value;
        public static void SetFloat(string key, float value) => s_prefs[key] = (double)value;
        public static void SetString(string key, string value) => s_prefs[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => s_prefs.TryGetValue(key, out var v) && v is long l ? (int)l : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => s_prefs.TryGetValue(key, out var v) && v is double d ? (float)d : defaultValue;
        public static string GetString(string key, string defaultValue = "") => s_prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => s_prefs.ContainsKey(key);
        public static void Save() { if (s_file != null) File.WriteAllText(s_file, JsonConvert.SerializeObject(s_prefs, Formatting.Indented)); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public string oldName { get; } public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; } }
}
