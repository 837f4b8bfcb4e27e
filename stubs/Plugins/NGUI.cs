// Stand-in for NGUI (the Unity UI plug-in): widgets, panels, buttons, events, input, grids and tables.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    Callback m_callback;
    public bool oneShot;
    public EventDelegate() { }
    public EventDelegate(Callback call) { m_callback = call; }
    /// <summary>The game's form: the callback gets the given object.</summary>
    public EventDelegate(Action<GameObject> call, GameObject go) { m_callback = () => call(go); }
    public bool Execute() { if (m_callback == null) return false; m_callback(); return true; }
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            var d = list[i];
            if (d == null) { list.RemoveAt(i); continue; }
            try { d.Execute(); } catch (Exception e) { Debug.LogException(e); }
            if (i >= list.Count) break;
            if (list[i] != d) continue;
            if (d.oneShot) list.RemoveAt(i); else i++;
        }
    }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false) => Add(list, new EventDelegate(callback), oneShot);
    public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev, bool oneShot = false)
    {
        if (list == null) return null;
        var same = list.FirstOrDefault(d => d != null && d.m_callback == ev.m_callback);
        if (same != null) return same;
        ev.oneShot = oneShot;
        list.Add(ev);
        return ev;
    }
    public static EventDelegate Set(List<EventDelegate> list, Callback callback) { list?.Clear(); return Add(list, callback); }
    public static void Set(List<EventDelegate> list, EventDelegate del) { list?.Clear(); if (del != null) list?.Add(del); }
    public static bool Remove(List<EventDelegate> list, Callback callback) => list != null && list.RemoveAll(d => d != null && d.m_callback == callback) > 0;
}

public abstract class UIRect : MonoBehaviour
{
    /// <summary>The nearest UIRect above this one.</summary>
    public UIRect parent { get { for (var t = transform.parent; t != null; t = t.parent) { var r = t.GetComponent<UIRect>(); if (r != null) return r; } return null; } }
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100, mHeight = 100, mDepth;
    public Color color { get => mColor; set => mColor = value; }
    public override float alpha { get => mColor.a; set => mColor.a = value; }
    public virtual int width { get => mWidth; set => mWidth = Math.Max(2, value); }
    public virtual int height { get => mHeight; set => mHeight = Math.Max(2, value); }
    public int depth { get => mDepth; set => mDepth = value; }
    public void SetDimensions(int w, int h) { width = w; height = h; }
    /// <summary>Places the widget's bottom-left corner at (x, y) in its parent and sizes it.</summary>
    public void SetRect(float x, float y, float w, float h) { width = (int)w; height = (int)h; transform.localPosition = new Vector3(x + w * 0.5f, y + h * 0.5f, transform.localPosition.z); }
    /// <summary>
    /// Empty in this stub, unlike NGUI's widget, which rounds its local position to whole units and
    /// resets its scale to plus or minus one.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UIPanel : UIRect
{
    public static List<UIPanel> list = new List<UIPanel>();
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    public override float alpha { get => mAlpha; set => mAlpha = Mathf.Clamp01(value); }
    public int depth { get => mDepth; set => mDepth = value; }
    void OnEnable() => list.Add(this);
    void OnDisable() => list.Remove(this);
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();
    void OnEnable() => list.Add(this);
    void OnDisable() => list.Remove(this);
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] int mFontSize = 16;
    public string text { get => mText; set => mText = value ?? ""; }
    public int fontSize { get => mFontSize; set => mFontSize = value; }
    /// <summary>The [url=...] link of the text under the point (the label's only link, or the first).</summary>
    public string GetUrlAtPosition(Vector3 worldPos)
    {
        // The worldPos argument is ignored here; NGUI finds the character under the point and
        // returns a link only if that character lies inside one, else null.
        var m = Regex.Match(mText, @"\[url=([^\]]*)\]");
        return m.Success ? m.Groups[1].Value : null;
    }
}

public class UIAtlas : MonoBehaviour { }

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    [SerializeField] UIAtlas mAtlas;
    public string spriteName { get => mSpriteName; set => mSpriteName = value ?? ""; }
    public UIAtlas atlas { get => mAtlas; set => mAtlas = value; }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    public Texture mainTexture { get => mTexture; set => mTexture = value; }
    /// <summary>Sizes the widget to its texture.</summary>
    public override void MakePixelPerfect() { if (mTexture != null && mTexture.width > 0) { width = mTexture.width; height = mTexture.height; } }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] bool mIsEnabled = true;
    public bool isEnabled { get => enabled && mIsEnabled; set => mIsEnabled = value; }
    /// <summary>The game's click interval: a click sooner than this after the last one is ignored.</summary>
    public float ClickTime;
    float mLastClick = float.MinValue;
    void OnClick()
    {
        // NGUI's button also skips clicks whose touch ID is -2 or -3 (right and middle mouse
        // buttons); this stub checks no touch ID.
        if (current != null || !isEnabled) return;
        if (ClickTime > 0f && Time.realtimeSinceStartup - mLastClick < ClickTime) return;
        mLastClick = Time.realtimeSinceStartup;
        current = this;
        try { EventDelegate.Execute(onClick); } finally { current = null; }
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public object parameter;
    public VoidDelegate onClick, onDoubleClick, onSubmit, onDragStart, onDragEnd;
    public BoolDelegate onPress, onHover, onSelect;
    public VectorDelegate onDrag;
    void OnClick() => onClick?.Invoke(gameObject);
    void OnDoubleClick() => onDoubleClick?.Invoke(gameObject);
    void OnSubmit() => onSubmit?.Invoke(gameObject);
    void OnPress(bool isPressed) => onPress?.Invoke(gameObject, isPressed);
    void OnHover(bool isOver) => onHover?.Invoke(gameObject, isOver);
    void OnSelect(bool selected) => onSelect?.Invoke(gameObject, selected);
    void OnDragStart() => onDragStart?.Invoke(gameObject);
    void OnDrag(Vector2 delta) => onDrag?.Invoke(gameObject, delta);
    void OnDragEnd() => onDragEnd?.Invoke(gameObject);
    public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public UILabel label;
    public int characterLimit;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] string mValue = "";
    /// <summary>Setting a new value updates the label and runs onChange.</summary>
    public string value
    {
        get => mValue;
        set
        {
            value ??= "";
            if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
            if (value == mValue) return;
            mValue = value;
            if (label != null) label.text = value;
            var prev = current; current = this;
            try { EventDelegate.Execute(onChange); } finally { current = prev; }
        }
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public int group;
    public bool startsActive;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] bool mValue;
    bool m_init;
    void Awake() { if (!m_init) { m_init = true; mValue = startsActive; } }
    public bool value
    {
        get => mValue;
        set
        {
            m_init = true;
            if (value == mValue) return;
            mValue = value;
            if (value && group != 0)
                foreach (var t in UnityEngine.Object.FindObjectsOfType<UIToggle>()) if (t != this && t.group == group) t.value = false;
            var prev = current; current = this;
            try { EventDelegate.Execute(onChange); } finally { current = prev; }
        }
    }
    void OnClick() { if (enabled) value = group == 0 || !mValue; }
}

/// <summary>Lays out active children in cells.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f, cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;
    public List<Transform> GetChildList() { var l = new List<Transform>(); foreach (Transform t in transform) if (!hideInactive || t.gameObject.activeSelf) l.Add(t); return l; }
    void Start() => Reposition();
    void Update() { if (repositionNow) Reposition(); }
    public virtual void Reposition()
    {
        repositionNow = false;
        int x = 0, y = 0;
        foreach (var t in GetChildList())
        {
            t.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z) : new Vector3(cellWidth * y, -cellHeight * x, t.localPosition.z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

/// <summary>Stacks active children by their widget sizes, in rows of <see cref="columns"/>.</summary>
public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public bool repositionNow;
    void Start() => Reposition();
    void LateUpdate() { if (repositionNow) Reposition(); }
    public List<Transform> GetChildList() { var l = new List<Transform>(); foreach (Transform t in transform) if (!hideInactive || t.gameObject.activeSelf) l.Add(t); return l; }
    /// <summary>
    /// Only the child's own widget is measured, and a child without one counts as zero size, where
    /// NGUI's table measures the bounds of all widgets under the child.
    /// </summary>
    static Vector2 Size(Transform t) { var w = t.GetComponent<UIWidget>(); return w != null ? new Vector2(w.width, w.height) : Vector2.zero; }
    public void Reposition()
    {
        repositionNow = false;
        float x = 0, y = 0, rowH = 0; int col = 0;
        foreach (var t in GetChildList())
        {
            var s = Size(t);
            t.localPosition = new Vector3(x + padding.x, y - padding.y, t.localPosition.z);
            rowH = Math.Max(rowH, s.y + padding.y * 2);
            x += s.x + padding.x * 2;
            // A columns value of zero or less puts every child on its own row here, while NGUI
            // treats zero columns as no limit, so all children share one row.
            if (columns <= 0 || ++col >= columns) { x = 0; y -= rowH; rowH = 0; col = 0; }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 m_start; bool m_init;
    void Awake() { m_start = transform.localPosition; m_init = true; }
    /// <summary>Scrolls back to where the view started.</summary>
    public void ResetPosition() { if (m_init && gameObject.activeInHierarchy) transform.localPosition = m_start; }
}

public class UICamera : MonoBehaviour
{
    public static Vector3 lastWorldPosition;
    public static GameObject hoveredObject;
    public static int currentTouchID = -100;
    /// <summary>The camera of the first UICamera in the scene (the UI camera).</summary>
    public static Camera mainCamera { get { var u = UnityEngine.Object.FindObjectOfType<UICamera>(); return u != null ? u.GetComponent<Camera>() : null; } }
}

/// <summary>Anchoring is not laid out here; the game sets its screen-limit check hook.</summary>
public class UIAnchor : MonoBehaviour
{
    public static Func<bool> checkExternScreenNotLimit;
}

public static class NGUITools
{
    /// <summary>The game's pooled children: a child of parent, taken from poolRoot's hidden ones or made from prefab; active.</summary>
    public static GameObject GetChild(GameObject parent, GameObject poolRoot, GameObject prefab)
    {
        Transform pooled = null;
        if (poolRoot != null) foreach (Transform t in poolRoot.transform) { pooled = t; break; }
        GameObject go = pooled != null ? pooled.gameObject : UnityEngine.Object.Instantiate(prefab);
        if (pooled == null) go.name = prefab.name;
        go.transform.SetParent(parent != null ? parent.transform : null, false);
        go.SetActive(true);
        return go;
    }
    /// <summary>Moves the grid's children, hidden, to poolRoot for GetChild to reuse.</summary>
    public static void HideChildren(UIGrid grid, GameObject poolRoot) { if (grid != null) HideChild(poolRoot, grid.gameObject); }
    /// <summary>Moves parent's children, hidden, to poolRoot (the pool comes first).</summary>
    public static void HideChild(GameObject poolRoot, GameObject parent)
    {
        if (parent == null || poolRoot == null) return;
        var children = new List<Transform>();
        foreach (Transform t in parent.transform) if (t.gameObject != poolRoot) children.Add(t);
        foreach (Transform t in children) { t.gameObject.SetActive(false); t.SetParent(poolRoot.transform, false); }
    }
    public static GameObject AddChild(GameObject parent) => AddChild(parent, true);
    public static GameObject AddChild(GameObject parent, bool undo)
    {
        var go = new GameObject();
        if (parent != null) { go.transform.SetParent(parent.transform, false); go.layer = parent.layer; }
        return go;
    }
    public static GameObject AddChild(GameObject parent, GameObject prefab) => AddChild(parent, prefab, true);
    /// <summary>Instantiates the prefab under the parent with local position zero and the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab, bool undo)
    {
        var go = UnityEngine.Object.Instantiate(prefab, parent != null ? parent.transform : null, false);
        go.name = prefab.name;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        if (parent != null) go.layer = parent.layer;
        return go;
    }
    /// <summary>The depth a raycast sees: panel depth * 1000 + widget depth of the object's widget (or its first child widget); 0 without one.</summary>
    public static int CalculateRaycastDepth(GameObject go)
    {
        // When the object has no widget, only the first active widget below it counts, where NGUI
        // takes the lowest raycast depth among all its child widgets.
        var w = go.GetComponent<UIWidget>() ?? go.GetComponentInChildren<UIWidget>();
        if (w == null) return 0;
        var p = FindInParents<UIPanel>(w.gameObject);
        return (p != null ? p.depth * 1000 : 0) + w.depth;
    }
    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static void Destroy(UnityEngine.Object obj) { if (obj is GameObject go) go.transform.parent = null; UnityEngine.Object.Destroy(obj); }
    public static void DestroyImmediate(UnityEngine.Object obj) => UnityEngine.Object.DestroyImmediate(obj);
    /// <summary>
    /// GetComponentInParent skips inactive objects, while NGUI's FindInParents walks the transform
    /// parents itself and also finds components on inactive ones.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component => go == null ? null : go.GetComponentInParent<T>();
    public static T FindInParents<T>(Transform t) where T : Component => t == null ? null : t.gameObject.GetComponentInParent<T>();
}
