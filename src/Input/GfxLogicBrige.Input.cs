/*
 * Gives the graphics side the main player as a GameObject and its NavMeshAgent, looked up from
 * ObjManager on every read, plus flags for death and scene loading. GfxEventManager keeps one
 * combined delegate per GfxEventType in a static dictionary. RegisterEvent adds a handler,
 * UnRegisterEvent takes it out, and FireEvent calls the stored delegate only when its type matches
 * the call.
 */
using System;
using System.Collections.Generic;
using Games.LogicObj;
using UnityEngine;
using UnityEngine.AI;

/// <summary>Graphics-side events: the joystick, its background and the world click.</summary>
public enum GfxEventType
{
    Gfx_ShowJoyStick,
    Gfx_HideJoyStick,
    Gfx_ReleaseJoyStick,
    Gfx_JoyStickMouseDrag,
    Gfx_JoyStickMouseUp,
    Gfx_GestureMouseUp,
}

/// <summary>The bridge's input side: the main player as the graphics see it, and the graphics events.</summary>
public partial class GfxLogicBrige
{
    public bool MainPlayerDie { get; set; }
    public bool IsSceneLoading { get; set; }

    public GameObject GoMainPlayer
    {
        get
        {
            // Read anew on each access, so it follows a replaced main player; null when there is
            // none.
            Obj_MainPlayer player = Singleton<ObjManager>.Instance.MainPlayer;
            return player != null ? player.gameObject : null;
        }
    }

    public NavMeshAgent NavAgent
    {
        get { GameObject go = GoMainPlayer; return go != null ? go.GetComponent<NavMeshAgent>() : null; }
    }

    public bool IsInSky()
    {
        Obj_MainPlayer player = Singleton<ObjManager>.Instance.MainPlayer;
        return player != null && player.IsFlying;
    }

    public bool IsMoving()
    {
        NavMeshAgent nav = NavAgent;
        // Moving means the agent is on, has a path and is still farther than its stopping distance
        // from the end of that path.
        return nav != null && nav.enabled && nav.hasPath && nav.remainingDistance > nav.stoppingDistance;
    }

    /// <summary>Handlers by event; a handler takes no argument or the one the event is fired with.</summary>
    public static class GfxEventManager
    {
        private static readonly Dictionary<GfxEventType, Delegate> m_Handlers = new Dictionary<GfxEventType, Delegate>();

        public static void RegisterEvent(GfxEventType e, Action handler) { Add(e, handler); }
        public static void RegisterEvent<T>(GfxEventType e, Action<T> handler) { Add(e, handler); }
        public static void UnRegisterEvent(GfxEventType e, Action handler) { Remove(e, handler); }
        public static void UnRegisterEvent<T>(GfxEventType e, Action<T> handler) { Remove(e, handler); }

        public static void FireEvent(GfxEventType e)
        {
            Delegate d;
            // Handlers stored as Action<T> are skipped by the argument-less fire, and an event
            // with no handlers does nothing.
            if (m_Handlers.TryGetValue(e, out d) && d is Action) ((Action)d)();
        }

        public static void FireEvent<T>(GfxEventType e, T arg)
        {
            Delegate d;
            // Firing with an argument type other than the one the handlers were registered with
            // calls nothing.
            if (m_Handlers.TryGetValue(e, out d) && d is Action<T>) ((Action<T>)d)(arg);
        }

        private static void Add(GfxEventType e, Delegate handler)
        {
            // Removing first keeps a single copy when the same handler is registered twice.
            Remove(e, handler);
            Delegate d;
            m_Handlers.TryGetValue(e, out d);
            // For a new event TryGetValue leaves d null, and Combine of null and the handler gives
            // the handler alone.
            m_Handlers[e] = Delegate.Combine(d, handler);
        }

        private static void Remove(GfxEventType e, Delegate handler)
        {
            Delegate d;
            if (!m_Handlers.TryGetValue(e, out d)) return;
            d = Delegate.Remove(d, handler);
            // Dropping the emptied key means later fires and removes for that event find nothing.
            if (d == null) m_Handlers.Remove(e); else m_Handlers[e] = d;
        }
    }
}
