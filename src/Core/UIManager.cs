using System;
using System.Collections.Generic;
using Shark;
using UnityEngine;

/// <summary>Screen ids the code names.</summary>
public static partial class UIInfo
{
    public const int MainUI = 75;
    public const int LoginUI = 31;
    public const int MessageBox = 9001;
    public const int MessageTip = 9002;
}

/// <summary>
/// Screens by id. A row of FB_UIInfo gives the view (a prefab under Resources), the logic class
/// and the kind, which picks the root under the "UI Root": 0 BaseUIRoot, 1 PopUIRoot, 2 TipUIRoot,
/// 3 MessageUIRoot. A base screen replaces the open base screen. The current screen (m_CurUIId) is
/// the last open base or pop screen.
/// </summary>
public partial class UIManager
{
    public delegate void OnOpenUIDelegate(bool bSuccess, object[] param);

    public const int KIND_BASE = 0, KIND_POP = 1, KIND_TIP = 2, KIND_MESSAGE = 3;
    private static readonly string[] s_RootNames = { "BaseUIRoot", "PopUIRoot", "TipUIRoot", "MessageUIRoot" };

    private static UIManager m_Instance;
    public int m_CurUIId = -1;
    private GameObject m_UIRoot;
    private readonly Dictionary<int, GameObject> m_OpenUIs = new Dictionary<int, GameObject>();
    private readonly List<int> m_UIStack = new List<int>();

    public static UIManager Instance() { return m_Instance; }

    public void Awake()
    {
        m_Instance = this;
        GetUIRoot();
    }

    /// <summary>Forgets screens whose objects were destroyed elsewhere.</summary>
    public void Update()
    {
        List<int> gone = null;
        foreach (KeyValuePair<int, GameObject> kv in m_OpenUIs)
            if (kv.Value == null) (gone ?? (gone = new List<int>())).Add(kv.Key);
        if (gone != null) foreach (int id in gone) Forget(id);
    }

    /// <summary>Closes every screen (back to login).</summary>
    public void Reset()
    {
        foreach (int id in new List<int>(m_OpenUIs.Keys)) CloseUI(id);
        m_UIStack.Clear();
        m_CurUIId = -1;
    }

    /// <summary>The "UI Root": found, or built from UI/UIRoot, and kept across scenes.</summary>
    private GameObject GetUIRoot()
    {
        if (m_UIRoot != null) return m_UIRoot;
        m_UIRoot = GameObject.Find("UI Root");
        if (m_UIRoot == null)
        {
            GameObject prefab = ResourceManager.LoadPrefab("UI/UIRoot");
            m_UIRoot = prefab != null ? UnityEngine.Object.Instantiate(prefab) : new GameObject();
            m_UIRoot.name = "UI Root";
        }
        UnityEngine.Object.DontDestroyOnLoad(m_UIRoot);
        return m_UIRoot;
    }

    public Transform GetUIRootTransform()
    {
        return GetUIRoot().transform;
    }

    private Transform GetKindRoot(int kind)
    {
        Transform root = GetUIRootTransform();
        Transform t = kind >= 0 && kind < s_RootNames.Length ? root.Find(s_RootNames[kind]) : null;
        return t != null ? t : root;
    }

    public static bool ShowUI(int id, OnOpenUIDelegate callback = null, params object[] param)
    {
        UIManager mgr = m_Instance;
        GameObject go = mgr != null ? mgr.Open(id) : null;
        if (callback != null) callback(go != null, param);
        return go != null;
    }

    private GameObject Open(int id)
    {
        FB_UIInfo info = FB_UIInfoProvider.Instance.GetDataById(id);
        if (info == null)
        {
            LogModule.ErrorLog("UIManager: no UI " + id + " in FB_UIInfo");
            return null;
        }
        GameObject go;
        if (!m_OpenUIs.TryGetValue(id, out go) || go == null)
        {
            GameObject prefab = ResourceManager.LoadPrefab(info.Path);
            if (prefab == null)
            {
                LogModule.ErrorLog("UIManager: UI " + id + " has no view " + info.Path);
                return null;
            }
            go = UnityEngine.Object.Instantiate(prefab, GetKindRoot(info.Type));
            go.name = prefab.name;
            m_OpenUIs[id] = go;
            Type logic = string.IsNullOrEmpty(info.Logic) ? null : typeof(UIManager).Assembly.GetType(info.Logic);
            if (logic != null && typeof(ComponentBase).IsAssignableFrom(logic)) ComponentFactory.Inst.CreateComponent(go, logic);
            else if (!string.IsNullOrEmpty(info.Logic)) LogModule.ErrorLog("UIManager: UI " + id + " has no logic class " + info.Logic);
        }
        else if (!go.activeSelf) go.SetActive(true);
        if (info.Type == KIND_BASE)
            foreach (int other in OpenOfKind(KIND_BASE)) if (other != id) CloseUI(other);
        if (info.Type == KIND_BASE || info.Type == KIND_POP)
        {
            m_UIStack.Remove(id);
            m_UIStack.Add(id);
            m_CurUIId = id;
        }
        LogModule.DebugLog("UIManager: opened UI " + id + " (" + go.name + ")");
        return go;
    }

    public static void CloseUI(int id)
    {
        UIManager mgr = m_Instance;
        GameObject go;
        if (mgr == null || !mgr.m_OpenUIs.TryGetValue(id, out go)) return;
        mgr.Forget(id);
        if (go != null) UnityEngine.Object.Destroy(go);
        LogModule.DebugLog("UIManager: closed UI " + id);
    }

    private void Forget(int id)
    {
        m_OpenUIs.Remove(id);
        m_UIStack.Remove(id);
        if (m_CurUIId == id) m_CurUIId = m_UIStack.Count > 0 ? m_UIStack[m_UIStack.Count - 1] : -1;
    }

    /// <summary>The open screen's object, or null.</summary>
    public static GameObject GetUIByUIInfo(int id)
    {
        GameObject go;
        return m_Instance != null && m_Instance.m_OpenUIs.TryGetValue(id, out go) && go != null ? go : null;
    }

    private static List<int> OpenOfKind(int kind)
    {
        List<int> ids = new List<int>();
        if (m_Instance == null) return ids;
        foreach (KeyValuePair<int, GameObject> kv in m_Instance.m_OpenUIs)
        {
            FB_UIInfo info = FB_UIInfoProvider.Instance.GetDataById(kv.Key);
            if (info != null && info.Type == kind && kv.Value != null && kv.Value.activeSelf) ids.Add(kv.Key);
        }
        return ids;
    }

    public static bool CheckIsHasTipUI() { return OpenOfKind(KIND_TIP).Count > 0; }

    public static void CloseAllTipUI() { foreach (int id in OpenOfKind(KIND_TIP)) CloseUI(id); }

    /// <summary>Loads a view that is part of a screen and hands its instance to the callback (which places it).</summary>
    public static void LoadUIPrefab(string path, PrefabLoadDelegate callback, object p1 = null, object p2 = null, object p3 = null)
    {
        new PrefabLoadTask(path, callback, m_Instance != null ? m_Instance.GetUIRoot() : null, p1, p2, p3).Run();
    }

    /// <summary>A main-screen menu icon: the sprite of that name in the main screen's atlas of that kind (0 main, 1 the second; the views carry their atlas).</summary>
    public static void SetMainUIIcon(UISprite sprite, string spriteName, int atlasKind = 0)
    {
        if (sprite != null) sprite.spriteName = spriteName;
    }

    /// <summary>An empty child node under parent, at its origin.</summary>
    public static GameObject CreateEmptyNode(GameObject parent)
    {
        GameObject go = new GameObject("EmptyNode");
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.layer = parent.layer;
        }
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        return go;
    }
}
