/*
 * Binds plain logic objects (ComponentBase) to GameObjects and drives their lifecycle from the
 * engine. ComponentFactory finds or creates a component, puts it in the list of a ComponentHost it
 * adds on demand, and runs ProcessInit. The host then forwards OnEnable, Update, OnDisable and
 * OnDestroy to each component in its list. ProcessUpdate runs Start on the first active tick and
 * Update only when the component asked for it, and ProcessDestroy removes the component's own
 * timers before its OnDestroy. The factory also keeps a flat list of every bound component so that
 * RemoveAll can unbind them all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum UpdateTimerType { SECOND, FRAME }

/// <summary>
/// The game's logic component, a plain class bound to a GameObject.
/// ComponentFactory binds it; a ComponentHost on the GameObject forwards the engine lifecycle.
/// Update runs only after CreateUpdateTimer (every frame or every second), or every frame while
/// GameManager ticks it (IsObj).
/// </summary>
public class ComponentBase
{
    public GameObject gameObject;
    public bool IsObj = false;
    /// <summary>
    /// Init and destroy each happen once, and the host forwards OnEnable and OnDisable only to
    /// components that are inited and not yet destroyed.
    /// </summary>
    internal bool m_Inited, m_Started, m_Destroyed;
    /// <summary>
    /// -1 means no update timer; otherwise it holds the UpdateTimerType value set by
    /// CreateUpdateTimer.
    /// </summary>
    private int m_UpdateType = -1;
    private float m_NextUpdate;
    /// <summary>
    /// Ids of timers made through CreateAndAddTimer, all removed together in ProcessDestroy.
    /// </summary>
    private List<int> m_Timers;

    public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }

    public virtual void Awake() { }
    public virtual void OnEnable() { }
    public virtual void Start() { }
    public virtual void Update() { }
    public virtual void OnDisable() { }
    public virtual void OnDestroy() { }

    /// <summary>Awake, then OnEnable when the object is active; runs once.</summary>
    public void ProcessInit(object param)
    {
        if (m_Inited) return;
        m_Inited = true;
        Awake();
        // An object that is inactive at init gets its OnEnable later, from ComponentHost.OnEnable
        // when the object is activated.
        if (gameObject != null && gameObject.activeInHierarchy) OnEnable();
    }

    internal void ProcessDestroy()
    {
        if (m_Destroyed) return;
        m_Destroyed = true;
        // The timers are removed before OnDestroy, so none of them fires once the component is
        // torn down.
        if (m_Timers != null) { foreach (int id in m_Timers) TimerManager.Inst.RemoveTimer(id); m_Timers = null; }
        // A component that was bound but never inited gets no OnDestroy.
        if (m_Inited) OnDestroy();
    }

    public void CreateUpdateTimer(UpdateTimerType type = UpdateTimerType.SECOND)
    {
        m_UpdateType = (int)type;
        // Zero makes a per-second component run Update on its very next tick instead of waiting a
        // second.
        m_NextUpdate = 0;
    }

    internal bool HasUpdateTimer { get { return m_UpdateType >= 0; } }

    /// <summary>Runs Start once, then Update when it is due, while the object is active.</summary>
    public void ProcessUpdate()
    {
        if (!m_Inited || m_Destroyed || gameObject == null || !gameObject.activeInHierarchy) return;
        // Start runs on the first active tick even when no update timer was created.
        if (!m_Started) { m_Started = true; Start(); }
        // With SECOND, Update runs at most once per second of game time. For example, a run at
        // Time.time 3.2 sets the next to 4.2, so ticks before then return. FRAME falls through and
        // runs every tick, and IsObj skips both checks.
        if (!IsObj && m_UpdateType == (int)UpdateTimerType.SECOND)
        {
            if (Time.time < m_NextUpdate) return;
            m_NextUpdate = Time.time + 1f;
        }
        else if (!IsObj && m_UpdateType < 0) return;
        Update();
    }

    /// <summary>A timer owned by this component: removed when it is destroyed.</summary>
    public int CreateAndAddTimer(float delay, float interval, int count, bool bIgnoreActive, Action<object> callback, object p1 = null, object p2 = null, object p3 = null)
    {
        int id = TimerManager.Inst.AddTimer(delay, interval, count, o =>
        {
            // Unless bIgnoreActive is set, ticks while the object is inactive or gone are dropped,
            // yet they still use up the timer's count.
            if (bIgnoreActive || (gameObject != null && gameObject.activeInHierarchy)) callback(o);
        }, p1);
        if (m_Timers == null) m_Timers = new List<int>();
        // The id is tracked so ProcessDestroy can remove the timer; RemoveTimer below untracks it.
        m_Timers.Add(id);
        return id;
    }

    public void RemoveTimer(int id)
    {
        TimerManager.Inst.RemoveTimer(id);
        if (m_Timers != null) m_Timers.Remove(id);
    }

    public AttributeList GetAttrList()
    {
        return gameObject != null ? gameObject.GetComponent<AttributeList>() : null;
    }

    public T CheckAndAddComp<T>(GameObject go, bool bInit = true, object param = null) where T : ComponentBase, new()
    {
        return ComponentFactory.Inst.CheckAndCreateComponent<T>(go, bInit, param);
    }

    public void AddAndProcessCoroutine(IEnumerator routine)
    {
        StartCoroutineManager.inst.StartCoroutine(routine);
    }

    public void SetRootObjActive(bool active)
    {
        if (gameObject != null) gameObject.SetActive(active);
    }

    public GameObject Instantiate(GameObject prefab, Transform parent)
    {
        return UnityEngine.Object.Instantiate(prefab, parent);
    }

    public void DestroyObject(UnityEngine.Object obj)
    {
        UnityEngine.Object.Destroy(obj);
    }
}

/// <summary>
/// The MonoBehaviour on a GameObject that carries ComponentBase logic: it forwards the engine's
/// lifecycle to them.
/// </summary>
public class ComponentHost : MonoBehaviour
{
    public readonly List<ComponentBase> Components = new List<ComponentBase>();

    /// <summary>
    /// Each handler walks a copy of the list, so a component may bind or unbind components while it
    /// is being called.
    /// </summary>
    void OnEnable() { foreach (ComponentBase c in Components.ToArray()) if (c.m_Inited && !c.m_Destroyed) c.OnEnable(); }
    /// <summary>
    /// Components with IsObj set are not ticked by the host.
    /// </summary>
    void Update() { foreach (ComponentBase c in Components.ToArray()) if (!c.IsObj) c.ProcessUpdate(); }
    void OnDisable() { foreach (ComponentBase c in Components.ToArray()) if (c.m_Inited && !c.m_Destroyed) c.OnDisable(); }
    void OnDestroy()
    {
        // Going through the factory also drops each component from the factory's flat list and
        // runs its ProcessDestroy.
        foreach (ComponentBase c in Components.ToArray()) ComponentFactory.Inst.RemoveComponent(c);
    }
}

/// <summary>
/// Binds ComponentBase logic to GameObjects, one of each type per object.
/// </summary>
public class ComponentFactory
{
    public static readonly ComponentFactory Inst = new ComponentFactory();
    private readonly List<ComponentBase> m_All = new List<ComponentBase>();

    public T CheckAndCreateComponent<T>(GameObject go, bool bInit = true, object param = null) where T : ComponentBase, new()
    {
        if (go == null) return null;
        // The match uses is, so an existing instance of a subclass of T is returned in place of a
        // new T.
        T comp = GetComponent<T>(go);
        if (comp == null)
        {
            comp = new T();
            Add(go, comp);
        }
        // Init runs only once, so calling this again on an existing component does not rerun
        // Awake.
        if (bInit) comp.ProcessInit(param);
        return comp;
    }

    /// <summary>Binds a logic object of a type known only at run time (UIManager's logic class).</summary>
    public ComponentBase CreateComponent(GameObject go, Type type)
    {
        // Here the match is on the exact type, unlike CheckAndCreateComponent, and a found
        // instance is returned without another init.
        foreach (ComponentBase c in Host(go).Components) if (c.GetType() == type) return c;
        ComponentBase comp = (ComponentBase)Activator.CreateInstance(type);
        Add(go, comp);
        comp.ProcessInit(null);
        return comp;
    }

    private void Add(GameObject go, ComponentBase comp)
    {
        // gameObject is set first so that Awake, run later by ProcessInit, can read the view.
        comp.gameObject = go;
        Host(go).Components.Add(comp);
        m_All.Add(comp);
    }

    private static ComponentHost Host(GameObject go)
    {
        ComponentHost host = go.GetComponent<ComponentHost>();
        // The host is added on first use, so a GameObject has one host shared by all its
        // components.
        return host != null ? host : go.AddComponent<ComponentHost>();
    }

    public T GetComponent<T>(GameObject go) where T : ComponentBase
    {
        if (go == null) return null;
        ComponentHost host = go.GetComponent<ComponentHost>();
        if (host == null) return null;
        foreach (ComponentBase c in host.Components) if (c is T) return (T)c;
        return null;
    }

    public T GetComponentInChildren<T>(GameObject go) where T : ComponentBase
    {
        if (go == null) return null;
        // The search includes go itself and inactive children, and the first match in hierarchy
        // order wins.
        foreach (ComponentHost host in go.GetComponentsInChildren<ComponentHost>(true))
            foreach (ComponentBase c in host.Components) if (c is T) return (T)c;
        return null;
    }

    public T GetComponentInParent<T>(GameObject go) where T : ComponentBase
    {
        // The walk starts at go itself and climbs to the scene root.
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T c = GetComponent<T>(t.gameObject);
            if (c != null) return c;
        }
        return null;
    }

    /// <summary>Unbinds the logic (its OnDestroy runs); the GameObject is left alone.</summary>
    public void RemoveComponent(ComponentBase comp)
    {
        if (comp == null) return;
        m_All.Remove(comp);
        if (comp.gameObject != null)
        {
            ComponentHost host = comp.gameObject.GetComponent<ComponentHost>();
            if (host != null) host.Components.Remove(comp);
        }
        // ProcessDestroy runs even if the component had no host, and a repeated removal is
        // harmless because it runs only once.
        comp.ProcessDestroy();
    }

    public void RemoveAll()
    {
        // The loop walks a copy because RemoveComponent edits m_All.
        foreach (ComponentBase c in m_All.ToArray()) RemoveComponent(c);
        m_All.Clear();
    }
}
