/*
 * Keeps the top-right bar of activity buttons in step with server time, server config and player
 * state. A 60-second timer, several events and the menu open/close events all lead to
 * EvenyMinuteCheck or PreviewCheck. These run a long chain of per-activity checks that add
 * FB_ActivityBase entries to m_RunTimeDataList or recycle their buttons, then sort the list by
 * SortWeight and lay it out. Buttons come from a pool of ActivityMenuItem objects: one parked at
 * (5000, 5000) is free, and GetMenuItem reuses such a button before it creates a new one.
 * SetDropBtn runs last in the chain and moves entries that belong to a drop-down group out of the
 * main list into a grid under a group root button, so the final UpdateActivityList skips them.
 * OnShowDropList, PlayTween and OnFinished then open, toggle and close that grid with a tween.
 */
using System;
using System.Collections.Generic;
using Shark;
using UnityEngine;

public partial class TopRightActivityMenuUILogic : ComponentBase
{
    /// <summary>
    /// 活动按钮(根据是否有下拉栏目分类)
    /// </summary>
    private GameObject m_MenuRoot;
    /// <summary>
    /// Template object that AddMenuItem and SetDropBtn clone with NGUITools.AddChild; its clones
    /// become bar buttons under m_MenuRoot or cells in the drop grid.
    /// </summary>
    private GameObject m_ItemRoot;

    /// <summary>
    /// 下拉栏按钮
    /// </summary>
    private Transform m_DropPanel;
    /// <summary>
    /// Container of the drop-down list. Its activeSelf tells Update, OnShowDropList and
    /// CloseDropList whether a list is showing, and PlayTween animates its TweenAlpha and
    /// TweenPosition.
    /// </summary>
    private GameObject m_DropListRoot;
    /// <summary>
    /// Background behind the drop cells; OnShowDropList sizes it to 198 wide and 80 per row.
    /// </summary>
    private UISprite m_DropBgSprite;
    /// <summary>
    /// Grid with one cloned button per grouped activity; SetDropBtn fills it and calls Reposition
    /// after binding.
    /// </summary>
    private UIGrid m_DropGrid;
    /// <summary>
    /// Where the drop list sits relative to the clicked root button: OnShowDropList maps Left to
    /// +66, Center to 0 and Right to COMMON_WIDTH (-66) on x.
    /// </summary>
    public enum DropListAnchors
    {
        Left,
        Center,
        Right
    };

    /// <summary>
    /// Shortcut to the player's ActivityTimeManager, read by JugleHasYunYingAct for activity group
    /// 33.
    /// </summary>
    private ActivityTimeManager ActivityTimeManage
    {
        get
        {
            return GameManager.gameManager.PlayerDataPool.ActivityTimeManager;
        }
    }
    /// <summary>
    /// True until the first OnEnable has run its EvenyMinuteCheck, so the buttons placed by that
    /// first layout skip PlayFirstOpenTween while buttons taken later play it.
    /// </summary>
    private bool m_First = true;
    /// <summary>
    /// Day of week from server time, 1 for Monday through 7 for Sunday, refreshed at the start of
    /// each check; -1 until then, which matches no weekday value.
    /// </summary>
    private int m_DayOfWeek = -1;
    /// <summary>
    /// IDs of the drop-down group root activities; each root's DropBtnIDList names the activities
    /// that go into its grid instead of onto the bar.
    /// </summary>
    public static List<int> m_DropMenuID = new List<int>()
    {
        8000,
        8001,
        8002,
        8003,
        8004,
    };

    /// <summary>
    /// 监听Timer
    /// </summary>
    private float mNextUpdateTime = 0;

    /// <summary>
    /// 菜单是否展开
    /// </summary>
    private bool m_IsOpen = true;

    /// <summary>
    /// 这个东东就是ui对象管理了
    /// </summary>
    private List<ActivityMenuItem> m_ActivityMenuList;

    /// <summary>
    /// 所有时间触发活动列表
    /// </summary>
    private List<FB_ActivityBase> m_RunTimeDataList;

    /// <summary>
    /// 运营活动列表
    /// </summary>
    private List<FB_ActivityBase> m_YunYingActivityList;

    /// <summary>
    /// 缓存临时活动列表，用于快速存放
    /// </summary>
    private List<FB_ActivityBase> m_TmpDataList;

    /// <summary>
    /// 配置的ActivityBaseId开启关闭
    /// </summary>
    private List<AcBaseMenu> m_AcBaseMenuList;
    
    // 最近打开活动菜单的活动Id
    private static List<int> m_DropOpendedID;
    /// <summary>
    /// Every child ID named by the roots in m_DropMenuID, with negative slots dropped; filled once
    /// in InitDropData and used by SetDropBtn to pick grouped entries.
    /// </summary>
    private List<int> m_InitDropListID;

    /// <summary>
    /// Direction of the last PlayTween call: true once an opening tween has started, false once a
    /// closing one has; OnFinished reads it to choose between keeping the background and hiding the
    /// list.
    /// </summary>
    private bool m_Forward = false;
    /// <summary>
    /// Grouped activities taken out of m_RunTimeDataList by SetDropBtn, in run-list order; grid
    /// cell i is bound to entry i.
    /// </summary>
    private List<FB_ActivityBase> m_DropDataList;
    /// <summary>
    /// Bound drop cells; Update ticks them each second and OnShowDropList shows only those whose ID
    /// belongs to the clicked root.
    /// </summary>
    private List<ActivityMenuItem> m_DropObjList;
    /// <summary>
    /// Visible cell count for the open list, rounded up to a whole number of rows of three.
    /// </summary>
    private int m_DropListItemCount = 0;
    /// <summary>
    /// Root button whose list is open; a second click on that same root closes the list instead of
    /// reopening it.
    /// </summary>
    private ActivityMenuItem m_ShowDropRootItem = null;
    /// <summary>
    /// Root clicked while another list was open; OnFinished opens its list once the close tween
    /// ends, and that OnShowDropList call clears it again.
    /// </summary>
    private ActivityMenuItem m_CacheItem;
    private DropListAnchors m_CacheAnchors;
    /// <summary>
    /// Rows of three in the open list, at least 1.
    /// </summary>
    private int m_Line = 1;
    /// <summary>
    /// Clicked root position plus anchor offset; PlayTween takes its x for both ends of the tween.
    /// </summary>
    private Vector3 m_ShowItemPos = Vector3.zero;
    /// <summary>
    /// Tween components of m_DropListRoot, looked up on the first PlayTween call.
    /// </summary>
    private TweenAlpha m_TwAlpha = null;
    private TweenPosition m_TwPos = null;

    /// <summary>
    /// Horizontal offset used for the Right anchor.
    /// </summary>
    private const float COMMON_WIDTH = -66f;
    /// <summary>
    /// Height of one drop row, negative because rows grow downward; also used to place the panel
    /// below the root.
    /// </summary>
    private const float COMMON_HEIGHT = -80f;
    

    /// <summary>
    /// Creates the working lists and reads the six scene objects from GetAttrList().m_lstGameObj by
    /// position, so that list must keep this order: menu root, item template, drop panel, drop list
    /// root, background sprite, grid.
    /// </summary>
    private void InitInspector()
    {
        m_ActivityMenuList = new List<ActivityMenuItem>();
        m_RunTimeDataList = new List<FB_ActivityBase>();
        m_YunYingActivityList = new List<FB_ActivityBase>();
        m_TmpDataList = new List<FB_ActivityBase>();

        List<GameObject> tmpObjList = GetAttrList().m_lstGameObj;

        m_MenuRoot = tmpObjList[0];
        m_ItemRoot = tmpObjList[1];
        m_DropPanel = tmpObjList[2].transform;
        m_DropListRoot = tmpObjList[3];
        m_DropBgSprite = tmpObjList[4].GetComponent<UISprite>();
        m_DropGrid = tmpObjList[5].GetComponent<UIGrid>();
    }

    /// <summary>
    /// Order matters: InitInspector must run before InitDropData, which hides m_DropListRoot, and
    /// both must run before OnEnable, whose first check needs the lists and the pooled buttons.
    /// </summary>
    public override void Awake()
    {
        InitInspector();
        InitDropData();

        m_RunTimeDataList.Clear();

        //10个启动默认的
        for (int i = 0; i < 10; ++i)
        {
            // Pre-builds ten parked buttons so the first layout can take pooled ones; GetMenuItem
            // still adds more when every button is taken.
            AddMenuItem();
        }        

        // Runs the first full check and registers the event handlers from here, with m_First still
        // true.
        OnEnable();

        // ui渲染的频率
        CreateUpdateTimer(UpdateTimerType.FRAME);
    }

    
    /// <summary>
    /// Clones the item template under m_MenuRoot, makes sure it carries an ActivityMenuItem and
    /// adds it to the pool. Every new button starts parked at (5000, 5000), the position that
    /// GetMenuItem and the open/close handlers treat as a free slot.
    /// </summary>
    private ActivityMenuItem AddMenuItem()
    {
        GameObject bt = NGUITools.AddChild(m_MenuRoot, m_ItemRoot, false);
        var script = this.CheckAndAddComp<ActivityMenuItem>(bt, true, null);

        m_ActivityMenuList.Add(script);

        // y == 5000 is the free-slot marker compared elsewhere; a button moved here is off screen
        // and can be reused.
        bt.transform.localPosition = new Vector3(5000, 5000, 0);

        return script;
    }

    // 记录每分钟检查
    float m_fLastMinute;


    /// <summary>
    /// Does nothing while the bar is collapsed, so neither the minute check nor the outside-click
    /// check runs then. Otherwise it watches for presses outside an open drop list, runs
    /// EvenyMinuteCheck once per 60 seconds of Time.time and ticks bound buttons once per second.
    /// </summary>
    public override void Update()
    {
        if (m_IsOpen == false)
            return;

        // The outside-click check only runs while a list is showing or a root is still recorded as
        // open.
        if (m_ShowDropRootItem != null || m_DropListRoot.activeSelf)
        {
            CheckToClose();
        }

        // m_fLastMinute starts at 0, so the first Update runs a check at once and the next one is
        // due 60 seconds later.
        if (m_fLastMinute < Time.time)
        {
            m_fLastMinute = Time.time + 60;

            EvenyMinuteCheck();
        }
        
        // 增加update计时器
        if (mNextUpdateTime < Time.time)
        {
            // Bound drop cells and bar buttons get one Update call per second; pooled buttons
            // without data are skipped.
            mNextUpdateTime = Time.time + 1.0f;

            foreach (var item in m_DropObjList)
            {
                if (item.ActivityData != null)
                {
                    item.Update();
                }
            }

            foreach (var item in m_ActivityMenuList)
            {
                if (item.ActivityData != null)
                {
                    item.Update();
                }
            }


        }
    }

    /// <summary>
    /// Runs a full check before registering handlers and clears m_First after it, so only that
    /// first layout skips the first-open tween. InitConfigVar runs last, so the three config-driven
    /// menus are applied from the next check on.
    /// </summary>
    public override void OnEnable()
    {
        EvenyMinuteCheck();
        
        m_First = false;

        // Lets other code force a full rebuild outside the minute timer.
        CEventManager.Instance.RegisterEvent(EEventType.Event_UpdateActivityMenu, EvenyMinuteCheck);
        // Preview events carry a broadcast row ID that PreviewCheck turns into an activity entry.
        CEventManager.Instance.RegisterEvent<int>(EEventType.Event_UpdatePreActivityMenu, PreviewCheck);
        // Buttons ask to be recycled through this event.
        CEventManager.Instance.RegisterEvent<ActivityMenuItem>(EEventType.Event_RecyleActivityMenu, RecycleItem);

        CEventManager.Instance.RegisterEvent(EEventType.Event_OnMenuOpen, OnOpenMenu);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnMenuClose, OnCloseMenu);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnGCServerConfigBack, RefreshConfigVar);
        CEventManager.Instance.RegisterEvent(EEventType.Event_UpdateActivityMenuRedPoint, UpdateActivityMenuRedPoint);
        // Root buttons of drop groups raise this to open or toggle their list.
        CEventManager.Instance.RegisterEvent<ActivityMenuItem, DropListAnchors>(EEventType.Event_TopRightDropListBtn,
            OnShowDropList);
        InitConfigVar();
    }

    /// <summary>
    /// Unregisters each handler added in OnEnable with the same generic signatures, then drops the
    /// config-driven menu entries so CheckConfigAcBaseMenu does nothing until the next OnEnable.
    /// </summary>
    public override void OnDisable()
    {
        // 取消监听
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_UpdateActivityMenu, EvenyMinuteCheck);
        CEventManager.Instance.UnRegisterEvent<int>(EEventType.Event_UpdatePreActivityMenu, PreviewCheck);
        CEventManager.Instance.UnRegisterEvent<ActivityMenuItem>(EEventType.Event_RecyleActivityMenu, RecycleItem);

        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnMenuOpen, OnOpenMenu);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnMenuClose, OnCloseMenu);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnGCServerConfigBack, RefreshConfigVar);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_UpdateActivityMenuRedPoint,
            UpdateActivityMenuRedPoint);
        CEventManager.Instance.UnRegisterEvent<ActivityMenuItem, DropListAnchors>(EEventType.Event_TopRightDropListBtn, OnShowDropList);
        ResetConfigVar();
    }

    /// <summary>
    /// Destroy reuses the disable path so the handlers are removed even when the component is
    /// destroyed while enabled.
    /// </summary>
    public override void OnDestroy()
    {
        OnDisable();
    }

    /// <summary>
    /// Expands the bar: m_IsOpen is set before EvenyMinuteCheck so the layout also places the
    /// entries that hide when collapsed, and those then play their open animation. An open drop
    /// list is closed whether or not the bar was already expanded.
    /// </summary>
    private void OnOpenMenu()
    {
        if (!m_IsOpen)
        {
            m_IsOpen = true;
            EvenyMinuteCheck();

            // Collects the entries that hide when collapsed: on an unparked button, bound, in
            // active time and without IsStillShow.
            m_TmpDataList.Clear();

            for (int i = 0; i < m_ActivityMenuList.Count; ++i)
            {
                ActivityMenuItem script = m_ActivityMenuList[i];

                if (script.transform.localPosition.y == 5000)
                {
                    continue;
                }

                if (script.ActivityData == null)
                {
                    continue;
                }

                if (!script.IsActiveTime)
                {
                    continue;
                }

                if (script.ActivityData.IsStillShow)
                {
                    continue;
                }

                m_TmpDataList.Add(script.ActivityData);
            }

            StartTweenEffect(true);
        }
        CloseDropList();
    }

    /// <summary>
    /// Collapses the bar: gathers the same set as OnOpenMenu and plays their close animation. No
    /// relayout happens here, so buttons keep their slots, and Update stops working until the bar
    /// is expanded again.
    /// </summary>
    private void OnCloseMenu()
    {
        if (m_IsOpen)
        {
            m_IsOpen = false;

            m_TmpDataList.Clear();

            for (int i = 0; i < m_ActivityMenuList.Count; ++i)
            {
                ActivityMenuItem script = m_ActivityMenuList[i];

                if (script.transform.localPosition.y == 5000)
                {
                    continue;
                }

                if (script.ActivityData == null)
                {
                    continue;
                }
                if (!script.IsActiveTime)
                {
                    continue;
                }
                if (script.ActivityData.IsStillShow)
                {
                    continue;
                }

                m_TmpDataList.Add(script.ActivityData);
            }
            StartTweenEffect(false);
        }
        CloseDropList();
    }

    //开始折叠特效
    private void StartTweenEffect(bool bIsOpen)
    {
        // Opening plays each collected button's OnOpen; closing plays OnClose and then tells
        // listeners whether any collapsed button shows a red point, so the collapsed bar can still
        // flag it.
        if (bIsOpen)
        {
            if (m_TmpDataList.Count > 0)
            {
                //播放缓动
                for (int i = 0; i < m_TmpDataList.Count; ++i)
                {
                    var scriptTmp = GetMenuItem(m_TmpDataList[i].ID);
                    if (scriptTmp != null)
                    {
                        scriptTmp.OnOpen();
                    }
                }
            }
        }
        else
        {
            if (m_TmpDataList.Count > 0)
            {
                bool bHasRedPoint = false;
                //播放缓动
                for (int i = 0; i < m_TmpDataList.Count; ++i)
                {
                    var scriptTmp = GetMenuItem(m_TmpDataList[i].ID);
                    if (scriptTmp != null)
                    {
                        scriptTmp.OnClose();
                    }
                    if (scriptTmp.GetRedPoint())
                    {
                        bHasRedPoint = true;
                    }
                }
                // Fired only when at least one button was collapsed; with an empty set the flag is
                // left as it was.
                CEventManager.Instance.FireEvent(EEventType.Event_SetActivityRedPointFlag, bHasRedPoint, null);
            }
        }
    }

    /// <summary>
    /// Returns the activities that pass CanInsertActivity and have ActivityType 2, leaving out IDs
    /// 49 and 62; unlike GetCurDayTimeLimitActivity it ignores the weekday and the server-age
    /// rules.
    /// </summary>
    private List<FB_ActivityBase> GetTimeLimitActivity()
    {
        List<FB_ActivityBase> activityList = new List<FB_ActivityBase>();

        List<FB_ActivityBase> fullList = FB_ActivityBaseProvider.Instance.ListData;

        for (int i = 0; i < fullList.Count; ++i)
        {
            FB_ActivityBase item = fullList[i];

            if (!ActivityUtils.CanInsertActivity(item))
            {
                continue;
            }

            if (item.ActivityType != 2)
            {
                continue;
            }
            if (item.ID == 49)
            {
                continue;
            }
            if (item.ID == 62)
            {
                continue;
            }

            activityList.Add(item);
        }
        
        return activityList;
    }

    /// <summary>
    /// Picks today's type 9 and type 2 activities from the full table, and drops every other
    /// ActivityType. Type 9 needs the other-world function and a live open window. Type 2 is
    /// matched by weekday, except that once the server-age flag is set some activities are matched
    /// by server day instead.
    /// </summary>
    private List<FB_ActivityBase> GetCurDayTimeLimitActivity()
    {
        bool bSeverOpenedThreeDay;
        int nServerDay;
        int nDay;
        // The returned flag chooses between the two type 2 rule sets below, and nServerDay is the
        // day number compared with server-day activities.
        bSeverOpenedThreeDay = ActivityUtils.SeverOpenedThreeDay(out nServerDay, out nDay);

        List<FB_ActivityBase> activityList = new List<FB_ActivityBase>();
        List<FB_ActivityBase> fullList = FB_ActivityBaseProvider.Instance.ListData;

        for (int i = 0; i < fullList.Count; ++i)
        {
            FB_ActivityBase item = fullList[i];

            if (!ActivityUtils.CanInsertActivity(item))
            {
                continue;
            }

            if (item.ID == 49)
            {
                continue;
            }
            if (item.ID == 62)
            {
                continue;
            }

            if (item.ActivityType == 9)
            {//活动类型9
                if (!ActivityUtils.IsOpenOtherWorldFunc())
                {
                    continue;
                }
                if (CheckType9CanAdd(bSeverOpenedThreeDay, item, nServerDay))
                {
                    activityList.Add(item);
                }
            }
            else if (item.ActivityType == 2)
            {
                // 活动类型2

                if (!bSeverOpenedThreeDay)
                {
                    // While the flag is false, IDs 80, 81 and 82 are never picked here.
                    if (item.ID == 80 || item.ID == 81)
                    {
                        continue;
                    }
                    if (item.ID == 82)
                    {
                        continue;
                    }
                    bool bAdd = false;
                    // Each open-time entry holds the weekday in its ten-thousands, and -1 marks an
                    // empty slot; e.g. 51930 / 10000 = 5 matches m_DayOfWeek 5 (Friday). One
                    // matching slot is enough.
                    for (int j = 0; j < item.OpenTimeListLength; ++j)
                    {
                        if (item.GetOpenTimeList(j) == -1)
                            continue;
                        int nWeekDay = item.GetOpenTimeList(j) / 10000;

                        if (nWeekDay == m_DayOfWeek)
                        {
                            bAdd = true;
                            break;
                        }
                    }
                    if (!bAdd)
                    {
                        continue;
                    }
                }
                else
                {
                    // Once the flag is true, IDs 47, 29 and 24 are left out instead.
                    if (item.ID == 47 || item.ID == 29)
                    {
                        continue;
                    }
                    if (item.ID == 24)
                    {
                        continue;
                    }
                    // For server-day activities, the first open-time entry divided by 10000 must
                    // equal today's server day, e.g. 30000 passes only on server day 3; the
                    // weekday is not checked.
                    if (ActivityUtils.SeverOpenedFixedAct(item))
                    {
                        if (nServerDay != item.GetOpenTimeList(0) / 10000)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // All other type 2 activities use the same weekday match as above.
                        bool bAdd = false;
                        for (int j = 0; j < item.OpenTimeListLength; ++j)
                        {
                            if (item.GetOpenTimeList(j) == -1)
                                continue;
                            int nWeekDay = item.GetOpenTimeList(j) / 10000;

                            if (nWeekDay == m_DayOfWeek)
                            {
                                bAdd = true;
                                break;
                            }
                        }
                        if (!bAdd)
                        {
                            continue;
                        }
                    }
                    
                }
                // Reached only by type 2 entries that passed their rules.
                activityList.Add(item);
            }
        }

        return activityList;    
    }

    /// <summary>
    /// True when some non-empty slot j passes TimeCheckHelp's begin check on OpenTimeList(j) and
    /// its end check on EndTimeList(j), both using the row's OpenTimeType. Both lists are read at
    /// the same index, so their slots must line up one to one.
    /// </summary>
    private bool CheckType9CanAdd(bool bSeverOpenedThreeDay, FB_ActivityBase vData, int nDay)
    {
        bool bOpen = false;
        for (int j = 0; j < vData.OpenTimeListLength; ++j)
        {
            if (vData.GetOpenTimeList(j) == -1)
                continue;
            if (TimeCheckHelp.Instance.IsTrigger_BeginTime((ETimeType)vData.OpenTimeType, vData.GetOpenTimeList(j)) && TimeCheckHelp.Instance.IsTrigger_EndTime((ETimeType)vData.OpenTimeType, vData.GetEndTimeList(j)))
            {
                bOpen = true;
                break;
            }
        }
        return bOpen;
    }

    /// <summary>
    /// Looks only at the temporary operated list that AddYunYingActivity rebuilds; IsContains below
    /// looks at the live run list. Both compare by ID.
    /// </summary>
    private bool YunYingIsContains(int nActivityId)
    {
        for (int i = 0; i < m_YunYingActivityList.Count; ++i)
        {
            if (m_YunYingActivityList[i].ID == nActivityId)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// The Add methods call this before adding, which stops them from adding the same ID twice.
    /// </summary>
    private bool IsContains(int nActivityID)
    {
        for (int i = 0; i < m_RunTimeDataList.Count; ++i)
        {
            if (m_RunTimeDataList[i].ID == nActivityID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Full rebuild: refreshes the weekday and runs the operated-activity chain, which ends by
    /// moving grouped entries into the drop grid. When function 45 is open it adds today's joinable
    /// time-limited activities, then sorts by SortWeight and lays the bar out.
    /// </summary>
    private void EvenyMinuteCheck()
    {
         // CurServerTime is treated as milliseconds; multiplying by 10000 gives the 100-ns ticks
         // DateTime expects. Sunday is remapped from 0 to 7, so the week runs Monday 1 through
         // Sunday 7.
         DateTime dt = new DateTime( ServerTimeHelper.CurServerTime * 10000);
         m_DayOfWeek = dt.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)dt.DayOfWeek;

        CheckYunYingActivity();

        // Function bit 45 gates the time-limited activities; without it none is added here, though
        // entries added earlier stay in the list.
        if (BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 45))
        {
            List<FB_ActivityBase> timeLimitActivity = GetCurDayTimeLimitActivity();

            for (int i = 0; i < timeLimitActivity.Count; ++i)
            {
                if (ActivityUtils.IsCanJoinActivity(timeLimitActivity[i].ID))
                {
                    // Each activity is added once, and the guild dinner event fires only on the
                    // check that first adds activity 28.
                    if (!m_RunTimeDataList.Contains(timeLimitActivity[i]))
                    {
                        if(timeLimitActivity[i].ID == 28)
                            CEventManager.Instance.FireEvent<bool>(EEventType.Event_UpdateGuildDinnerStageCount, true, null);
                        m_RunTimeDataList.Add(timeLimitActivity[i]);
                    }    
                }
            }
        }
        
        // Sorts by ascending SortWeight: for weights 30 and 10 the comparison gives 30 - 10 = 20 >
        // 0, so the entry with weight 10 goes first.
        m_RunTimeDataList.Sort((left , right) => left.SortWeight - right.SortWeight);

        UpdateActivityList();
    }

    /// <summary>
    /// Same rebuild as EvenyMinuteCheck without the guild dinner event. It also adds the activity
    /// named by limit broadcast row nId, even when today's rules would leave that activity out, and
    /// lays out with the overload that marks that entry.
    /// </summary>
    public void PreviewCheck(int nId)
    {
        DateTime dt = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        m_DayOfWeek = dt.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)dt.DayOfWeek;

        CheckYunYingActivity();

        if (BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 45))
        {
            List<FB_ActivityBase> timeLimitActivity = GetCurDayTimeLimitActivity();

            for (int i = 0; i < timeLimitActivity.Count; ++i)
            {
                if (ActivityUtils.IsCanJoinActivity(timeLimitActivity[i].ID))
                {
                    if (!m_RunTimeDataList.Contains(timeLimitActivity[i]))
                    {
                        m_RunTimeDataList.Add(timeLimitActivity[i]);
                    }
                }
            }
        }

        // The broadcast row's ActivityID names the activity to preview.
        var limitActVoData = FB_LimitActivityBroadcastProvider.Instance.GetDataById(nId);
        var fbActData =
            FB_ActivityBaseProvider.Instance.GetDataById(limitActVoData.ActivityID);
        if (limitActVoData != null && fbActData != null)
        {
            if (!m_RunTimeDataList.Contains(fbActData))
            {
                // Added regardless of weekday, joinability or function 45.
                m_RunTimeDataList.Add(fbActData);
            }
        }
        m_RunTimeDataList.Sort((left, right) => left.SortWeight - right.SortWeight);

        UpdateActivityList(fbActData);
    }
    

    /// <summary>
    /// Lays the sorted run list out in order; nCount is the slot index passed to InitItem, so
    /// skipped entries leave no gap. While collapsed only IsStillShow entries are placed, and
    /// entries held in the drop grid are never placed on the bar.
    /// </summary>
    private void UpdateActivityList()
    {
        int nCount = 0;
        for (int i = 0; i < m_RunTimeDataList.Count; i++)
        {
            FB_ActivityBase vData = m_RunTimeDataList[i];
            if (!vData.IsStillShow && !m_IsOpen)
            {
                continue;
            }

            if(m_DropOpendedID.Contains(vData.ID))
                continue;

            ActivityMenuItem script;
            bool bFirst;
            // Reuses the button already showing this ID (bFirst false); otherwise it takes a free
            // or new button (bFirst true).
            script = GetMenuItem(vData.ID, out bFirst);
            // Copies the current bar state onto the item before InitItem runs.
            script.m_IsOpen = m_IsOpen;
            script.InitItem(vData, nCount, false);
             
            // & is the non-short-circuit AND on bools; with two plain values it acts like &&.
            // Newly taken buttons animate in, except during the first layout.
            if (!m_First & bFirst)
            {
                script.PlayFirstOpenTween();
            }
            nCount++;
        }

    }
    /// <summary>
    /// Preview layout, like the overload above, except that it does not skip entries held in the
    /// drop grid and it plays the first-open tween for every newly taken button, even on the first
    /// layout. The third InitItem argument is true for the slot whose index equals vActivityData's
    /// position in the run list.
    /// </summary>
    private void UpdateActivityList(FB_ActivityBase vActivityData)
    {
        // -1 when the entry is absent, which matches no slot index, so no slot gets the flag.
        int nIndex = -1;
        if(m_RunTimeDataList.Contains(vActivityData))
        {
            nIndex = m_RunTimeDataList.IndexOf(vActivityData);
        }
        int nCount = 0;
        for (int i = 0; i < m_RunTimeDataList.Count; i++)
        {
            FB_ActivityBase vData = m_RunTimeDataList[i];
            if (!vData.IsStillShow && !m_IsOpen)
            {
                continue;
            }

            ActivityMenuItem script;
            bool bFirst;
            script = GetMenuItem(vData.ID, out bFirst);
            script.m_IsOpen = m_IsOpen;
            if(nIndex == nCount)
            {
                script.InitItem(vData, nCount, true);
            }
            else
            {
                script.InitItem(vData, nCount, false);
            }
            if (bFirst)
            {
                script.PlayFirstOpenTween();
            }
            nCount++;
        }
    }

    // 默认查询没有关闭的菜单
    private ActivityMenuItem GetMenuItem(int nActivityID)
    {
        // First pass: an unparked button already bound to this ID. Second pass: a parked button
        // that is not in active time. Otherwise a new parked button is made. RecycleItem leaves
        // parked buttons with null ActivityData, so it returns at once when handed the free button
        // found for an ID that is not shown.
        for (int i = 0; i < m_ActivityMenuList.Count; ++i)
        {
            var script = m_ActivityMenuList[i];

            if (script.transform.localPosition.y == 5000)
            {
                continue;
            }

            if (script.ActivityData == null)
            {
                continue;
             }

            if (script.ActivityData.ID != nActivityID)
            {
                continue;
            }

            return script;
        }


        for (int i = 0; i < m_ActivityMenuList.Count; ++i)
        {
            var script = m_ActivityMenuList[i];

            if (script.transform.localPosition.y != 5000)
            {
                continue;
            }
            // A parked button still in its active time is left alone.
            if (script.IsActiveTime)
            {
                continue;
            }


            return script;
        }

        return AddMenuItem();
    }

    /// <summary>
    /// Same search as above; bFirst reports whether the button was newly taken (true) or already
    /// showed this ID (false).
    /// </summary>
    private ActivityMenuItem GetMenuItem(int nActivityID, out bool bFirst)
    {
        bFirst = true;

        for (int i = 0; i < m_ActivityMenuList.Count; ++i)
        {
            var script = m_ActivityMenuList[i];

            if (script.transform.localPosition.y == 5000)
            {
                continue;
            }
            if (script.ActivityData == null)
            {
                continue;
            }
            if (script.ActivityData.ID != nActivityID)
             {
                continue;
            }
            bFirst = false;
            return script;
        }

        for (int i = 0; i < m_ActivityMenuList.Count; ++i)
        {
            var script = m_ActivityMenuList[i];

            if (script.transform.localPosition.y != 5000)
            {
                continue;
            }

            if (script.IsActiveTime)
            {
                continue;
            }

            return script;
        }

        return AddMenuItem();
    }

    /// <summary>
    /// Frees a bound button: parks it, removes every run entry with its ID, clears its data and
    /// relays the bar out. A button without data is ignored, so calling this on the free button
    /// GetMenuItem returns for an unshown ID does nothing.
    /// </summary>
    public void RecycleItem(ActivityMenuItem vScript)
    {
        if (vScript.ActivityData == null)
        {
            return;
        }
        int nID = vScript.ActivityData.ID;

        //普通活动按钮不回收
        if (nID == 1000)
            return;

        // Parking comes first, so the relayout below no longer finds this button by ID and can
        // hand the slot to another entry.
        vScript.transform.localPosition = new Vector3(5000, 5000, 0);

        // Walks backward so RemoveAt does not shift entries still to be visited; every entry with
        // the ID is removed.
        for (int i = m_RunTimeDataList.Count - 1; i >= 0; i--)
        {
            if (m_RunTimeDataList[i].ID == nID)
            {
                m_RunTimeDataList.RemoveAt(i);
            }
        }
        vScript.ActivityData = null;
        m_RunTimeDataList.Sort((left, right) => left.SortWeight - right.SortWeight);
        // Each recycle relays out at once, so a check that recycles several buttons lays the bar
        // out several times before its own final layout.
        UpdateActivityList();
    }

    
    /// <summary>
    /// Runs each per-activity check in a fixed order; each one adds its entry to the run list or
    /// recycles its button. CheckConfigAcBaseMenu and then SetDropBtn come last, so SetDropBtn sees
    /// every entry added above and can pull the grouped ones into the drop grid.
    /// </summary>
    public void CheckYunYingActivity()
    {
        AddActivityBtn();//普通活动
        CheckRechargeGiftMenu();
        AddZhuanZhiBtn();
        AddZuoJiBaoJiActivity();
        AddYunGouActivity();

        AddFIFAWordCup();


        // 运营活动
        AddYunYingActivity();
        //合服活动
        AddMergeActivity();
        AddDailyRecharge();
        //添加HunLi
        AddHunLiMenu();

        AddSealMenu();

        //限时特卖
        AddLimitSpecialDiscountBtn();

        // 购买返还
        AddPurchaseRestitutBtn();
        AddQianKunDuoBaoBtn();
        // 等级奖励
        AddLevelRewardBtn();

        AddTaiGuYiBaoActivity();

        // 限时礼包开启栏目
        AddIapGiftActivity();
        // 限时礼包开启栏目
        AddNewIapGiftActivity();

        // 崇积礼包
        AddChongJiGiftActivity();
        AddCardTreasureHuntActivity();
        AddCardRankActivity();
        AddMarryPerfectLoverActivity();
        AddChickenLittleActivity();
        AddStarWishActivity();
        AddGreetingCardActivity();
        AddZhuTianBaoLunActivity();
        // 每日特惠
        AddMeiRiTeHuiActivity();
        AddLuckyRollBtn();
        AddQiYuanBaoGeActivity();
        //全民夺宝
        AddAllPeopleTreasureActivity();
        // 活动祈福
        AddActivityPrayBtn();
        // 限时砸蛋
        AddActivityZaDanBtn();
        // 限时吃苹果
        AddActivityAppleBtn();
        // 聚宝盆
        AddJuBaoPenActivity();

        AddZhaoCaiMaoActivity();
        // 黑卡抵金
        AddBlackCardGeActivity();
        AddJianBaoGeActivity();
        AddNiuDanJiActivity();
        AddGanEnHuiKuiActivity();
        AddXianShiTeMaiActivity();
       // 精品特卖
        AddJingPinTeHuiActivity();
        AddXianShiMiaoShaActivity();

        // 单笔限购
        AddActivityDaZhiGouBtnList();
        // 合服活动排行
        AddActivityMergeRankBtnList();
        //新充值
        AddActivityNewRechargeBtnList();
        //聚宝
        AddJuBaoActivity();
        // 百万基金
        AddBaiWanJiJieActivity();
        AddBaiWanJiJieActivity2();
        AddXingYuRacingActivity();
        // 根据配置生成栏
        CheckConfigAcBaseMenu();
        SetDropBtn();
    }

    /// <summary>
    /// 添加 混礼 活动
    /// </summary>
    public void AddHunLiMenu()
    {
        // Shows activity 1011 while the server time of day lies strictly inside any marry scene's
        // StartTime to EndTime. Time of day is packed as HHMMSS, e.g. 14:05:09 gives 14*10000 +
        // 5*100 + 9 = 140509, so the table times must use the same packing. This method only adds;
        // it never recycles the button.
        List<FB_MarrySceneInfo> sceneInfoList = FB_MarrySceneInfoProvider.Instance.ListData;

        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        DateTime tmpcurDate = new DateTime(ServerTimeHelper.CurServerTime*10000);
        int tmpCurnum = curDate.Hour*10000 + curDate.Minute*100 + curDate.Second;
        int tmpTimenum = tmpcurDate.Hour*10000 + tmpcurDate.Minute*100 + tmpcurDate.Second;

        for (int i=0;i<sceneInfoList.Count;i++)
        {
            FB_MarrySceneInfo data = sceneInfoList[i];
            if (data == null)
                continue;

            if (tmpCurnum > data.StartTime && tmpTimenum < data.EndTime)
            {
                var hunLiData = FB_ActivityBaseProvider.Instance.GetDataById(1011);
                if (hunLiData != null)
                {
                    if (!IsContains(1011))
                    {
                        m_RunTimeDataList.Add(hunLiData);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Adds activity 1014 while the player's Seal flag is set; clearing the flag does not recycle
    /// it here.
    /// </summary>
    public void AddSealMenu()
    {
        if (!GameManager.gameManager.PlayerDataPool.Seal)
        {
            return;
        }
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(1014);
        if (data != null)
        {
            if (!IsContains(1014))
            {
                m_RunTimeDataList.Add(data);
            }
        }
    }

    /// <summary>
    /// 添加 世界杯
    /// </summary>
    public void AddFIFAWordCup()
    {
        // Activity 1010 shows inside the cup window [begin, end), but it is never added on servers
        // opened after WorldCupNotActiveTime; nothing is recycled here outside the window.
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        if (severConfig.ServerOpenDate > severConfig.WorldCupNotActiveTime)
        {
            return;
        }
        if (curDate >= severConfig.WorldCupBeginTime && curDate < severConfig.WorldCupEndTime)
        {
            var data = FB_ActivityBaseProvider.Instance.GetDataById(1010);
            if (data != null)
            {
                if (!IsContains(1010))
                {
                    m_RunTimeDataList.Add(data);
                }
            }
        }
    }


    /// <summary>
    /// 添加运营活动
    /// </summary>
    public void AddYunYingActivity()
    {
        // Removes the operated entries 1003 to 1008 from the run list on every call and rebuilds
        // them in m_YunYingActivityList from the current config. It then appends them sorted by
        // SortWeight, so an entry whose window has closed drops out of the list.
        for (int i = m_RunTimeDataList.Count-1 ; i >= 0; --i)
        {
            if (m_RunTimeDataList[i].ID == 1003 ||
                m_RunTimeDataList[i].ID == 1004 ||
                m_RunTimeDataList[i].ID == 1005 ||
                m_RunTimeDataList[i].ID == 1006 ||
                m_RunTimeDataList[i].ID == 1007 ||
                m_RunTimeDataList[i].ID == 1008)
            {
                m_RunTimeDataList.RemoveAt(i);
            }
        }

        m_YunYingActivityList.Clear();

        AddYunYingActivityId(1003);
        AddYunYingActivityId(1004);
        AddYunYingActivityId(1005);
        AddYunYingActivityId(1006);
        AddYunYingActivityId(1007);
        AddYunYingActivityId(1008);
        
        if (m_YunYingActivityList.Count > 0)
        {
            m_YunYingActivityList.Sort((left, right) => left.SortWeight - right.SortWeight);

            m_RunTimeDataList.AddRange(m_YunYingActivityList);
        }
    }
    //转职活动按钮
    public void AddZhuanZhiBtn()
    {
        // Activity 1009 follows function bit 83: it is added when the bit is set and recycled when
        // it is not.
        if (BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 83))
        {
            var data = FB_ActivityBaseProvider.Instance.GetDataById(1009);
            if (data != null)
            {
                if (!IsContains(1009))
                {
                    m_RunTimeDataList.Add(data);
                }
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(1009);
            if (itemMenuData.ActivityData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    /// <summary>
    /// 添加 活动界面-普通活动按钮。
    /// </summary>
    public void AddActivityBtn()
    {
        // The general activity button 1000 needs function 45; RecycleItem never removes ID 1000.
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 45))
        {
            return;
        }
        var data = FB_ActivityBaseProvider.Instance.GetDataById(1000);
        if (data != null)
        {
            if (!IsContains(1000))
            {
                m_RunTimeDataList.Add(data);
            }
        }
    }


    /// <summary>
    /// 查看是否在售卖日期
    /// </summary>
    public bool JugleHasDailyRecharge()
    {
        // Half-open window: true from DailyRechargeStart up to, but not including,
        // DailyRechargeEnd.
        var serverConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        if (curTime >= serverConfig.DailyRechargeStart && curTime < serverConfig.DailyRechargeEnd)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 处理合服活动的类型
    /// </summary>
    public bool JugleMergeOpen()
    {
        // True as soon as any merge sub-activity is live: recharge, sign-in, exp bonus, flash
        // sale, investment (IsOpenTouZi) or total recharge, each checked as a [start, end) window.
        var serverConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        bool bRtn = false;
        //充值获得礼品
        if (curTime >= serverConfig.MergeReChargeStartTime && curTime < serverConfig.MergeReChargeEndTime)
        {
            return true;
        }
        //福卡签到

        if (curTime >= serverConfig.MergeSignInStartTime && curTime < serverConfig.MergeSignInEndTime)
        {
            return true;
        }
        //加成活动

        if (curTime >= serverConfig.MergeExpAddStartTime && curTime < serverConfig.MergeExpAddEndTime)
        {
            return true;
        }
        //限时抢购

        if (curTime >= serverConfig.MergeXianShiQiangGouStartTime && curTime < serverConfig.MergeXianShiQiangGouEndTime)
        {
            return true;
        }
        //投资返利
        if (IsOpenTouZi())
        {
            return true;
        }

        //累计充值
        if (curTime >= serverConfig.MergeTotalRechargeStartTime && curTime < serverConfig.MergeTotalRechargeEndTime)
        {
            return true;
        }
        return bRtn;
    }

    // 是否有投资返利活动
    private bool IsOpenTouZi()
    {
        // Live during the configured investment window, or within about a week of the date stored
        // in mission data EMDI_CrossServerLastTime.
        var serverConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        //投资返利
        if (curTime >= serverConfig.MergeTouZiStartTime && curTime < serverConfig.MergeTouZiEndTime)
        {
            return true;
        }

        // A positive value packs a date as (year - 2000) * 10000 + month * 100 + day; 0 or less
        // skips this rule.
        int beginTime = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMDI_CrossServerLastTime);

        DateTime beginDataTime = new DateTime(1, 1, 1);

        if (beginTime > 0)
        {
            // Year is value / 10000 + 2000, month is (value / 100) % 100 and day is value % 100; a
            // month or day out of range makes the DateTime constructor throw.
            beginDataTime = new DateTime(beginTime / 10000 + 2000, beginTime / 100 % 100, beginTime % 100);

            // TotalDays is truncated to int, so less than 8 full days passes, e.g. 7 days 23 hours
            // gives 7; a stored date in the future gives a negative count and also passes.
            if ((int) (curTime - beginDataTime).TotalDays <= 7)
            {
                return true;
            }
        }
        return false;

    }

    /// <summary>
    /// 处理限时运营活动的时间出现类型
    /// </summary>
    /// <param name="ActivityBaseId"></param>
    public bool JugleHasYunYingAct(int ActivityBaseId)
    {
        // True when a configured window contains the current time and that window's configured
        // base ID equals ActivityBaseId; windows that belong to other IDs are ignored. Each window
        // is [start, end). The last rule asks ActivityTimeManager whether group 33 is open and
        // which base ID it uses.
        var serverConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        bool bRtn = false;
        // 充值第一
        if (curTime >= serverConfig.ActivityRechargeStart && curTime < serverConfig.ActivityRechargeEnd && serverConfig.RechargeActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 燃灯节试炼 fw
        if (curTime >= serverConfig.ActivityFireWorksStart && curTime < serverConfig.ActivityFireWorksEnd && serverConfig.FireWorkActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 全民夺宝

        if (curTime >= serverConfig.ActivityAllPeopleStart && curTime < serverConfig.ActivityAllPeopleEnd && serverConfig.AllPeopleActivityBaseId == ActivityBaseId)
        {
            return true;
        }
        // 翻翻乐
        if (curTime >= serverConfig.ActivityRankStart && curTime < serverConfig.ActivityRankEnd && serverConfig.RankActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 库藏簿  treasureMap tfb
        if (curTime >= serverConfig.TreasurePlaceStartTime && curTime < serverConfig.TreasurePlaceEndTime && serverConfig.JiuTianActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 每日首充
        if (curTime >= serverConfig.OneRechargeStartTime && curTime < serverConfig.OneRechargeEndTime && serverConfig.OneRechargeActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 连续充值 消费
        if (curTime >= serverConfig.OneConsumeStartTime && curTime < serverConfig.OneConsumeEndTime && serverConfig.OneConsumeActivityBaseId == ActivityBaseId)
        {
            return true;
        }
        if (curTime >= serverConfig.TotalRechargeStartTime && curTime < serverConfig.TotalRechargeEndTime && serverConfig.TotalRechargeActivityBaseId == ActivityBaseId)
        {
            return true;
        }
        if (curTime >= serverConfig.TotalConsumeStartTime && curTime < serverConfig.TotalConsumeEndTime && serverConfig.TotalConsumeActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 天兴宝阁
        if (curTime >= serverConfig.TianXingBaoGeStartTime && curTime < serverConfig.TianXingBaoGeEndTime && serverConfig.TianXingActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 限时抢购
        if (curTime >= (serverConfig.XianShiQiangGouOpenTime) && curTime < (serverConfig.XianShiQiangGouEndTime) && serverConfig.XianShiActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 节日签到
        if (curTime >= (serverConfig.FestivalSignInStart) && curTime < (serverConfig.FestivalSignInEnd) && serverConfig.SignInActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 节日签到2
        if (curTime >= (serverConfig.FestivalSignInStart2) && curTime < (serverConfig.FestivalSignInEnd2) && serverConfig.SignInActivityBaseId2 == ActivityBaseId)
        {
            return true;
        }

        // 节日杀怪排行
        if (curTime >= (serverConfig.FestivalMonsterStart) && curTime < (serverConfig.FestivalMonsterEnd) && serverConfig.FesMonsterActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 节日getdrop
        if (curTime >= (serverConfig.FestivalDropStart) && curTime < (serverConfig.FestivalDropEnd) && serverConfig.FesDropActivityBaseId == ActivityBaseId)
        {
            return true;
        }
        if (curTime >= (serverConfig.FestivalDropStart2) && curTime < (serverConfig.FestivalDropEnd2) && serverConfig.FesDropActivityBaseId2 == ActivityBaseId)
        {
            return true;
        }
        if (curTime >= (serverConfig.FestivalDropStart3) && curTime < (serverConfig.FestivalDropEnd3) && serverConfig.FesDropActivityBaseId3 == ActivityBaseId)
        {
            return true;
        }

        // 节日抢购
        if (curTime >= (serverConfig.FestivalShopStart) && curTime < (serverConfig.FestivalShopEnd) && serverConfig.FesShopActivityBaseId == ActivityBaseId)
        {
            return true;
        }
        if (curTime >= (serverConfig.FestivalShopStart2) && curTime < (serverConfig.FestivalShopEnd2) && serverConfig.FesShopActivityBaseId2 == ActivityBaseId)
        {
            return true;
        }
        if (curTime >= (serverConfig.FestivalShopStart3) && curTime < (serverConfig.FestivalShopEnd3) && serverConfig.FesShopActivityBaseId3 == ActivityBaseId)
        {
            return true;
        }
        // 嘉年华活动
        if (curTime >= (serverConfig.FesCarnivalStartTime) && curTime < (serverConfig.FesCarnivalEndTime) && serverConfig.FesCarnicalActBaseId == ActivityBaseId)
        {
            return true;
        }

        // 节日神秘商店
        if (curTime >= (serverConfig.FesRandomShopStartTime) && curTime < (serverConfig.FesRandomShopEndTime) && serverConfig.FesRandomShopActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 双十一加成活动
        if (curTime >= serverConfig.ExpAddStartTime && curTime < serverConfig.ExpAddEndTime && serverConfig.ExpAddActivityId == ActivityBaseId)
        {
            return true;
        }

        // 双十一加成活动2
        if (curTime >= serverConfig.ExpAddStartTime2 && curTime < serverConfig.ExpAddEndTime2 && serverConfig.ExpAddActivityId2 == ActivityBaseId)
        {
            return true;
        }

        // 箭爆
        if (curTime >= serverConfig.JianBaoGeStartTime && curTime < serverConfig.JianBaoGeEndTime && serverConfig.JianActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 牛蛋机
        if (curTime >= serverConfig.NiuDanJiStartTime && curTime < serverConfig.NiuDanJiEndTime && serverConfig.NiuDanJiActivityBaseId == ActivityBaseId)
        {
            return true;
        }

        // 新年来进宝
        if (ActivityTimeManage.GetOpenActivityByGroup(33) && ActivityBaseId == ActivityTimeManage.GetActivityABId(33))
        {
            return true;
        }

        // Reached when no window matched; bRtn is never changed, so this returns false.
        return bRtn;
    }

    /// <summary>
    /// 添加每日充值活动
    /// </summary>
    public void AddDailyRecharge()
    {
        // 直接引用
        var data = FB_ActivityBaseProvider.Instance.GetDataById(1012);
        //检测是否在每日充值时间内
        if (!JugleHasDailyRecharge())
        {
            return;
        }
        // Activity 1012 also needs its own FunctionBaseID bit. Outside the window, or without the
        // bit, nothing is added and an existing button is not recycled here.
        if (data != null)
        {
            // 判断是否开启对应功能
            if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID))
            {
                return;
            }
            if (!IsContains(1012))
            {
                m_RunTimeDataList.Add(data);
            }
        }
    }

    /// <summary>
    /// 检测礼物征集活动
    /// </summary>
    private void CheckRechargeGiftMenu()
    {
        // 检测是否是在7天内出现，如果大于7天则忽略
        bool bCheck = (ServerTimeHelper.CurServerTime - GameManager.gameManager.PlayerDataPool.RechargeGiftTime > 604800000);
        // 604800000 ms is 7 * 24 * 3600 * 1000, one week; once more than that has passed since
        // RechargeGiftTime, 1015 is no longer added, but this method never recycles it.
        if (bCheck) return;
        // 检测是否已经加过
        if (IsContains(1015))
            return;
        // 添加菜单
        var data = FB_ActivityBaseProvider.Instance.GetDataById(1015);
        if (data != null)
        {
            m_RunTimeDataList.Add(data);
        }
    }

    /// <summary>
    /// 添加合服活动
    /// </summary>
    public void AddMergeActivity()
    {
        // 直接引用
        var data = FB_ActivityBaseProvider.Instance.GetDataById(1013);
        //检测是否有合服活动开启，如果否则跳过
        if (!JugleMergeOpen())
        {
            return;
        }
        // Activity 1013 needs a live merge sub-activity and its own FunctionBaseID bit.
        if (data != null)
        {
            // 判断是否开启对应功能
            if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID))
            {
                return;
            }
            if (!IsContains(1013))
            {
                m_RunTimeDataList.Add(data);
            }
        }
    }
    /// <summary>
    /// 添加运营活动
    /// </summary>
    public void AddYunYingActivityId(int nActId)
    {
        // 直接引用
        var data = FB_ActivityBaseProvider.Instance.GetDataById(nActId);

        // Puts an operated activity in the temporary list only when its row exists,
        // Utils.IsActCanOpen allows it and JugleHasYunYingAct finds its window live;
        // AddYunYingActivity then copies that list into the run list.
        if (data == null)
        {
            return;
        }
        //特殊活动的控制
        if (!Utils.IsActCanOpen(nActId))
        {
            return;
        }
        //检测运营活动是否在开启时间内，如果否则跳过
        if (!JugleHasYunYingAct(nActId))
        {
            return;
        }
        if (!YunYingIsContains(nActId))
        {
            m_YunYingActivityList.Add(data);
        }

    }
    /// <summary>
    /// 添加坐骑暴击
    /// </summary>
    public void AddZuoJiBaoJiActivity()
    {
        // Activity 1001 shows during the pet critical-exp window when function 160 is open.
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 160))
        {
            return;
        }

        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (curDate >= severConfig.PetExpCriticalStartTime && curDate < severConfig.PetExpCriticalEndTime)
        {
            FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(1001);
            if (data != null)
            {
                if (!IsContains(1001))
                {
                    m_RunTimeDataList.Add(data);
                }
            }
        }
    }
    /// <summary>
    /// Activity 1100 needs function 514 and a non-negative relic end time in milliseconds. Until
    /// that end time (inclusive) it shows, unless every relic item is sold out or expired, in which
    /// case its button is recycled. After the end time nothing is done here.
    /// </summary>
    public void AddTaiGuYiBaoActivity()
    {
        // 判断是否开启太古商城功能
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 514))
        {
            return;
        }

        if (GameManager.gameManager.PlayerDataPool.TaiGuRelicEndTime < 0)
        {
            return;
        }
        DateTime tmpEndTime = new DateTime(GameManager.gameManager.PlayerDataPool.TaiGuRelicEndTime * 10000);
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (tmpEndTime >= curDate)
        {
            FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(1100);
            if (data != null)
            {
                if (CheckTaiGuYiBaoItemIsSellOut())
                {
                    ActivityMenuItem itemMenuData = GetMenuItem(1100);
                    if (itemMenuData.ActivityData != null)
                    {
                        RecycleItem(itemMenuData);
                    }
                }
                else
                {
                    if (!IsContains(1100))
                    {
                        m_RunTimeDataList.Add(data);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Activity 2100 needs function 1001; it shows up to IapGiftEndTime inclusive and is recycled
    /// after that.
    /// </summary>
    public void AddIapGiftActivity()
    {
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 1001))
        {
            return;
        }

        if (GameManager.gameManager.ServerCfg.IapGiftEndTime.Ticks < 0)
        {
            return;
        }
        DateTime tmpEndTime = GameManager.gameManager.ServerCfg.IapGiftEndTime;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (tmpEndTime >= curDate)
        {
            FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(2100);
            if (data != null)
            {
                {
                    if (!IsContains(2100))
                    {
                        m_RunTimeDataList.Add(data);
                    }
                }
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(2100);
            if (itemMenuData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    /// <summary>
    /// Same as AddIapGiftActivity but for 3308, with the function bit taken from its own
    /// FunctionBaseID and the end time from NewIapGiftEndTime.
    /// </summary>
    private void AddNewIapGiftActivity()
    {
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(3308);
        if (data == null) return;

        // 判断是否开启新月卡功能
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID))
        {
            return;
        }

        if (GameManager.gameManager.ServerCfg.NewIapGiftEndTime.Ticks < 0)
        {
            return;
        }

        DateTime tmpEndTime = GameManager.gameManager.ServerCfg.NewIapGiftEndTime;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (tmpEndTime >= curDate)
        {
            if (!IsContains(data.ID))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(data.ID);
            if (itemMenuData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    /// <summary>
    /// Activity 1510 needs function 537, the chicken window and a config ChickenLittleId of 1510;
    /// when the window or ID check fails its button is recycled.
    /// </summary>
    public void AddChickenLittleActivity()
    {
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 537))
        {
            return;
        }

        int nActivityBaseId = 1510;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null)
        {
            return;
        }
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (curDate >= severConfig.ChickenLittleStartTime && curDate < severConfig.ChickenLittleEndTime &&
            severConfig.ChickenLittleId == nActivityBaseId)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
    }

    /// <summary>
    /// Activity 2000 follows the ZhuTianBaoLun window alone, with no function check.
    /// </summary>
    public void AddZhuTianBaoLunActivity()
    {
        int nActivityBaseId = 2000;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null)
        {
            return;
        }
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        if (curDate >= severConfig.ZhuTianBaoLunStartTime && curDate < severConfig.ZhuTianBaoLunEndTime)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
    }

    /// <summary>
    /// Activity 1007 follows the flash-sale window; it is also one of the IDs AddYunYingActivity
    /// clears and re-adds.
    /// </summary>
    private void AddXianShiQiangGouActivity()
    {
        int nActivityBaseId = 1007;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null)
        {
            return;
        }
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        if (curDate >= severConfig.XianShiQiangGouOpenTime && curDate < severConfig.XianShiQiangGouEndTime)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
    }
    //七元宝阁
    private void AddQiYuanBaoGeActivity()
    {
        // Activity 2300 shows in its window when function row 592 is missing or the FunctionOpen
        // bit given by its UnlockParam is set.
        int nActivityBaseId = 2300;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null)
        {
            return;
        }
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        FB_FunctionBase vJingYanGancont = FB_FunctionBaseProvider.Instance.GetDataById(592);
        byte[] functionOpen = GameManager.gameManager.PlayerDataPool.FunctionOpen;
        // Here UnlockParam is a bit index into FunctionOpen, while AddJuBaoPenActivity compares it
        // with the player level.
        bool jingyanbool = vJingYanGancont == null || BitOperator.GetBitFlag(functionOpen, vJingYanGancont.UnlockParam);
        if (curDate >= severConfig.QiYuanBaoGeStartTime && curDate < severConfig.QiYuanBaoGeEndTime && jingyanbool)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
    }

    //聚宝盆
    public void AddJuBaoPenActivity()
    {
        // Activity 2400 needs config JuBaoPenId to be 2400, the JuBaoPen window, and function row
        // 590 either missing or with an UnlockParam no higher than the player level. A different
        // ID returns without recycling.
        int nActivityBaseId = 2400;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null)
        {
            return;
        }
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;

        if (severConfig.JuBaoPenId != nActivityBaseId) return;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        //第590功能开启
        FB_FunctionBase vJingYanGancont = FB_FunctionBaseProvider.Instance.GetDataById(590);
        // !(UnlockParam > Level) means Level >= UnlockParam, e.g. UnlockParam 60 passes at level
        // 60 and fails at level 59.
        bool jingyanbool = vJingYanGancont == null || !(vJingYanGancont.UnlockParam > GameManager.gameManager.PlayerDataPool.AttrData.Level);
        if (curDate >= severConfig.JuBaoPenStartTime && curDate < severConfig.JuBaoPenEndTime && jingyanbool)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
    }

    //招财猫
    public void AddZhaoCaiMaoActivity()
    {
        // Same rules as AddJuBaoPenActivity for 2401, sharing the JuBaoPen window and level check;
        // JuBaoPenId holds one value, so at most one of 2400 and 2401 passes the ID check.
        int nActivityBaseId = 2401;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null)
        {
            return;
        }
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;

        if (severConfig.JuBaoPenId != nActivityBaseId) return;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        //第590功能开启
        FB_FunctionBase vJingYanGancont = FB_FunctionBaseProvider.Instance.GetDataById(590);
        bool jingyanbool = vJingYanGancont == null || !(vJingYanGancont.UnlockParam > GameManager.gameManager.PlayerDataPool.AttrData.Level);
        if (curDate >= severConfig.JuBaoPenStartTime && curDate < severConfig.JuBaoPenEndTime && jingyanbool)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
    }

    //星愿湖
    public void AddStarWishActivity()
    {
        // Activity 1700 needs IsActCanOpen, the StarWish window and StarWishId 1700.
        int nActivityBaseId = 1700;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null)
        {
            return;
        }
        if (!Utils.IsActCanOpen(nActivityBaseId)) return;
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        // The end is moved one day later so the configured end day stays included, e.g. an end at
        // midnight keeps the button until the next midnight.
        DateTime endTime = severConfig.StarWishEndTime.AddDays(1);
        if (curDate >= severConfig.StarWishStartTime && curDate < endTime && severConfig.StarWishId == nActivityBaseId)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
    }

    /// <summary>
    /// Activity 1800 waits until the player's level reaches ShowLevel, then follows its window and
    /// GreetingCardId.
    /// </summary>
    public void AddGreetingCardActivity()
    {
        int activityId = 1800;
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(activityId);
        if (data == null)
        {
            return;
        }
        if (GameManager.gameManager.PlayerDataPool.m_AttrData.m_nLevel < data.ShowLevel)
        {
            return;
        }

        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (curDate >= severConfig.GreetingCardStartTime && curDate < severConfig.GreetingCardEndTime && severConfig.GreetingCardId == activityId)
        {
            if (!IsContains(activityId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(activityId);
            RecycleItem(itemMenuData);
        }
    }

    //幸运大转轮
    public void AddCardTreasureHuntActivity()
    {
        // Activity 1300 needs function 523 and the hunt window; outside the window its button is
        // recycled.
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 523))
        {
            return;
        }

        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        if (curTime >= severConfig.CardTreasureHuntStartTime && curTime < severConfig.CardTreasureHuntEndTime)
        {
            var data = FB_ActivityBaseProvider.Instance.GetDataById(1300);
            if (data != null)
            {
                if (!IsContains(1300))
                {
                    m_RunTimeDataList.Add(data);
                }
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(1300);
            RecycleItem(itemMenuData);
        }
    }
    //金卡收集
    public void AddCardRankActivity()
    {
        // Activity 1301 needs function 524 and is skipped entirely once the cross-server clear
        // flag is set; its window ends at CardRankActivityContinueTime.
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 524))
        {
            return;
        }

        // 判断是否已经清零
        if (GameManager.gameManager.MissionManager.Missions.GetMissionFlagById(
            EMissionFlagId.EMFI_CrossServerLastTimeClear))
        {
            return;
        }

        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        if (curTime >= severConfig.CardRankActivityStartTime && curTime < severConfig.CardRankActivityContinueTime)
        {
            var data = FB_ActivityBaseProvider.Instance.GetDataById(1301);
            if (data != null)
            {
                if (!IsContains(1301))
                {
                    m_RunTimeDataList.Add(data);
                }
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(1301);
            RecycleItem(itemMenuData);
        }
    }

    //徐仙姻缘
    public void AddMarryPerfectLoverActivity()
    {
        // Activity 1400 needs function 185 and its window.
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 185))
        {
            return;
        }

        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        if (curTime >= severConfig.MarryPerfectLoverStart && curTime < severConfig.MarryPerfectLoverEnd)
        {
            var data = FB_ActivityBaseProvider.Instance.GetDataById(1400);
            if (data != null)
            {
                if (!IsContains(1400))
                {
                    m_RunTimeDataList.Add(data);
                }
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(1400);
            RecycleItem(itemMenuData);
        }
    }
    // 每日特惠
    public void AddMeiRiTeHuiActivity()
    {
        //开服第8天开启
        DateTime serverOpenDate = new DateTime(GameManager.gameManager.ServerCfg.ServerOpenDate.Year, GameManager.gameManager.ServerCfg.ServerOpenDate.Month, GameManager.gameManager.ServerCfg.ServerOpenDate.Day);
        FB_ClientConfig ckc_meirits = FB_ClientConfigProvider.Instance.GetDataById(8002);
        // The open date is truncated to its midnight before the days are added, so the hour of
        // opening does not matter.
        int tianshu = 7;
        serverOpenDate = serverOpenDate.AddDays(tianshu);//7
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        // ts.Days counts whole days since that base, e.g. 3 days 10 hours gives 3, so the window
        // below runs from base + 3 days + 1 minute up to base + 4 days and the button is hidden
        // only during the first minute after each midnight.
        TimeSpan ts = (curDate - serverOpenDate);
        if (curDate >= serverOpenDate)
        {
            // From then on the window of each day starts one minute after that day's midnight and
            // ends at the next midnight.
            DateTime meiTEStart = serverOpenDate.AddDays(ts.Days).AddMinutes(1);
            DateTime meiteEnd = serverOpenDate.AddDays(ts.Days + 1);
            if (curDate >= meiTEStart && curDate < meiteEnd)
            {
                var data = FB_ActivityBaseProvider.Instance.GetDataById(2200);
                if (!Utils.IsActCanOpen(data.ID)) return;
                if (data != null)
                {
                    if (!IsContains(2200))
                    {
                        m_RunTimeDataList.Add(data);
                    }
                }
            }
            else
            {
                ActivityMenuItem itemMenuData = GetMenuItem(2200);
                RecycleItem(itemMenuData);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(2200);
            RecycleItem(itemMenuData);
        }
    }

    //全民夺宝
    public void AddAllPeopleTreasureActivity()
    {
        // Activity 2301 needs IsActCanOpen and the treasure hunt window.
        int nActivityBaseId = 2301;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null)
        {
            return;
        }
        if (!Utils.IsActCanOpen(nActivityBaseId)) return;
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (curDate >= severConfig.TreasureHuntStartTime && curDate < severConfig.TreasureHuntEndTime)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
    }

    // 太古遗宝的商品是否已全部售罄或过期
    private bool CheckTaiGuYiBaoItemIsSellOut()
    {
        // Sold out means no relic item has purchases left (LimitBuyNum - BuyCount > 0) and is also
        // still valid now or later; with no relic data the result is true. Rows missing from the
        // shop table are ignored.
        bool bSellOut = true;
        for (int i = 0; i < GameManager.gameManager.PlayerDataPool.TaiGuRelicData.Count; ++i)
        {
            var relicData = GameManager.gameManager.PlayerDataPool.TaiGuRelicData[i];
            FB_TaiGuRelicShopItem shopItem = FB_TaiGuRelicShopItemProvider.Instance.GetDataById(relicData.TabId);
            if (shopItem == null)
            {
                continue;
            }
            if (shopItem.LimitBuyNum - relicData.BuyCount > 0)
            {
                DateTime validTime = new DateTime(relicData.ItemValidTime * 10000);
                DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
                if (validTime >= curDate)
                {
                    bSellOut = false;
                    break;
                }
            }
        }
        return bSellOut;
    }

    // 云购
    public void AddYunGouActivity()
    {
        // Activity 1002 needs function 159. Outside its window the entry is removed from the run
        // list directly instead of through RecycleItem, so this method does not park its button.
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 159))
        {
            return;
        }

        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        FB_ActivityBase data = null;
        if (curDate >= severConfig.YunGouStartTime && curDate < severConfig.YunGouEndTime)
        {
            data = FB_ActivityBaseProvider.Instance.GetDataById(1002);
            if (data != null)
            {
                if (!IsContains(1002))
                {
                    m_RunTimeDataList.Add(data);
                }
            }
        }
        else
        {
            data = FB_ActivityBaseProvider.Instance.GetDataById(1002);
            if (data != null)
            {
                m_RunTimeDataList.Remove(data);
            }
        }
    }

    // 限时特卖
    public void AddLimitSpecialDiscountBtn()
    {
        // Activity 1060 shows when function 507 is open and at least one time-limited bag passes
        // CheckOpenState; otherwise a bound button is recycled.
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(1060);
        if (data == null) return;

        bool bOpen = false;
        List<FB_TimeLimitBag> bagList = FB_TimeLimitBagProvider.Instance.ListData;
        bool bFuncOpen = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 507);
        if (bFuncOpen)
        {
            for (int i = 0; i < bagList.Count; ++i)
            {
                if (LimitSpecialDiscount.CheckOpenState(bagList[i]))
                {
                    bOpen = true;
                    break;
                }
            }
        }

        if (bOpen)
        {
            if (!IsContains(1060))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(1060);
            if (itemMenuData.ActivityData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    // 购买返还
    public void AddPurchaseRestitutBtn()
    {
        // Activity 1061 shows when function 509 is open inside the LingYuanGou window; a record
        // with state 0 forces it on regardless of both the bit and the window.
        bool bCheck = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 509);
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(1061);
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime tmpBeginTime = severConfig.LingYuanGouStart;
        DateTime tmpEndTime = severConfig.LingYuanGouEnd;

        bCheck = bCheck && (curDate >= tmpBeginTime) && (curDate < tmpEndTime);

        // 还有未领取的返还时也显示
        List<SMDLingYuanGou> lingYuanGouList = GameManager.gameManager.PlayerDataPool.LingYuanGouData;
        for (int i = 0; i < lingYuanGouList.Count; ++i)
        {
            if (lingYuanGouList[i].state == 0)
            {
                bCheck = true;
                break;
            }
        }

        if (bCheck)
        {
            if (!IsContains(1061))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(1061);
            if (itemMenuData.ActivityData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    // 乾坤夺宝
    private void AddQianKunDuoBaoBtn()
    {
        // Activity 1200 shows while the duo-bao activity has not ended and the player holds fewer
        // rewards than row 1 lists; every other case, missing data included, falls through to
        // recycling.
        GC_QianKunDuoBao duoBaoData = GameManager.gameManager.PlayerDataPool.QianKunDuoBaoData;
        ActivityMenuItem itemMenuData;
        if (duoBaoData != null)
        {
            long continueTime = duoBaoData.ActContinueTime;
            // ActContinueTime is divided by 10000 to put it on CurServerTime's scale.
            if (continueTime / 10000 > ServerTimeHelper.CurServerTime)
            {
                int rewCount = FB_QianKunDuoBaoBaseProvider.Instance.GetDataById(1).RewItemListListLength;
                if (duoBaoData.DuoBaoData.RewList.Count < rewCount)
                {
                    if (!IsContains(1200))
                    {
                        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(1200);
                        m_RunTimeDataList.Add(data);
                    }
                    // Returning here stops the recycle below from running for an activity that is
                    // shown.
                    return;
                }
            }
        }

        itemMenuData = GetMenuItem(1200);
        if (itemMenuData.ActivityData != null)
        {
            RecycleItem(itemMenuData);
        }
    }

    // 等级奖励
    public void AddLevelRewardBtn()
    {
        // Activity 1062 needs function 512. Inside the reward window, whose end is inclusive here
        // (<=), it shows until the reward is received, and only while the stored compensate ID
        // names an existing row.
        int nActivityBaseId = 1062;
        bool bCheck = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 512);
        if (!bCheck)
        {
            return;
        }

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null)
        {
            return;
        }

        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime tmpBeginTime = severConfig.LevelRewardStart;
        DateTime tmpEndTime = severConfig.LevelRewardEnd;

        bCheck = curDate >= tmpBeginTime && curDate <= tmpEndTime;
        bool bShow = false;
        if (bCheck)
        {
            bool bReceived = GameManager.gameManager.MissionManager.Missions.GetMissionFlagById(EMissionFlagId.EMFI_LevelRewardReceived);
            int nCompensateId = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMDI_LevelCompensateId);
            FB_LevelCompensate compensate = FB_LevelCompensateProvider.Instance.GetDataById(nCompensateId);
            bShow = !bReceived && compensate != null;
        }

        if (bShow)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            if (itemMenuData.ActivityData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    // 幸运转盘
    private void AddLuckyRollBtn()
    {
        // Activity 2002 needs function 587 and the lucky roll window.
        bool bCheck = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, 587);
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(2002);
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime tmpBeginTime = severConfig.LuckyRollStartTime;
        DateTime tmpEndTime = severConfig.LuckyRollEndTime;

        bCheck = bCheck && (curDate >= tmpBeginTime) && (curDate < tmpEndTime);

        if (bCheck)
        {
            if (!IsContains(2002))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(2002);
            if (itemMenuData.ActivityData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    // 活动祈福
    private void AddActivityPrayBtn()
    {
        // 直接引用
        var data = FB_ActivityBaseProvider.Instance.GetDataById(3103);

        if (data == null)
        {
            return;
        }

        // A FunctionBaseID of 0 or less means no function requirement, so only the window decides.
        bool bCheck = true;
        // 如果有功能性限制，则判断
        if (data.FunctionBaseID > 0)
        {
            // 判断是否开启对应功能
            bCheck = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID);
        }
        // 在这儿判断活动时间是否开启
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        // 活动开始时间
        DateTime tmpBeginTime = severConfig.ActivityPrayStartTime;
        // 活动结束时间
        DateTime tmpEndTime = severConfig.ActivityPrayEndTime;

        bCheck = bCheck && (curDate >= tmpBeginTime) && (curDate < tmpEndTime);

        if (bCheck)
        {
            if (!IsContains(3103))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            // 判断是否已经菜单中添加，有则入库
            ActivityMenuItem itemMenuData = GetMenuItem(3103);
            if (itemMenuData.ActivityData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    // 新充值
    private void AddActivityNewRechargeBtnList()
    {
        // Checks the three new-recharge IDs 3304, 3305 and 3306.
        for (var i = 0; i < 3; ++i)
        {
            AddNewRechargeBtnByBaseID(3304 + i);
        }
    }

    /// <summary>
    /// Shows baseId when its function bit (if any) is open and IsOpenActivityByBaseId finds a live
    /// window; otherwise a bound button is recycled.
    /// </summary>
    private void AddNewRechargeBtnByBaseID(int baseId)
    {
        var data = FB_ActivityBaseProvider.Instance.GetDataById(baseId);
        if (data == null)
        {
            return;
        }

        bool bCheck = true;
        // 如果有功能性限制，则判断
        if (data.FunctionBaseID > 0)
        {
            // 判断是否开启对应功能
            bCheck = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID);
        }

        // 在这儿判断活动时间是否开启
        bool bCheckBeiginAndEnd = IsOpenActivityByBaseId(baseId);
        if (bCheck && bCheckBeiginAndEnd)
        {
            if (!IsContains(baseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            //判断是否已经菜单中添加，有则入库
            ActivityMenuItem itemMenuData = GetMenuItem(baseId);
            if (itemMenuData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }
    // 合服活动排行
    private void AddActivityMergeRankBtnList()
    {
        // Checks the merge-rank IDs 3201 through 3210.
        for (var i = 0; i < 10; ++i)
        {
            AddMergeRankBtnByBaseID(3201 + i);
        }
    }
    /// <summary>
    /// Same pattern as AddNewRechargeBtnByBaseID, with the window taken from MergeConsumeRankData.
    /// </summary>
    private void AddMergeRankBtnByBaseID(int baseId)
    {
        var data = FB_ActivityBaseProvider.Instance.GetDataById(baseId);
        if (data == null)
        {
            return;
        }

        bool bCheck = true;
        // 如果有功能性限制，则判断
        if (data.FunctionBaseID > 0)
        {
            // 判断是否开启对应功能
            bCheck = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID);
        }

        // 在这儿判断活动时间是否开启
        bool bCheckBeiginAndEnd = GameManager.gameManager.PlayerDataPool.MergeConsumeRankData.IsOpenActivityByBaseId(baseId);
        if (bCheck && bCheckBeiginAndEnd)
        {
            if (!IsContains(baseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            //判断是否已经菜单中添加，有则入库
            ActivityMenuItem itemMenuData = GetMenuItem(baseId);
            if (itemMenuData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    /// <summary>
    /// Scans NewRechargeActivities for entries with this BaseId, whose StartTime and EndTime are
    /// raw ticks. It returns true at the first matching entry whose [start, end) holds now, so
    /// several entries for one ID act as separate windows; a null list gives false.
    /// </summary>
    public bool IsOpenActivityByBaseId(int baseId)
    {
        var serverConfig = GameManager.gameManager.ServerCfg;
        if (serverConfig.NewRechargeActivities == null)
        {
            return false;
        }
        for (int i = 0; i < serverConfig.NewRechargeActivities.Count; ++i)
        {
            if (serverConfig.NewRechargeActivities[i].BaseId == baseId)
            {
                DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);
                DateTime beginTime = new DateTime(serverConfig.NewRechargeActivities[i].StartTime);
                DateTime endTime = new DateTime(serverConfig.NewRechargeActivities[i].EndTime);
                if (curTime >= beginTime && curTime < endTime)
                {
                    return true;
                }
            }
        }
        return false;
    }

    #region 配置ActivityBaseId开启关闭

    /// <summary>
    /// 添加时间配置的开启关闭活动菜单
    /// 调用方式：AddOrDelAcBaseMenu(ActivityBaseID, tStart, tEnd);
    /// 参数：BaseID，开启时间，关闭时间，功能ID可用来控制显示
    /// </summary>
    public void AddOrDelAcBaseMenu(int acId, DateTime tStart, DateTime tEnd, EFunctionOpenID funcOpenId = (EFunctionOpenID)(-100), EMissionFlagId mfId = (EMissionFlagId) (-1))
    {
        // 功能性或者MF判断
        if ((int) funcOpenId != -100 && !BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, (int) funcOpenId)) {
            return;
        }
        // -1 means no mission flag is required; a set flag hides the menu and, like a missing
        // function bit (the -100 default meaning none), returns without recycling an existing
        // button.
        if ((int) mfId != -1 && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((mfId))) {
            return;
        }

        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        // Inside [tStart, tEnd) the activity is added; outside, its bound button is recycled.
        if (curTime >= tStart && curTime < tEnd) {
            var data = FB_ActivityBaseProvider.Instance.GetDataById(acId);
            if (data != null) {
                if (!IsContains(acId)) {
                    m_RunTimeDataList.Add(data);
                    // The handler runs only when the treasure-hunt activity is newly added, not on
                    // every check while it stays listed.
                    if (acId == GameManager.gameManager.ServerCfg.ActivityTreasureHuntId)
                    {
                        CG_OpenSearchAncientSealUI_RetHandler.Execute();
                    }
                }
            }
        } else {
            ActivityMenuItem itemMenuData = GetMenuItem(acId);
            RecycleItem(itemMenuData);
        }
    }
    
    #endregion

    #region 黑卡抵金
    private void AddBlackCardGeActivity()
    {
        // Activity 3000 shows when function row 591 is missing or its UnlockParam is no higher
        // than the player level, and either the ticket window or the bonus window is live.
        int nActivityBaseId = 3000;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null)
        {
            return;
        }
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        FB_FunctionBase vJingYanHei = FB_FunctionBaseProvider.Instance.GetDataById(591);
        bool jingyanbool = vJingYanHei == null || !(vJingYanHei.UnlockParam > GameManager.gameManager.PlayerDataPool.AttrData.Level);
        bool bTicketState = (curDate >= severConfig.BlackCardTicketStartTime && curDate < severConfig.BlackCardTicketEndTime);
        bool bBonusState = (curDate >= severConfig.BlackCardBonusStartTime && curDate < severConfig.BlackCardBonusEndTime);

        if ((jingyanbool) && ((bTicketState) || (bBonusState)))
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
    }
    #endregion

    // 箭爆
    public void AddJianBaoGeActivity()
    {
        // The base ID comes from config. The button needs its function bit, a JianBaoGe row found
        // through mission data, the window and a server level at or above the row's LevelLimit.
        // Failing the window or the level recycles it, while a missing row or bit returns and
        // leaves any button as it is.
        ServerConfig sConfig = GameManager.gameManager.ServerCfg;
        int nActivityBaseId = sConfig.JianActivityBaseId;
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null) return;
        if (data.FunctionBaseID > 0)
        {
            if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID)) return;
        }

        int activityId = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMDI_SYH_Jianbaoge_Id);
        FB_SYHJianBaoGe fbData = FB_SYHJianBaoGeProvider.Instance.GetDataById(activityId);
        if (fbData == null)
        {
            return;
        }

        bool bShow = false;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (curDate >= sConfig.JianBaoGeStartTime && curDate < sConfig.JianBaoGeEndTime)
        {
            // 按服务器等级开启
            int nServerLevel = GameManager.gameManager.PlayerDataPool.ServerLevel;
            if (nServerLevel >= fbData.LevelLimit)
            {
                bShow = true;

                if (!IsContains(nActivityBaseId))
                {
                    m_RunTimeDataList.Add(data);
                }
            }
        }
        if (!bShow)
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }

    }

    // 牛蛋机
    public void AddNiuDanJiActivity()
    {
        // Like AddJianBaoGeActivity, but without the server level rule.
        ServerConfig sConfig = GameManager.gameManager.ServerCfg;
        int nActivityBaseId = sConfig.NiuDanJiActivityBaseId;
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null) return;
        if (data.FunctionBaseID > 0)
        {
            if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID)) return;
        }

        int activityId = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMDI_SYH_Niudanji_Id);
        FB_SYHNiuDanJi fbData = FB_SYHNiuDanJiProvider.Instance.GetDataById(activityId);
        if (fbData == null)
        {
            return;
        }

        bool bShow = false;
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        if (curDate >= sConfig.NiuDanJiStartTime && curDate < sConfig.NiuDanJiEndTime)
        {
            bShow = true;
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        if (!bShow)
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }

    }

    /// <summary>
    /// 添加感恩回馈
    /// </summary>
    public void AddGanEnHuiKuiActivity()
    {
        // 2806 follows ActivityUtils.IsXianshiActOopen with 26 as the second argument; the next
        // two methods use 23 and 25 the same way.
        int nActivityBaseId = 2806;

        bool bState = ActivityUtils.IsXianshiActOopen(nActivityBaseId, 26);

        if (!bState)
        {
            var itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
        else
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId));
            }
        }
    }

    /// <summary>
    /// 添加限时特卖
    /// </summary>
    public void AddXianShiTeMaiActivity()
    {
        int nActivityBaseId = 2803;

        bool bState = ActivityUtils.IsXianshiActOopen(nActivityBaseId, 23);

        if (!bState)
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
        else
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId));
            }
        }
    }

    /// <summary>
    /// 添加精品特卖
    /// </summary>
    public void AddJingPinTeHuiActivity()
    {
        int nActivityBaseId = 2805;
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null) return;
        bool bState = ActivityUtils.IsXianshiActOopen(nActivityBaseId, 25);

        if (!bState)
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            RecycleItem(itemMenuData);
        }
        else
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId));
            }
        }
    }

    /// <summary>
    /// 添加限时秒杀
    /// </summary>
    private void AddXianShiMiaoShaActivity()
    {
        // 2801 shows while IsXianshiActOopen(2801, 21) is true and the player has not bought it;
        // buying hides it.
        int nActivityBaseId = 2801;

        bool bState = ActivityUtils.IsXianshiActOopen(nActivityBaseId, 21);
        bool bXianShiIsBought = GameManager.gameManager.PlayerDataPool.XianShiMiaoShaData.IsBought();
        bool bXianShi = bState && !bXianShiIsBought;
        if (bXianShi)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId));

            }
        }
        else
        {
            ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
            if (itemMenuData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    //活动限时砸蛋
    private void AddActivityZaDanBtn()
    {
        // 直接引用
        var data = FB_ActivityBaseProvider.Instance.GetDataById(3101);

        // 3101 uses the egg window; the function bit is checked only when FunctionBaseID is
        // positive.
        bool bCheck = true;
        // 如果有功能性限制，则判断
        if (data.FunctionBaseID > 0)
        {
            // 判断是否开启对应功能
            bCheck = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID);
        }
        // 在这儿判断活动时间是否开启
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;

        DateTime tmpBeginTime = severConfig.ActivityEggStartTime;
        DateTime tmpEndTime = severConfig.ActivityEggEndTime;

        bCheck = bCheck && (curDate >= tmpBeginTime) && (curDate < tmpEndTime);
        if (bCheck)
        {
            if (!IsContains(3101))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            // 判断是否已经菜单中添加，有则入库
            ActivityMenuItem itemMenuData = GetMenuItem(3101);
            if (itemMenuData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    //活动限时吃苹果
    private void AddActivityAppleBtn()
    {
        // 直接引用
        var data = FB_ActivityBaseProvider.Instance.GetDataById(3102);

        // 3102 follows the same pattern with the apple window.
        bool bCheck = true;
        // 如果有功能性限制，则判断
        if (data.FunctionBaseID > 0)
        {
            // 判断是否开启对应功能
            bCheck = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID);
        }

        // 在这儿判断活动时间是否开启
        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;

        DateTime tmpBeginTime = severConfig.ActivityAppleStartTime;
        DateTime tmpEndTime = severConfig.ActivityAppleEndTime;

        bCheck = bCheck && (curDate >= tmpBeginTime) && (curDate < tmpEndTime);
        if (bCheck)
        {
            if (!IsContains(3102))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            //判断是否已经菜单中添加，有则入库
            ActivityMenuItem itemMenuData = GetMenuItem(3102);
            if (itemMenuData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }
    //单笔直购
    private void AddActivityDaZhiGouBtnList()
    {
        // Checks the 50 direct-purchase IDs 2101 through 2150.
        for (var i = 0; i < 50; ++i)
        {
            AddActivityDaZhiGouBtnByBaseID(2101 + i);
        }
    }

    /// <summary>
    /// Shows baseId while its function bit (if any) is open, its window is live and its purchase
    /// limit is not used up; otherwise a bound button is recycled.
    /// </summary>
    private void AddActivityDaZhiGouBtnByBaseID(int baseId)
    {
        var data = FB_ActivityBaseProvider.Instance.GetDataById(baseId);
        if (data == null)
        {
            return;
        }

        bool bCheck = true;
        // 如果有功能性限制，则判断
        if (data.FunctionBaseID > 0)
        {
            // 判断是否开启对应功能
            bCheck = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID);
        }

        // 在这儿判断活动时间是否开启
        bool bCheckBeiginAndEnd = GameManager.gameManager.PlayerDataPool.ActivityDaZhiGouData.IsOpenActivityByBaseId(baseId);
        // 在这儿判断服务器限购是否超过
        bool bIsBought = GameManager.gameManager.PlayerDataPool.ActivityDaZhiGouData.IsBought(baseId);
        if (bCheck && bCheckBeiginAndEnd && !bIsBought)
        {
            if (!IsContains(baseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            //判断是否已经菜单中添加，有则入库
            ActivityMenuItem itemMenuData = GetMenuItem(baseId);
            if (itemMenuData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    //聚宝
    private void AddJuBaoActivity()
    {
        // 2901 needs IsActCanOpen and a JuBaoPen entry in config with raw-tick start and end; when
        // that entry is null nothing is added or recycled.
        int nActivityBaseId = 2901;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null) return;

        if (!Utils.IsActCanOpen(data.ID)) return;

        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;
        if (severConfig.JuBaoPen != null)
        {
            DateTime tmpBeginTime = new DateTime(severConfig.JuBaoPen.StartTime);
            DateTime tmpEndTime = new DateTime(severConfig.JuBaoPen.EndTime);
            bool bState = curDate >= tmpBeginTime && curDate < tmpEndTime;
            if (bState)
            {
                if (!IsContains(nActivityBaseId))
                {
                    m_RunTimeDataList.Add(data);
                }
            }
            else
            {
                //判断是否已经菜单中添加，有则入库
                ActivityMenuItem itemMenuData = GetMenuItem(nActivityBaseId);
                if (itemMenuData != null)
                {
                    RecycleItem(itemMenuData);
                }
            }
        }
    }

    //百万基金
    private void AddBaiWanJiJieActivity()
    {
        // 3001 shows inside its window, but not before 00:01 of the current day.
        int nActivityBaseId = 3001;
        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null) return;
        if (data.FunctionBaseID > 0)
        {
            // 判断是否开启对应功能 
            if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID)) return;
        }
        ServerConfig severConfig = GameManager.gameManager.ServerCfg;

        DateTime tmpBeginTime = severConfig.BaiWanJiJieStartTime;
        DateTime tmpEndTime = severConfig.BaiWanJiJieEndTime;

        DateTime curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        bool bState = curDate >= tmpBeginTime && curDate < tmpEndTime;

        // E.g. at 00:00:40 the fix time is 00:01:00, so the button is recycled and comes back on
        // the first check after one minute past midnight.
        var fixTime = new DateTime(curDate.Year, curDate.Month, curDate.Day).AddMinutes(1);
        if (bState && curDate >= fixTime)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            //判断是否已经菜单中添加，有则入库
            var itemMenuData = GetMenuItem(nActivityBaseId);
            if (itemMenuData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }

    //百万基金_2
    private void AddBaiWanJiJieActivity2() {
        // 3004 follows the same rules as AddBaiWanJiJieActivity, using the second window.
        var mActivityBaseId = 3004;
        var cActivity = FB_ActivityBaseProvider.Instance.GetDataById(mActivityBaseId);
        if (cActivity == null) return;
        if (cActivity.FunctionBaseID > 0) {
            // 判断是否开启对应功能 
            if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, cActivity.FunctionBaseID)) return;
        }
        var curDate = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        var mServerConfig = GameManager.gameManager.ServerCfg;
        var tmpBeginTime = mServerConfig.BaiWanJiJieStartTime2;
        var tmpEndTime = mServerConfig.BaiWanJiJieEndTime2;
        var bState = curDate >= tmpBeginTime && curDate < tmpEndTime;

        var fixTime = new DateTime(curDate.Year, curDate.Month, curDate.Day).AddMinutes(1);
        if (bState && curDate >= fixTime) {
            if (!IsContains(mActivityBaseId)) {
                m_RunTimeDataList.Add(cActivity);
            }
        }
        else {
            //判断是否已经菜单中添加，有则入库
            var itemMenuData = GetMenuItem(mActivityBaseId);
            if (itemMenuData != null) {
                RecycleItem(itemMenuData);
            }
        }
    }

    //星宇赛车
    private void AddXingYuRacingActivity()
    {
        // 3309 is added when CheckFuncOpenTime(false) returns false, and its button is recycled
        // when that call returns true.
        int nActivityBaseId = 3309;

        FB_ActivityBase data = FB_ActivityBaseProvider.Instance.GetDataById(nActivityBaseId);
        if (data == null) return;
        if (data.FunctionBaseID > 0)
        {
            // 判断是否开启对应功能 
            if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, data.FunctionBaseID)) return;
        }

        bool bState = GameManager.gameManager.XingYuRacingManager.CheckFuncOpenTime(false);
        if (!bState)
        {
            if (!IsContains(nActivityBaseId))
            {
                m_RunTimeDataList.Add(data);
            }
        }
        else
        {
            //判断是否已经菜单中添加，有则入库
            var itemMenuData = GetMenuItem(nActivityBaseId);
            if (itemMenuData != null)
            {
                RecycleItem(itemMenuData);
            }
        }
    }


    #region 变更的多个ActivityBaseId
    /// <summary>
    /// Rebuilds the three config-driven menus (treasure hunt, red bag and WGQiBao) from server
    /// config. Each one's function requirement is the activity's FunctionBaseID, or the -100 value
    /// meaning none when the row is missing or its FunctionBaseID is -1; none of them needs a
    /// mission flag (-1).
    /// </summary>
    private void InitConfigVar()
    {
        if (m_AcBaseMenuList == null)
            m_AcBaseMenuList = new List<AcBaseMenu>();
        else
            m_AcBaseMenuList.Clear();

        ServerConfig severConfig = GameManager.gameManager.ServerCfg;

        FB_ActivityBase data;
        EFunctionOpenID tmpFunctionOpenId = unchecked((EFunctionOpenID) (-100));

        // 活动-时空裂缝
        data = FB_ActivityBaseProvider.Instance.GetDataById(severConfig.ActivityTreasureHuntId);
        if (data != null && data.FunctionBaseID != -1) tmpFunctionOpenId = (EFunctionOpenID) data.FunctionBaseID;
        m_AcBaseMenuList.Add(InitAcBaseMenu(severConfig.ActivityTreasureHuntId, severConfig.ActivityTreasureHuntStart, severConfig.ActivityTreasureHuntEnd, tmpFunctionOpenId, unchecked((EMissionFlagId) (-1))));

        // 活动-新春红包
        tmpFunctionOpenId = unchecked((EFunctionOpenID) (-100));
        // tmpFunctionOpenId is reset before each entry so one activity's requirement does not
        // carry over to the next.
        data = FB_ActivityBaseProvider.Instance.GetDataById(severConfig.AcRedBagId);
        if (data != null && data.FunctionBaseID != -1) tmpFunctionOpenId = (EFunctionOpenID) data.FunctionBaseID;
        m_AcBaseMenuList.Add(InitAcBaseMenu(severConfig.AcRedBagId, severConfig.AcRedBagStart, severConfig.AcRedBagEnd, tmpFunctionOpenId, unchecked((EMissionFlagId) (-1))));

        // 活动-元宵贺岁
        tmpFunctionOpenId = unchecked((EFunctionOpenID) (-100));
        data = FB_ActivityBaseProvider.Instance.GetDataById(severConfig.AcWGQiBaoBaseId);
        if (data != null && data.FunctionBaseID != -1) tmpFunctionOpenId = (EFunctionOpenID) data.FunctionBaseID;
        m_AcBaseMenuList.Add(InitAcBaseMenu(severConfig.AcWGQiBaoBaseId, severConfig.AcWGQiBaoStartTime, severConfig.AcWGQiBaoEndTime, tmpFunctionOpenId, unchecked((EMissionFlagId) (-1))));
    }

    /// <summary>
    /// Set to null rather than cleared, so CheckConfigAcBaseMenu skips the config menus while the
    /// component is disabled.
    /// </summary>
    private void ResetConfigVar()
    {
        m_AcBaseMenuList = null;
    }

    /// <summary>
    /// 生成配置 AcBaseMenu
    /// </summary>
    /// <param name="acId">活动ID</param>
    /// <param name="tStart">开始时间</param>
    /// <param name="tEnd">结束时间</param>
    /// <param name="funcOpenId">所需功能</param>
    /// <param name="mfId">所需MissionFlag</param>
    /// <returns></returns>
    private AcBaseMenu InitAcBaseMenu(int acId, DateTime tStart, DateTime tEnd, EFunctionOpenID funcOpenId = (EFunctionOpenID)(-100), EMissionFlagId mfId = (EMissionFlagId) (-1))
    {
        // Copies the arguments as given; the -100 and -1 defaults keep their meaning of no
        // requirement in AddOrDelAcBaseMenu.
        return new AcBaseMenu()
        {
            AcID = acId,
            tStart = tStart,
            tEnd = tEnd,
            funcOpenId = funcOpenId,
            mfId = mfId
        };
    }

    /// <summary>
    /// Applies each stored entry through AddOrDelAcBaseMenu; nothing happens before the first
    /// OnEnable finishes or after OnDisable.
    /// </summary>
    private void CheckConfigAcBaseMenu()
    {
        if (m_AcBaseMenuList != null) {
            AcBaseMenu acConfig;
            for (int i = 0; i < m_AcBaseMenuList.Count; ++i) {
                acConfig = m_AcBaseMenuList[i];
                AddOrDelAcBaseMenu(acConfig.AcID, acConfig.tStart, acConfig.tEnd, acConfig.funcOpenId, acConfig.mfId);
            }
        }
    }

    /// <summary>
    /// Handles new server config: rebuilds the entries with the new IDs and windows, applies them
    /// and relays out, without re-sorting or running SetDropBtn.
    /// </summary>
    private void RefreshConfigVar()
    {
        InitConfigVar();
        CheckConfigAcBaseMenu();
        UpdateActivityList();
    }
    #endregion

    /// <summary>
    /// Creates the drop lists, hides the drop list and records every child ID of the group roots;
    /// roots missing from the table are skipped and negative child slots are ignored.
    /// m_DropOpendedID is static and is replaced with a new list on each Awake.
    /// </summary>
    private void InitDropData()
    {
        m_DropOpendedID = new List<int>();
        m_InitDropListID = new List<int>();
        m_DropDataList = new List<FB_ActivityBase>();
        m_DropObjList = new List<ActivityMenuItem>();
        m_DropListRoot.SetActive(false);
        
        for (int i = 0; i < m_DropMenuID.Count; i++)
        {
            int dropID = m_DropMenuID[i];
            FB_ActivityBase dropReference = FB_ActivityBaseProvider.Instance.GetDataById(dropID);
            if (dropReference == null)
                continue;

            for (int j = 0; j < dropReference.DropBtnIDListLength; j++)
            {
                if (dropReference.GetDropBtnIDList(j) < 0)
                    continue;

                m_InitDropListID.Add(dropReference.GetDropBtnIDList(j));
            }
        }
        
    }

    /// <summary>
    /// Moves grouped entries from the run list into the drop grid and puts each group's root entry
    /// on the bar in their place; when no grouped entry is live, the roots are recycled and the
    /// method returns. Example: with 2101 and 3304 both listed under root 8000 and both live, they
    /// leave the run list, fill grid cells 0 and 1, and 8000 is added to the run list.
    /// </summary>
    private void SetDropBtn()
    {
        m_DropObjList.Clear();
        m_DropDataList.Clear();
        m_DropOpendedID.Clear();

        int count = 0;

        Transform grid;
        ActivityMenuItem script;
        FB_ActivityBase vData;

        for (int i = 0; i < m_RunTimeDataList.Count; i++)
        {
            // Only IDs named by some root are grouped; m_DropOpendedID also makes
            // UpdateActivityList skip them on the bar.
            if (!m_InitDropListID.Contains(m_RunTimeDataList[i].ID))
                continue;
            count++;
            m_DropOpendedID.Add(m_RunTimeDataList[i].ID);
            m_DropDataList.Add(m_RunTimeDataList[i]);
        }

        for (int i = 0; i < m_DropOpendedID.Count; i++)
        {
            // Removes one matching entry per grouped ID, searching from the end of the list.
            for (int j = m_RunTimeDataList.Count - 1; j < m_RunTimeDataList.Count; j--)
            {
                if (m_RunTimeDataList[j] != null && m_RunTimeDataList[j].ID == m_DropOpendedID[i])
                {
                    m_RunTimeDataList.Remove(m_RunTimeDataList[j]);
                    break;
                }
            }
        }

        // With nothing grouped, every root's bar button is recycled and the grid keeps its old
        // cells.
        if (m_DropOpendedID.Count == 0)
        {
            for (int i = 0; i < m_DropMenuID.Count; i++)
            {
                var data = FB_ActivityBaseProvider.Instance.GetDataById(m_DropMenuID[i]);
                if(data == null)
                    continue;
                script = GetMenuItem(data.ID);
                if (script != null && script.ActivityData != null)
                {
                    RecycleItem(script);
                }
            }
                
            return;
        }
        // Sorted ascending for lookups only; m_DropDataList keeps run-list order for the cells.
        m_DropOpendedID.Sort((int x, int y) => { return x - y; });
        grid = m_DropGrid.transform;
        // Adds hidden clones until the grid has one cell per grouped entry; surplus cells from
        // earlier checks stay and are hidden below.
        if (grid.childCount < count)
        {
            int dif = count - grid.childCount;
            for (int i = 0; i < dif; i++)
            {
                var go = NGUITools.AddChild(m_DropGrid.gameObject, m_ItemRoot, false);
                go.SetActive(false);
            }
        }

        for (int i = 0; i < grid.childCount; i++)
        {
            GameObject go = grid.GetChild(i).gameObject;
            if (i < m_DropDataList.Count)
            {
                vData = m_DropDataList[i];
                script = this.CheckAndAddComp<ActivityMenuItem>(go, true, null);
                // Cell i gets entry i; which cells show is decided later by OnShowDropList for the
                // clicked root.
                script.InitItem(vData, i, false);
                go.name = vData.Name;

                m_DropObjList.Add(script);
            }
            else
            {
                go.SetActive(false);
            }
        }

        m_DropGrid.Reposition();

        // A root goes on the bar when at least one of its positive child IDs is grouped, and its
        // button is recycled when none is.
        for (int i = 0; i < m_DropMenuID.Count; i++)
        {
            var data = FB_ActivityBaseProvider.Instance.GetDataById(m_DropMenuID[i]);
            if (data == null)
                continue;
            
            int rootCount = 0;
            for (int j = 0; j < data.DropBtnIDListLength; j++)
            {
                if (data.GetDropBtnIDList(j) <= 0)
                    continue;
                if (m_DropOpendedID.Contains(data.GetDropBtnIDList(j)))
                    rootCount++;
            }

            if (rootCount > 0)
            {
                if (!IsContains(m_DropMenuID[i]))
                {
                    m_RunTimeDataList.Add(data);
                }
            }
            else
            {
                script = GetMenuItem(data.ID);
                if (script.ActivityData != null)
                {
                    RecycleItem(script);
                }
            }
        }
    }

    /// <summary>
    /// Opens the drop list under root vItem, or closes it when that root's list is already open; if
    /// another root's list is showing, the new root is cached and reopened by OnFinished after the
    /// close tween. Opening shows only the cells whose IDs appear in the root's DropBtnIDList,
    /// sizes the background to whole rows of three and places the panel below the root.
    /// </summary>
    private void OnShowDropList(ActivityMenuItem vItem, DropListAnchors anchors)
    {
        if (vItem == null) return;
        if (m_ShowDropRootItem != null)
        {
            // If either button has lost its data the click is dropped.
            if (vItem.ActivityData == null || m_ShowDropRootItem.ActivityData == null)
            {
                return;
            }
            if (vItem.ActivityData.ID == m_ShowDropRootItem.ActivityData.ID)
            {
                CloseDropList();
                return;
            }
        }
        if (m_DropListRoot.activeSelf)
        {
            m_CacheItem = vItem;
            m_CacheAnchors = anchors;
            CloseDropList();
        }
        else
        {
            m_CacheItem = null;
            m_DropListItemCount = 0;
            m_ShowDropRootItem = vItem;
            float offset = 0;
            switch (anchors)
            {
                case DropListAnchors.Left:
                    offset = 66f;
                    break;
                case DropListAnchors.Center:
                    offset = 0f;
                    break;
                case DropListAnchors.Right:
                    offset = COMMON_WIDTH;
                    break;
            }
            ActivityMenuItem script;
            var dropIds = hotfix.FB.FBTools.GetListInt(vItem.ActivityData.GetDropBtnIDList, vItem.ActivityData.DropBtnIDListLength);
            for (int i = 0; i < m_DropObjList.Count; i++)
            {
                script = m_DropObjList[i];
                if (script == null) continue;
                if (script.ActivityData != null)
                {
                    bool isShow = dropIds.Contains(script.ActivityData.ID);
                    if (isShow)
                    {
                        m_DropListItemCount++;
                    }
                    script.gameObject.SetActive(isShow);
                }
            }

            m_Line = 1;
            if (m_DropListItemCount > 0)
            {
                // Rounds up to rows of three: 4 cells give 4 / 3 = 1 with remainder 1, so 2 rows
                // and a count of 6; with no cells m_Line stays 1.
                m_Line = m_DropListItemCount / 3;
                if (m_DropListItemCount % 3 != 0)
                {
                    m_Line++;
                }
                m_DropListItemCount = m_Line * 3;
            }
            m_DropListRoot.SetActive(true);

            m_DropGrid.Reposition();
            Vector3 pos = vItem.transform.localPosition;
            pos.x = pos.x + offset;
            // COMMON_HEIGHT + 20 puts the panel 60 below the root. Only y is used for the panel,
            // while x with the anchor offset reaches PlayTween through m_ShowItemPos.
            pos.y = pos.y + COMMON_HEIGHT + 20;
            m_DropPanel.transform.localPosition = new Vector3(0, pos.y, 0);
            m_ShowItemPos = pos;
            int maxCount = 0;

            m_DropBgSprite.gameObject.SetActive(true);
            // 198 wide and 80 per row, e.g. 160 tall for 2 rows.
            m_DropBgSprite.SetRect(0, 0, 198f, 80f * m_Line);
            pos = m_DropBgSprite.transform.localPosition;
            pos.x = 0;
            // Centers the background on the rows: for 2 rows y = (2 - 1) * -80 / 2 - 14 = -54, and
            // for 1 row it is -14.
            pos.y = (m_Line - 1) * COMMON_HEIGHT / 2 - 14;
            m_DropBgSprite.transform.localPosition = pos;
            PlayTween(true);
        }
    }

    /// <summary>
    /// Plays the close tween when the list is showing or was last tweened forward, then clears the
    /// open root; the list itself is deactivated in OnFinished once the tween ends.
    /// </summary>
    private void CloseDropList()
    {
        if (m_DropListRoot.activeSelf || m_Forward)
        {
            PlayTween(false);
        }
        if (m_ShowDropRootItem == null || m_ShowDropRootItem.ActivityData == null)
            return;
        m_ShowDropRootItem = null;
    }
    /// <summary>
    /// Both tweens run between (x, 70, 0) and (x, 0, 0), where x is the root's x plus the anchor
    /// offset; forward plays from y 70 down to 0 and false plays it backward. The list is moved to
    /// (x, 70, 0) before each play.
    /// </summary>
    private void PlayTween(bool forward)
    {
        Vector3 pos = Vector3.zero;
        pos.x = m_ShowItemPos.x;
        // The tween components are fetched only once, and the OnFinished delegate is added at that
        // point, so it is registered a single time.
        if (m_TwAlpha == null || m_TwPos == null)
        {
            m_TwAlpha = m_DropListRoot.GetComponent<TweenAlpha>();
            m_TwPos = m_DropListRoot.GetComponent<TweenPosition>();
            m_TwPos.onFinished.Add(new EventDelegate(OnFinished));
        }
        m_TwPos.to = pos;
        pos.y = 70;
        m_TwPos.from = pos;
        m_DropListRoot.transform.localPosition = pos;

        m_DropBgSprite.gameObject.SetActive(true);
        m_TwAlpha.Play(forward);
        m_TwPos.Play(forward);
        // OnFinished reads this to tell an opening from a closing tween.
        m_Forward = forward;
    }

    /// <summary>
    /// After an opening tween the background stays shown; after a closing tween the list is
    /// deactivated. A cached root then has its list opened, which clears the cache.
    /// </summary>
    private void OnFinished()
    {
        if (m_Forward)
            m_DropBgSprite.gameObject.SetActive(true);
        else
            m_DropListRoot.SetActive(m_Forward);
        if (m_CacheItem != null)
            OnShowDropList(m_CacheItem, m_CacheAnchors);
    }
    /// <summary>
    /// Closes the open drop list on a press that hits nothing of the menu; a hit counts as inside
    /// when the collider has the FunctionMenu tag and its parent is named DropGrid, MenuRoot or
    /// DropList.
    /// </summary>
    public void CheckToClose()
    {
        bool isClose = true;
        // Editor and standalone builds use the left mouse button, checked only on the frame it
        // goes down.
        if (EnvUtils.IsUnity_Editor() || EnvUtils.IsUNITY_STANDALONE())
        {
            if (GameManager.gameManager.PhysicHelper.GetMouseButtonDown(0))
            {
                Vector3 mousePos = Input.mousePosition;
                Ray ray = UICamera.mainCamera.ScreenPointToRay(mousePos);
                RaycastHit[] results = Physics.RaycastAll(ray);
                foreach (var item in results)
                {
                    GameObject hitObject = item.collider.gameObject;
                    string parentName = hitObject.transform.parent.name;
                    if (hitObject.CompareTag("FunctionMenu") && (parentName.Equals("DropGrid") || parentName.Equals("MenuRoot") || parentName.Equals("DropList")))
                    {
                        isClose = false;
                        break;
                    }
                }
                if (isClose)
                {
                    CloseDropList();
                }
            }
        }
        else
        {
            // On touch devices any moving, stationary or ended touch keeps the list open, so only
            // touches in other phases, such as Began, are hit-tested.
            if (Input.touchCount > 0)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Stationary)
                    {
                        isClose = false;
                        break;
                    }
                    Ray ray = UICamera.mainCamera.ScreenPointToRay(touch.position);
                    RaycastHit[] results = Physics.RaycastAll(ray);
                    foreach (var item in results)
                    {
                        GameObject hitObject = item.collider.gameObject;
                        string parentName = hitObject.transform.parent.name;
                        if (hitObject.CompareTag("FunctionMenu") && (parentName.Equals("DropGrid") || parentName.Equals("MenuRoot") || parentName.Equals("DropList")))
                        {
                            isClose = false;
                            break;
                        }
                    }
                    if (!isClose)
                    {
                        break;
                    }
                }
                if (isClose)
                {
                    CloseDropList();
                }
            }
        }
    }

    /// <summary>
    /// 更新下拉菜单红点显示
    /// </summary>
    private void UpdateActivityMenuRedPoint()
    {
        // Asks each placed bar button to refresh through Tikc_Minute(true), skipping entries
        // hidden while collapsed; entries moved into the drop grid are no longer in the run list
        // and are not visited.
        for (int i = 0; i < m_RunTimeDataList.Count; i++)
        {
            FB_ActivityBase vData = m_RunTimeDataList[i];
            if (!vData.IsStillShow && !m_IsOpen)
            {
                continue;
            }
            ActivityMenuItem script;
            bool bFirst;
            script = GetMenuItem(vData.ID, out bFirst);
            script.Tikc_Minute(true);
        }
    }
}
