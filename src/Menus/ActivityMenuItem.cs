using Shark;
using UnityEngine;

/// <summary>
/// One button of the top-right activity bar, pooled by TopRightActivityMenuUILogic. Slots of the
/// view: 0 icon (UISprite), 1 name (UILabel), 2 countdown (UILabel), 3 red dot, 4 highlight,
/// 5 the fold tweens (TweenAlpha, TweenPosition). A click opens the activity's screen
/// (FB_ActivityBase.UIInfo); on a drop-down root (8000-8004) it opens or closes the drop panel.
/// </summary>
public class ActivityMenuItem : ComponentBase
{
    public const float SLOT_WIDTH = -80f, SLOT_HEIGHT = -80f;
    public const int SLOTS_PER_ROW = 6;

    private FB_ActivityBase m_Data;
    /// <summary>The bound activity; null when the bar parks the button in its pool (it then hides).</summary>
    public FB_ActivityBase ActivityData
    {
        get { return m_Data; }
        set
        {
            m_Data = value;
            if (value != null) return;
            gameObject.name = "Pooled";
            gameObject.SetActive(false);
        }
    }
    /// <summary>The menu is unfolded (set by the bar before InitItem).</summary>
    public bool m_IsOpen = true;

    private UISprite m_Icon;
    private UILabel m_Name, m_Time;
    private GameObject m_RedPoint, m_Highlight;
    private TweenAlpha m_TwAlpha;
    private TweenPosition m_TwPos;
    private int m_Index;
    private Vector3 m_SlotPos;
    private int m_LeftSeconds;
    private bool m_bRedPoint;

    /// <summary>Bound to a live activity: it has data, is not parked, and the bar's gate still shows it.</summary>
    public bool IsActiveTime
    {
        get { return ActivityData != null && transform.localPosition.y != 5000 && ComponentFactory.Inst.GetComponentInParent<TopRightActivityMenuUILogic>(gameObject).IsGateOpen(ActivityData.ID); }
    }

    public override void Awake()
    {
        var objs = GetAttrList().m_lstGameObj;
        m_Icon = objs[0].GetComponent<UISprite>();
        m_Name = objs[1].GetComponent<UILabel>();
        m_Time = objs[2].GetComponent<UILabel>();
        m_RedPoint = objs[3];
        m_Highlight = objs[4];
        m_TwAlpha = objs[5].GetComponent<TweenAlpha>();
        m_TwPos = objs[5].GetComponent<TweenPosition>();
        UIEventListener.Get(gameObject).onClick = OnItemClick;
    }

    /// <summary>Shows the activity at slot index (right to left, rows downward; a drop-grid child is placed by its grid).</summary>
    public void InitItem(FB_ActivityBase data, int index, bool highlight)
    {
        // A relayout keeps the highlight of the activity a broadcast announced.
        highlight = highlight || (data == m_Data && m_Highlight.activeSelf);
        ActivityData = data;
        m_Index = index;
        gameObject.name = "Activity" + data.ID;
        if (transform.parent == null || transform.parent.name != "DropGrid")
            transform.localPosition = new Vector3((index % SLOTS_PER_ROW) * SLOT_WIDTH, (index / SLOTS_PER_ROW) * SLOT_HEIGHT, 0);
        m_SlotPos = transform.localPosition;
        m_Icon.spriteName = data.Icon;
        m_Name.text = data.Name;
        m_Highlight.SetActive(highlight);
        if (!gameObject.activeSelf) gameObject.SetActive(true);
        Tikc_Minute(false);
        ShowTime();
    }

    /// <summary>The first appearance: fades in.</summary>
    public void PlayFirstOpenTween()
    {
        m_TwAlpha.from = 0f;
        m_TwAlpha.to = 1f;
        m_TwAlpha.duration = 0.3f;
        m_TwAlpha.SetOnFinished((EventDelegate.Callback)null);
        m_TwAlpha.ResetToBeginning();
        m_TwAlpha.PlayForward();
    }

    /// <summary>The menu unfolds: the button slides back to its slot and fades in.</summary>
    public void OnOpen()
    {
        m_IsOpen = true;
        gameObject.SetActive(true);
        m_TwPos.from = m_SlotPos + new Vector3(60, 0, 0);
        m_TwPos.to = m_SlotPos;
        m_TwAlpha.from = 0f;
        m_TwAlpha.to = 1f;
        m_TwAlpha.SetOnFinished((EventDelegate.Callback)null);
        Play(0.1f);
    }

    /// <summary>The menu folds: the button slides right, fades out and hides.</summary>
    public void OnClose()
    {
        m_IsOpen = false;
        m_TwPos.from = m_SlotPos;
        m_TwPos.to = m_SlotPos + new Vector3(60, 0, 0);
        m_TwAlpha.from = 1f;
        m_TwAlpha.to = 0f;
        m_TwAlpha.SetOnFinished(() => { if (!m_IsOpen) gameObject.SetActive(false); });
        Play(0.1f);
    }

    private void Play(float duration)
    {
        m_TwPos.duration = m_TwAlpha.duration = duration;
        m_TwPos.ResetToBeginning();
        m_TwAlpha.ResetToBeginning();
        m_TwPos.PlayForward();
        m_TwAlpha.PlayForward();
    }

    public bool GetRedPoint() { return m_bRedPoint; }

    /// <summary>Red dot: the activity's function has its "new" flag set.</summary>
    public void Tikc_Minute(bool bForce)
    {
        if (ActivityData == null) return;
        FB_FunctionBase func = ActivityData.FunctionBaseID > 0 ? FB_FunctionBaseProvider.Instance.GetDataById(ActivityData.FunctionBaseID) : null;
        m_bRedPoint = func != null && func.IsShowNewIcon && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)func.MFId);
        m_RedPoint.SetActive(m_bRedPoint);
    }

    /// <summary>Once a second: the countdown; a button whose activity is no longer open goes back to the pool.</summary>
    public override void Update()
    {
        if (ActivityData == null) return;
        ShowTime();
        if (ActivityData != null && ActivityData.ActivityType != 2 && ActivityData.ActivityType != 9 && !IsActiveTime)
            CEventManager.Instance.FireEvent<ActivityMenuItem>(EEventType.Event_RecyleActivityMenu, this);
    }

    /// <summary>The countdown of a daily window (empty for the others); at its end the button goes back to the pool.</summary>
    private void ShowTime()
    {
        if (ActivityData.ActivityType != 2 && ActivityData.ActivityType != 9)
        {
            m_Time.text = "";
            return;
        }
        int left = ActivityUtils.GetTodayEndSeconds(ActivityData);
        m_Time.text = left > 0 ? string.Format("{0:D2}:{1:D2}:{2:D2}", left / 3600, left / 60 % 60, left % 60) : "";
        if (left <= 0 && m_LeftSeconds > 0)
            CEventManager.Instance.FireEvent<ActivityMenuItem>(EEventType.Event_RecyleActivityMenu, this);
        m_LeftSeconds = left;
    }

    private void OnItemClick(GameObject go)
    {
        if (ActivityData == null) return;
        if (TopRightActivityMenuUILogic.m_DropMenuID.Contains(ActivityData.ID))
        {
            CEventManager.Instance.FireEvent<ActivityMenuItem, TopRightActivityMenuUILogic.DropListAnchors>(EEventType.Event_TopRightDropListBtn, this,
                (TopRightActivityMenuUILogic.DropListAnchors)System.Math.Min(2, m_Index % 3));
            return;
        }
        UIManager.ShowUI(ActivityData.UIInfo);
    }
}
