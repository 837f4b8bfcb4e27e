// Stand-in for the Unity engine: Input (keys, mouse, one touch) fed by the player through Engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Quote = 39, Comma = 44, Minus = 45, Period = 46, Slash = 47,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Semicolon = 59, Equals = 61, LeftBracket = 91, Backslash = 92, RightBracket = 93, BackQuote = 96,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Insert = 277, Home = 278, End = 279, PageUp = 280, PageDown = 281,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1, Mouse2, Menu = 319
    }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum IMECompositionMode { Auto = 0, On = 1, Off = 2 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>(), s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>();
        static readonly List<(KeyCode k, bool down)> s_keyFeed = new List<(KeyCode, bool)>();
        static Vector2 s_mouse, s_mouseFed;
        static (TouchPhase phase, Vector2 pos)? s_touchFed;
        static Touch? s_touch;
        public static IMECompositionMode imeCompositionMode { get; set; }

        internal static void Feed(KeyCode k, bool down) => s_keyFeed.Add((k, down));
        internal static void FeedButton(int b, bool down) => Feed(KeyCode.Mouse0 + b, down);
        internal static void FeedTouch(TouchPhase phase, Vector2 p) { s_touchFed = (phase, p); s_mouseFed = p; if (phase == TouchPhase.Began) FeedButton(0, true); else if (phase >= TouchPhase.Ended) FeedButton(0, false); }
        internal static void Clear() { s_held.Clear(); s_down.Clear(); s_up.Clear(); s_keyFeed.Clear(); s_touch = null; s_touchFed = null; s_mouse = s_mouseFed = default; }

        /// <summary>Edge update at the start of a frame: fed keys become down/up for this frame.</summary>
        internal static void NewFrame()
        {
            s_down.Clear(); s_up.Clear();
            var fed = s_keyFeed.ToList(); s_keyFeed.Clear();
            foreach (var (k, down) in fed)
            {
                if (down && s_held.Add(k)) s_down.Add(k);
                else if (!down && s_held.Remove(k)) s_up.Add(k);
            }
            s_mouse = s_mouseFed;
            if (s_touchFed != null)
            {
                var (phase, pos) = s_touchFed.Value;
                var prev = s_touch?.position ?? pos;
                // tapCount is always 1 here, whereas Unity counts quick repeated taps at one spot.
                s_touch = new Touch { fingerId = 0, position = pos, deltaPosition = pos - prev, deltaTime = Time.deltaTime, tapCount = 1, phase = phase };
                s_touchFed = null;
            }
            else if (s_touch is Touch t)
                s_touch = t.phase >= TouchPhase.Ended ? (Touch?)null : new Touch { fingerId = 0, position = t.position, tapCount = 1, phase = TouchPhase.Stationary };
        }

        public static bool GetKey(KeyCode k) => s_held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => s_down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => s_up.Contains(k);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
        public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => GetKeyUp(KeyCode.Mouse0 + b);
        public static Vector3 mousePosition => s_mouse;
        /// <summary>
        /// Unlike Unity, which tracks several fingers, this stub holds at most one touch, always
        /// finger 0, so touchCount is only ever 0 or 1.
        /// </summary>
        public static int touchCount => s_touch == null ? 0 : 1;
        public static Touch GetTouch(int index) => s_touch != null && index == 0 ? s_touch.Value : throw new ArgumentException("Index out of bounds.");

        static KeyCode KeyFromName(string name)
        {
            var n = name.ToLowerInvariant();
            if (n.Length == 1 && n[0] >= 'a' && n[0] <= 'z') return (KeyCode)n[0];
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return KeyCode.Alpha0 + (n[0] - '0');
            // Only these names, single letters, digits and f1 to f12 are known here. Other names
            // Unity accepts, such as keypad or mouse button names, throw in this stub.
            switch (n)
            {
                case "space": return KeyCode.Space;
                case "escape": return KeyCode.Escape;
                case "return": case "enter": return KeyCode.Return;
                case "tab": return KeyCode.Tab;
                case "backspace": return KeyCode.Backspace;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "left shift": return KeyCode.LeftShift;
                case "right shift": return KeyCode.RightShift;
                case "left ctrl": return KeyCode.LeftControl;
                case "right ctrl": return KeyCode.RightControl;
                case "left alt": return KeyCode.LeftAlt;
                case "right alt": return KeyCode.RightAlt;
                case "=": return KeyCode.Equals;
            }
            if (n.StartsWith("f") && int.TryParse(n.Substring(1), out var f) && f >= 1 && f <= 12) return KeyCode.F1 + (f - 1);
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }
    }
}
