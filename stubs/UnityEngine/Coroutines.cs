// Stand-in for the Unity engine: coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction { readonly Func<bool> m_p; public WaitUntil(Func<bool> predicate) { m_p = predicate; } public override bool keepWaiting => !m_p(); }
    public sealed class WaitWhile : CustomYieldInstruction { readonly Func<bool> m_p; public WaitWhile(Func<bool> predicate) { m_p = predicate; } public override bool keepWaiting => m_p(); }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float m_until;
        /// <summary>
        /// Measured on the engine's frame-driven clock, so this wait ends only as frames advance,
        /// unlike Unity's wall-clock wait.
        /// </summary>
        public WaitForSecondsRealtime(float time) { m_until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting => Time.realtimeSinceStartup < m_until;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone => m_done;
        public event Action<AsyncOperation> completed;
        internal void Complete() { m_done = true; completed?.Invoke(this); }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal int WaitFrame;
        internal float WaitUntilTime;
        internal bool Done;
    }

    /// <summary>The coroutine scheduler.</summary>
    internal static class Coroutines
    {
        public enum Phase { Update, EndOfFrame, Fixed }
        static readonly List<Coroutine> s_all = new List<Coroutine>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { Owner = owner };
            c.Stack.Push(routine);
            s_all.Add(c);
            Step(c);
            return c;
        }
        public static void Stop(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var c in s_all.Where(c => c.Owner == (object)mb && which(c)).ToList()) Finish(c);
        }
        public static void Stop(MonoBehaviour mb) => Stop(mb, c => true);
        public static void Stop(GameObject go) { foreach (var c in s_all.Where(c => c.Owner.m_gameObject == go).ToList()) Finish(c); }
        public static void Clear() => s_all.Clear();
        static void Finish(Coroutine c) { c.Done = true; s_all.Remove(c); }

        public static void Run(Phase phase)
        {
            foreach (var c in s_all.ToList())
            {
                if (c.Done) continue;
                if (!c.Owner.IsAlive || !c.Owner.gameObject.activeInHierarchy) { Finish(c); continue; }
                if (Ready(c, phase)) Step(c);
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.Wait)
            {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                // Besides resuming after a fixed step, a coroutine here also resumes in the Update
                // phase two frames on, whereas Unity resumes it only after a FixedUpdate.
                case WaitForFixedUpdate _: return phase == Phase.Fixed && Time.frameCount > c.WaitFrame || phase == Phase.Update && Time.frameCount > c.WaitFrame + 1;
                case WaitForSeconds _: return phase == Phase.Update && Time.frameCount > c.WaitFrame && Time.time >= c.WaitUntilTime;
                case Coroutine other: return phase == Phase.Update && other.Done;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                case CustomYieldInstruction y:
                    if (phase != Phase.Update) return false;
                    try { return !y.keepWaiting; } catch (Exception e) { Debug.LogException(e); Finish(c); return false; }
                default: return phase == Phase.Update && Time.frameCount > c.WaitFrame;
            }
        }

        /// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
        static void Step(Coroutine c)
        {
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(c); return; }
                if (!more)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0) { Finish(c); return; }
                    continue;
                }
                var y = top.Current;
                c.Wait = y; c.WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.WaitUntilTime = Time.time + w.m_Seconds;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.Stack.Push(nested); continue; }
                if (y is CustomYieldInstruction cy && !cy.keepWaiting) continue;
                if (y is Coroutine other && other.Done) continue;
                return;
            }
        }
    }
}
