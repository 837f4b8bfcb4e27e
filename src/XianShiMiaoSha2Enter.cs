/*
 * Controls the entry button for the gift event. It decides whether the root is visible, shows a
 * countdown until the event starts, and lights a red point while gifts wait to be claimed. Awake
 * initializes, binds the inspector list, registers events through OnEnable, and reaches
 * UpdateEnterInfo through Start and OnShow. Loading, yuanbao and item-add events rerun the
 * visibility check, and mission changes rerun the red point. While m_ShowTips is set, Update ticks
 * the countdown. When the start passes, it rescans the gifts once and hides the root if none is
 * unclaimed. The button opens UI 853.
 */
using System.Text;
using Shark;
using UnityEngine;

public class XianShiMiaoSha2Enter : ComponentBase
{
    private GameObject m_Root;

    private GameObject m_EffectRoot;

    /// <summary>
    /// Holds the countdown before the start; after the start it holds dictionary string 30001203
    /// while an unclaimed gift remains.
    /// </summary>
    private UILabel m_TipsLeftTime;

    private GameObject m_TipsTip;

    private GameObject m_redPoint;

    /// <summary>
    /// Set by UpdateEnterInfo from CheckEnterCondition and cleared by SetTimeInfo when the start
    /// passes, so per-tick work stops after that point.
    /// </summary>
    private bool m_ShowTips;

    private void InitVariables()
    {
        m_ShowTips = false;
        CreateUpdateTimer();
    }

    private void InitInspector()
    {
        AttributeList attr = GetAttrList();
        var obj = attr.m_lstGameObj;
        var button = attr.m_lstUIButton;

        // Depends on game-object list order: 0 root, 2 effect parent, 3 countdown label, 4 tip
        // object, 5 red point.
        m_Root = obj[0];
        m_EffectRoot = obj[2];
        // Effect 6008 is created under the effect root on each Awake.
        EffectManager.Instance.CreateEffect(6008, m_EffectRoot);
        m_TipsLeftTime = obj[3].GetComponent<UILabel>();
        m_TipsTip = obj[4];
        // The tip object and the red point both start hidden; only the red point is toggled later,
        // by CheckRedPoint.
        m_TipsTip.SetActive(false);
        m_redPoint = obj[5];
        m_redPoint.SetActive(false);

        button[0].onClick.Add(new EventDelegate(OnOpenBtnClick));
    }

    public override void Awake()
    {
        InitVariables();
        InitInspector();
        // Awake calls OnEnable itself, so the four event handlers are registered here. OnDestroy
        // calls OnDisable to remove them.
        OnEnable();
        Start();
    }

    private void Start()
    {
        OnShow();
    }

    public override void OnEnable()
    {
        CEventManager.Instance.RegisterEvent(EEventType.Event_LoadingBegin, UpdateEnterInfo);
        CEventManager.Instance.RegisterEvent(EEventType.Event_UpdateYuanBao, UpdateEnterInfo);
        // AddItem carries a CItem, so it is bound to the overload of UpdateEnterInfo that takes
        // one.
        CEventManager.Instance.RegisterEvent<Games.Item.CItem>(EEventType.Event_AddItem, UpdateEnterInfo);
        CEventManager.Instance.RegisterEvent(EEventType.Event_MissionChange, CheckRedPoint);
    }

    public override void Update()
    {
        SetTimeInfo();
    }

    public override void OnDisable()
    {
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_LoadingBegin, UpdateEnterInfo);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_UpdateYuanBao, UpdateEnterInfo);
        CEventManager.Instance.UnRegisterEvent<Games.Item.CItem>(EEventType.Event_AddItem, UpdateEnterInfo);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_MissionChange, CheckRedPoint);
    }

    private void Dispose()
    {
    }

    public override void OnDestroy()
    {
        Dispose();
        OnDisable();
    }

    public void OnShow()
    {
        UpdateEnterInfo();
    }

    public void OnHide()
    {
    }

    /// <summary>
    /// Does nothing unless m_ShowTips is set. The first tick after the start clears m_ShowTips, so
    /// the gift scan runs once. A gift counts if its RmbId is positive, its RMB row exists, the
    /// row's mission value is positive, and its MDIndex bit is clear in MDI_ChongJiGetGiftMask. For
    /// example, mask 0b010 marks index 1 as claimed and leaves index 0 unclaimed. The root is
    /// hidden only when no gift counts.
    /// </summary>
    private void SetTimeInfo()
    {
        if (m_ShowTips)
        {
            System.DateTime beginTime = TimeCheckHelp.GetTime(GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.MDI_StartChongJiTime));
            System.DateTime nowTime = new System.DateTime(ServerTimeHelper.CurServerTime * 10000L);
            if (nowTime > beginTime)
            {
                m_ShowTips = false;
                isShow = false;
                var chongJiGiftList = FB_ChongJiGiftProvider.Instance.ListData;
                for (int i = 0; i < chongJiGiftList.Count; i++)
                {
                    if (chongJiGiftList[i].RmbId > 0)
                    {
                        FB_RMB tmpData = FB_RMBProvider.Instance.GetDataById(chongJiGiftList[i].RmbId);
                        if (tmpData != null)
                        {
                            if (GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)tmpData.MDId) > 0)
                            {
                                int moRmb = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.MDI_ChongJiGetGiftMask);
                                if ((moRmb & (1 << chongJiGiftList[i].MDIndex)) == 0)
                                {
                                    isShow = true;
                                    UIManager.SetLabel(m_TipsLeftTime, StrDictionary.GetClientDictionaryString(30001203));
                                }
                            }
                        }
                    }
                }
                if (!isShow)
                {
                    m_Root.SetActive(false);
                }
            }
            else
            {
                System.TimeSpan cha = beginTime - nowTime;
                StringBuilder builder = MyStrBuilder.Get();
                // Colour prefix, followed by the same layout as the purchase panel. For example,
                // 1h 2m 3.45s reads 1:02:03.45, and the hour part is dropped when it is zero.
                builder.Append("[ff5d6b]");
                if ((int)cha.TotalHours != 0)
                {
                    builder.Append((int)cha.TotalHours);
                    builder.Append(":");
                }
                builder.Append(cha.Minutes.ToString("D2"));
                builder.Append(":");
                builder.Append(cha.Seconds.ToString("D2"));
                builder.Append(".");
                builder.Append((cha.Milliseconds / 10).ToString("D2"));
                string tip = builder.ToString();
                MyStrBuilder.Recycle(builder);

                UIManager.SetLabel(m_TipsLeftTime, tip);
            }
        }
    }

    /// <summary>
    /// Function 607 must exist and its bit must be set in FunctionOpen. Before the start it returns
    /// true unless some purchased gift already has its claim bit set. After the start it returns
    /// true only within two days and only if some purchased gift is still unclaimed.
    /// </summary>
    private bool CheckEnterCondition()
    {
        FB_FunctionBase functionBase = FB_FunctionBaseProvider.Instance.GetDataById(607);
        if (functionBase == null)
            return false;

        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, functionBase.ID))
        {
            return false;
        }

        System.DateTime beginTime = TimeCheckHelp.GetTime(GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.MDI_StartChongJiTime));
        System.DateTime nowTime = new System.DateTime(ServerTimeHelper.CurServerTime * 10000L);
        if (nowTime > beginTime)
        {
            // If the start is 10:00 on day one, the entry stays eligible until 10:00 two days
            // later.
            var endTime = beginTime.AddDays(2);
            if (nowTime > endTime)
            {
                return false;
            }

            var chongJiGiftList = FB_ChongJiGiftProvider.Instance.ListData;
            for (int i = 0; i < chongJiGiftList.Count; i++)
            {
                if (chongJiGiftList[i].RmbId > 0)
                {
                    FB_RMB tmpData = FB_RMBProvider.Instance.GetDataById(chongJiGiftList[i].RmbId);
                    if (tmpData != null)
                    {
                        if (GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)tmpData.MDId) > 0)
                        {
                            int moRmb = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.MDI_ChongJiGetGiftMask);
                            if ((moRmb & (1 << chongJiGiftList[i].MDIndex)) == 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        // Before the start, an empty gift list or one with no purchased-and-claimed gift yields
        // true.
        var chongJiGiftList2 = FB_ChongJiGiftProvider.Instance.ListData;
        for (int i = 0; i < chongJiGiftList2.Count; i++)
        {
            if (chongJiGiftList2[i].RmbId > 0)
            {
                FB_RMB tmpData = FB_RMBProvider.Instance.GetDataById(chongJiGiftList2[i].RmbId);
                if (tmpData != null)
                {
                    if (GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)tmpData.MDId) > 0)
                    {
                        int moRmb = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.MDI_ChongJiGetGiftMask);
                        if ((moRmb & (1 << chongJiGiftList2[i].MDIndex)) != 0)
                        {
                            return false;
                        }
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Only scene class types 0 and 1 allow the entry. Any other type hides the root and clears
    /// m_ShowTips, which also stops the countdown. The red point is recomputed on every call.
    /// </summary>
    private void UpdateEnterInfo()
    {
        FB_SceneClass scene = FB_SceneClassProvider.Instance.GetDataById(GameManager.gameManager.PlayerDataPool.CurSceneClassId);
        if (scene.Type == 0 || scene.Type == 1)
        {
            m_ShowTips = CheckEnterCondition();
            m_Root.SetActive(m_ShowTips);
        }
        else
        {
            m_ShowTips = false;
            m_Root.SetActive(false);
        }
        CheckRedPoint();
    }

    /// <summary>
    /// Same steps as the parameterless overload; the item argument is not read.
    /// </summary>
    private void UpdateEnterInfo(Games.Item.CItem vItem)
    {
        FB_SceneClass scene = FB_SceneClassProvider.Instance.GetDataById(GameManager.gameManager.PlayerDataPool.CurSceneClassId);
        if (scene.Type == 0 || scene.Type == 1)
        {
            m_ShowTips = CheckEnterCondition();
            m_Root.SetActive(m_ShowTips);
        }
        else
        {
            m_ShowTips = false;
            m_Root.SetActive(false);
        }
        CheckRedPoint();
    }

    public void OnOpenBtnClick()
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(22021);
        UIManager.ShowUI(853);
    }

    /// <summary>
    /// Checks gift ids 1 to 3 (index + 1) and stops at the first that wants a red point.
    /// </summary>
    private void CheckRedPoint()
    {
        bool show = false;
        for (int i = 0; i < 3; i++)
        {
            if (SetRedPoint(i))
            {
                show = true;
                break;
            }
        }
        UIChecker.SetActive(m_redPoint, show);
    }

    /// <summary>
    /// isGet is true when the gift's MDIndex bit is clear in the claim mask. A paid gift (RmbId
    /// &gt; 0) also needs a positive mission value on its RMB row's MDId, and a missing RMB row
    /// gives false. A gift with RmbId &lt;= 0 shows whenever its bit is clear. A missing gift row
    /// returns false.
    /// </summary>
    private bool SetRedPoint(int index)
    {
        var item = FB_ChongJiGiftProvider.Instance.GetDataById(index + 1);
        if (item == null) return false;

        bool show = false;
        int ChongJiGetGiftMark = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.MDI_ChongJiGetGiftMask);
        bool isGet = (ChongJiGetGiftMark & (1 << item.MDIndex)) == 0;

        int rmb = 0;
        if (item.RmbId > 0)
        {
            FB_RMB tmpData = FB_RMBProvider.Instance.GetDataById(item.RmbId);
            if (tmpData != null)
            {
                rmb = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId)tmpData.MDId);
                show = (rmb > 0) && isGet;
            }
        }
        else
        {
            show = isGet;
        }
        return show;
    }

    /// <summary>
    /// Written only in SetTimeInfo, where it is reset to false before each gift scan.
    /// </summary>
    private bool isShow = false;
}
