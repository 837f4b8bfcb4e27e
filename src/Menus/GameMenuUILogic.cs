using System.Collections.Generic;
using Shark;
using UnityEngine;

/// <summary>
/// The main screen's game menus: one item per table row, cloned from the view's template (slot 0)
/// and laid out from the fold button (Type -1, at the corner) leftwards, eight a row:
/// Index = row*10 + column, x = -column*58, rows 70 apart. The fold button's events fold the
/// other items (their close tweens, then hidden) and unfold them. When the server's config comes
/// the items show it again; an item whose function just became new plays its first-show tween.
/// </summary>
public abstract class GameMenuUILogicBase<TItem, TRow> : ComponentBase where TItem : ComponentBase, new() where TRow : MenuRow
{
    public const int PER_ROW = 8;
    public const float CELL_X = -58f, CELL_Y = -70f, CLOSE_HIDE_DELAY = 0.15f;

    protected readonly List<TItem> m_Items = new List<TItem>();
    /// <summary>Rows whose function carries its "new" flag: a row that gains it plays the first-show tween.</summary>
    private readonly HashSet<int> m_NewRows = new HashSet<int>();
    /// <summary>The first config after login only records the flags.</summary>
    private bool m_FlagsKnown;
    protected bool m_IsOpen = true;
    private int m_HideTimer = -1;

    protected abstract List<TRow> Rows { get; }
    protected abstract void InitItem(TItem item, TRow row, int index);
    protected abstract TRow RowOf(TItem item);
    protected abstract void Open(TItem item);
    protected abstract void Close(TItem item);
    protected abstract void PlayFirstShow(TItem item);
    protected virtual void AfterClose() { }

    /// <summary>The row's function has its "new" flag (FB_FunctionBase.MFId) set.</summary>
    protected static bool IsNew(TRow row)
    {
        FB_FunctionBase func = row.FunctionBaseID != -1 ? FB_FunctionBaseProvider.Instance.GetDataById(row.FunctionBaseID) : null;
        return func != null && func.IsShowNewIcon && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)func.MFId);
    }

    public override void Awake()
    {
        GameObject template = GetAttrList().m_lstGameObj[0];
        m_FlagsKnown = GameManager.gameManager.ServerCfg.Received;
        int n = 0;
        foreach (TRow row in Rows)
        {
            GameObject go = NGUITools.AddChild(gameObject, template, false);
            go.SetActive(true);
            TItem item = CheckAndAddComp<TItem>(go);
            int index = row.Type == -1 ? 0 : (1 + n / PER_ROW) * 10 + 1 + n % PER_ROW;
            if (row.Type != -1) n++;
            go.transform.localPosition = new Vector3(index % 10 * CELL_X, (index / 10 == 0 ? 0 : index / 10 - 1) * CELL_Y, 0);
            InitItem(item, row, index);
            m_Items.Add(item);
            if (IsNew(row)) m_NewRows.Add(row.ID);
        }
    }

    /// <summary>The server's flags and windows came (again): the items show them.</summary>
    protected void Refresh()
    {
        foreach (TItem item in m_Items)
        {
            TRow row = RowOf(item);
            InitItem(item, row, IndexOf(item));
            if (!IsNew(row)) m_NewRows.Remove(row.ID);
            else if (m_NewRows.Add(row.ID) && m_FlagsKnown && item.gameObject.activeSelf) PlayFirstShow(item);
        }
        m_FlagsKnown = true;
    }

    protected abstract int IndexOf(TItem item);

    protected void OnMenuOpen()
    {
        if (m_IsOpen) return;
        m_IsOpen = true;
        if (m_HideTimer >= 0) { RemoveTimer(m_HideTimer); m_HideTimer = -1; }
        foreach (TItem item in m_Items)
        {
            if (RowOf(item).Type == -1) continue;
            item.gameObject.SetActive(true);
            Open(item);
        }
    }

    protected void OnMenuClose()
    {
        if (!m_IsOpen) return;
        m_IsOpen = false;
        foreach (TItem item in m_Items) if (RowOf(item).Type != -1) Close(item);
        AfterClose();
        m_HideTimer = CreateAndAddTimer(CLOSE_HIDE_DELAY, 0, 1, true, o =>
        {
            m_HideTimer = -1;
            if (!m_IsOpen) foreach (TItem item in m_Items) if (RowOf(item).Type != -1) item.gameObject.SetActive(false);
        });
    }
}

/// <summary>The top-right game menu (FB_TopRightMenu; its fold button fires Event_OnMenuOpen/Close).</summary>
public class TopRightGameMenuUILogic : GameMenuUILogicBase<GameMenuItem, FB_TopRightMenu>
{
    protected override List<FB_TopRightMenu> Rows { get { return FB_TopRightMenuProvider.Instance.ListData; } }
    protected override void InitItem(GameMenuItem item, FB_TopRightMenu row, int index)
    {
        item.Index = index;
        item.InitItem(row, m_IsOpen);
        if (row.ID != 2 && row.GetParamList(2) > 0) item.SetQiPao(true);
    }
    protected override FB_TopRightMenu RowOf(GameMenuItem item) { return item.MenuData; }
    protected override void Open(GameMenuItem item) { item.OnOpen(); }
    protected override void Close(GameMenuItem item) { item.OnClose(); }
    protected override int IndexOf(GameMenuItem item) { return item.Index; }
    protected override void PlayFirstShow(GameMenuItem item) { item.PlayFirstShowTween(); }

    public override void OnEnable()
    {
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnMenuOpen, OnMenuOpen);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnMenuClose, OnMenuClose);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnGCServerConfigBack, Refresh);
        CEventManager.Instance.RegisterEvent<bool>(EEventType.Event_SetActivityRedPointFlag, OnActivityRedPoint);
    }

    public override void OnDestroy()
    {
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnMenuOpen, OnMenuOpen);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnMenuClose, OnMenuClose);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnGCServerConfigBack, Refresh);
        CEventManager.Instance.UnRegisterEvent<bool>(EEventType.Event_SetActivityRedPointFlag, OnActivityRedPoint);
    }

    /// <summary>The activity bar folded: the fold button carries the red dot of the hidden activity buttons.</summary>
    private void OnActivityRedPoint(bool bHasRedPoint)
    {
        GameMenuItem fold = m_Items.Find(i => i.MenuData.Type == -1);
        if (fold == null) return;
        if (bHasRedPoint) fold.SetRedPointTrue();
        else fold.SetRedPointFalse();
    }
}

/// <summary>The top-left game menu (FB_TopLeftMenu; its fold button fires Event_OnLeftMenuOpen/Close).</summary>
public class TopLeftGameMenuUILogic : GameMenuUILogicBase<TopLeftGameMenuItem, FB_TopLeftMenu>
{
    protected override List<FB_TopLeftMenu> Rows { get { return FB_TopLeftMenuProvider.Instance.ListData; } }
    protected override void InitItem(TopLeftGameMenuItem item, FB_TopLeftMenu row, int index)
    {
        item.Index = index;
        item.InitItem(row, m_IsOpen);
        if (row.GetParamList(2) > 0) item.SetQiPao(true);
    }
    protected override FB_TopLeftMenu RowOf(TopLeftGameMenuItem item) { return item.MenuData; }
    protected override void Open(TopLeftGameMenuItem item) { item.OnOpen(); }
    protected override void Close(TopLeftGameMenuItem item) { item.OnClose(); }
    protected override int IndexOf(TopLeftGameMenuItem item) { return item.Index; }
    protected override void PlayFirstShow(TopLeftGameMenuItem item) { item.PlayFirstShowTween(); }

    /// <summary>Folded: the fold button shows a red dot while a hidden item's function is new.</summary>
    protected override void AfterClose()
    {
        TopLeftGameMenuItem fold = m_Items.Find(i => i.MenuData.Type == -1);
        if (fold == null) return;
        if (m_Items.Exists(i => i.MenuData.Type != -1 && IsNew(i.MenuData))) fold.SetRedPointTrue();
        else fold.SetRedPointFalse();
    }

    public override void OnEnable()
    {
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnLeftMenuOpen, OnMenuOpen);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnLeftMenuClose, OnMenuClose);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnGCServerConfigBack, Refresh);
    }

    public override void OnDestroy()
    {
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnLeftMenuOpen, OnMenuOpen);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnLeftMenuClose, OnMenuClose);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnGCServerConfigBack, Refresh);
    }
}
