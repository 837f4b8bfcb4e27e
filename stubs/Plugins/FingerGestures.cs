// Stand-in for FingerGestures (the gesture plug-in): recognizers that turn the engine's mouse/touch input
// (and a fed two-finger pinch) into gesture messages sent to their GameObject.
using System.Collections.Generic;
using UnityEngine;

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public static class FingerGesturesExtensions
{
    /// <summary>Screen pixels to centimetres at the screen's dpi.</summary>
    public static float Centimeters(this float pixels) => pixels / (Screen.dpi / 2.54f);
}

namespace Common.Gesture
{
    /// <summary>The gesture system's switch: recognizers run only while an enabled instance is active.</summary>
    public class FingerGestures : MonoBehaviour
    {
        public static FingerGestures Instance;
        static readonly Queue<float> s_pinch = new Queue<float>();
        void Awake() => Instance = this;
        void OnDestroy() { if (Instance == this) Instance = null; }
        internal static bool Running => Instance != null && Instance.isActiveAndEnabled;

        /// <summary>Feeds a two-finger pinch: the gap between the fingers grows by delta pixels over the frames (negative closes).</summary>
        public static void FeedPinch(float delta, int frames)
        {
            frames = Mathf.Max(1, frames);
            for (int i = 0; i < frames; i++) s_pinch.Enqueue(delta / frames);
        }
        internal static bool TakePinch(out float delta) { delta = 0; if (s_pinch.Count == 0) return false; delta = s_pinch.Dequeue(); return true; }
    }

    /// <summary>The cameras the recognizers pick objects through.</summary>
    public class ScreenRaycaster : MonoBehaviour
    {
        public Camera[] Cameras = new Camera[1];
    }

    public class Finger
    {
        public int Index;
        public Vector2 StartPosition, Position;
    }

    public class Gesture
    {
        public readonly List<Finger> Fingers = new List<Finger>();
        public Vector2 StartPosition, Position;
        /// <summary>
        /// Never set in this stub, whereas the plug-in fills it with the object its raycaster hits
        /// where the gesture began.
        /// </summary>
        public GameObject StartSelection;
        public GestureRecognizer Recognizer;
    }

    public class ContinuousGesture : Gesture { public ContinuousGesturePhase Phase; }
    public class DragGesture : ContinuousGesture { public Vector2 DeltaMove, TotalMove; }
    public class PinchGesture : ContinuousGesture { public float Delta, Gap; }
    public class SwipeGesture : Gesture { }
    public class TapGesture : Gesture { }
    public class LongPressGesture : Gesture { }

    public abstract class GestureRecognizer : MonoBehaviour
    {
        public string EventMessageName;
        protected void Raise(Gesture g)
        {
            g.Recognizer = this;
            gameObject.SendMessage(EventMessageName, g, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>One finger (mouse button 0 or the touch) moving past MoveTolerance pixels: Started, Updated per move, Ended on release.</summary>
    public class DragRecognizer : GestureRecognizer
    {
        public float MoveTolerance = 5f;
        readonly DragGesture m_gesture = new DragGesture();
        readonly Finger m_finger = new Finger();
        bool m_down;

        void Awake() { if (string.IsNullOrEmpty(EventMessageName)) EventMessageName = "OnDrag"; m_gesture.Fingers.Add(m_finger); }

        void Update()
        {
            var g = m_gesture;
            Vector2 pos = Input.mousePosition;
            // Only mouse button 0 and the mouse position are read here; the plug-in's drag
            // recognizer tracks touches and finger counts.
            if (!FingerGestures.Running) { if (g.Phase == ContinuousGesturePhase.Started || g.Phase == ContinuousGesturePhase.Updated) End(); m_down = false; return; }
            if (Input.GetMouseButtonDown(0)) { m_down = true; g.Phase = ContinuousGesturePhase.None; g.StartPosition = g.Position = m_finger.StartPosition = m_finger.Position = pos; return; }
            if (!m_down) return;
            if (Input.GetMouseButton(0))
            {
                if (pos == g.Position) return;
                if (g.Phase == ContinuousGesturePhase.None && (pos - g.StartPosition).magnitude < MoveTolerance) return;
                g.Phase = g.Phase == ContinuousGesturePhase.None ? ContinuousGesturePhase.Started : ContinuousGesturePhase.Updated;
                g.DeltaMove = pos - g.Position;
                g.TotalMove = pos - g.StartPosition;
                g.Position = m_finger.Position = pos;
                Raise(g);
                return;
            }
            m_down = false;
            if (g.Phase != ContinuousGesturePhase.None) End();
        }

        void End()
        {
            m_gesture.Phase = ContinuousGesturePhase.Ended;
            m_gesture.DeltaMove = Vector2.zero;
            Raise(m_gesture);
            m_gesture.Phase = ContinuousGesturePhase.None;
        }
    }

    /// <summary>Two fingers (fed by FingerGestures.FeedPinch): Started, Updated with the gap's change per frame, Ended.</summary>
    public class PinchRecognizer : GestureRecognizer
    {
        readonly PinchGesture m_gesture = new PinchGesture();

        void Awake()
        {
            if (string.IsNullOrEmpty(EventMessageName)) EventMessageName = "OnPinch";
            m_gesture.Fingers.Add(new Finger { Index = 0 });
            m_gesture.Fingers.Add(new Finger { Index = 1 });
        }

        void Update()
        {
            var g = m_gesture;
            float delta;
            bool fed = FingerGestures.TakePinch(out delta);
            if (fed && FingerGestures.Running)
            {
                if (g.Phase == ContinuousGesturePhase.None || g.Phase == ContinuousGesturePhase.Ended)
                {
                    // The gap starts at a fixed 200 pixels because no fingers are tracked; in the
                    // plug-in it is the measured distance between the two touches.
                    g.Phase = ContinuousGesturePhase.Started; g.Delta = 0; g.Gap = 200f;
                    Raise(g);
                }
                g.Phase = ContinuousGesturePhase.Updated; g.Delta = delta; g.Gap += delta;
                Raise(g);
            }
            else if (g.Phase == ContinuousGesturePhase.Started || g.Phase == ContinuousGesturePhase.Updated)
            {
                g.Phase = ContinuousGesturePhase.Ended; g.Delta = 0;
                Raise(g);
            }
        }
    }

    /// <summary>A press and release within MoveTolerance pixels: the tap message at the release.</summary>
    public class TapRecognizer : GestureRecognizer
    {
        public float MoveTolerance = 5f;
        Vector2 m_start;
        bool m_down;

        void Awake() { if (string.IsNullOrEmpty(EventMessageName)) EventMessageName = "OnTap"; }

        void Update()
        {
            if (!FingerGestures.Running) { m_down = false; return; }
            Vector2 pos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0)) { m_down = true; m_start = pos; }
            else if (m_down && Input.GetMouseButtonUp(0))
            {
                m_down = false;
                // Only a single tap within the move tolerance is recognized, with no required tap
                // count or time limit, unlike the plug-in's tap recognizer.
                if ((pos - m_start).magnitude <= MoveTolerance) Raise(new TapGesture { StartPosition = m_start, Position = pos });
            }
        }
    }
}
