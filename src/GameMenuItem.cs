/*
 * Runs one entry of a collapsible top-right menu: it binds the entry's widgets, fills them from an
 * FB_TopRightMenu row, and reacts to clicks, highlight events and open/close animations. Awake
 * collects the child widgets from the attribute list and subscribes to global menu events.
 * InitItem must then run with a data row, because the event handlers, red-point helpers and click
 * handler all read m_Data. An entry of Type_Invalid acts as the shrink toggle: clicking it fires
 * Event_OnMenuClose or Event_OnMenuOpen, and every entry, including the toggle itself, receives
 * that event through OnCloseMenu and OnOpenMenu. Per-player flags such as IsOpenRecharge, held in
 * PlayerDataPool, are set on click and decide whether highlight effects keep showing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RedDot;
using Shark;
using Games.LogicObj;
using UnityEngine;

public class GameMenuItem : ComponentBase
{
    /// <summary>
    /// Values are compared against m_Data.Type. Type_Invalid marks the shrink toggle entry.
    /// ItemBtnOnClick has a branch for each value except Type_ZhiYin, and the Type_Blood branch is
    /// empty.
    /// </summary>
    private enum EMenumType
    {
        Type_Invalid = -1,
        Type_ShowUI = 0,
        Type_Blood,
        Type_Pvp,
        Type_ZhuQue,
        Type_ZhiYin,
        Type_Up,
        Type_WeiTianLu,//微天炉
    }


    /// <summary>
    /// Every widget reference below is filled by InitInspector from fixed slots of the attribute
    /// list, so the slot order on the prefab must match the indices used there.
    /// </summary>
    private UISprite m_MenuIcon;
    private GameObject m_ShrinkBtn;
    private GameObject m_RedPoint;
	private GameObject m_EffectRoot;
    private GameObject m_QiPao;
    private UILabel mQiPaoLab;
    /// <summary>
    /// m_TweemAlpha and m_TweenPosition come from the same slot-6 object. OnClose and OnOpen drive
    /// them together to fade and slide the entry.
    /// </summary>
    private TweenAlpha m_TweemAlpha;
    private UISprite m_NameLabelSp;
    private TweenPosition m_TweenPosition;
    private GameObject m_NewIcon;
    public TweenPosition TweenPosition
    {
        get
        {
            return m_TweenPosition;
        }
    }


    /// <summary>
    /// Assigned only in InitItem. Until then the event handlers and the click handler would
    /// dereference null, because most of them read m_Data.ID or m_Data.Type without a check.
    /// </summary>
    FB_TopRightMenu m_Data;
    public FB_TopRightMenu MenuData
    {
        get
        {
            return m_Data;
        }
    }

    /// <summary>
    /// Returns -1 while no data row has been assigned, so callers can tell an entry that is not yet
    /// set up from a real ID.
    /// </summary>
    public int Id
    {
        get
        {
            if (m_Data!=null)
            {
                return m_Data.ID;
            }
            return -1;
        }
    }

    /// <summary>
    /// OnClose reads the tens digit as a row and the units digit as a column. OnOpen uses only the
    /// units digit to stagger its delay.
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// Applied to the grandchild of the shrink toggle as its arrow rotation: no rotation while the
    /// menu is open, and 180 degrees on z while it is closed.
    /// </summary>
    Vector3 m_OpenRotate;
    Vector3 m_CloseRotate;

    /// <summary>
    /// Parent object for the animated effects created in InitItem. It is moved between tween
    /// parents by PlayFirstShowTween and FirstOpenTweenOver.
    /// </summary>
    GameObject m_EffectIcon;
    Transform m_EffectIconTr;

    /// <summary>
    /// All three opening tweens sit on the slot-9 object and are restarted together in OnOpen.
    /// </summary>
    TweenPosition m_OpenTweenPos;
    TweenAlpha m_OpenTweenAlpha;
    TweenScale m_OpenTweenScale;
    /// <summary>
    /// Taken from the child named FirstOpenIcon. It is used only for the first-reveal animation in
    /// PlayFirstShowTween.
    /// </summary>
    TweenScale m_FirstOpenTwennScale;

    UIButton m_MenuBtn;

    private AttributeList m_Attr;
    /// <summary>
    /// Order matters here. InitAttr sets the rotations and the open flag, InitInspector binds the
    /// widgets and the click delegate, and only then are the event handlers subscribed, because
    /// they touch those widgets.
    /// </summary>
    public override void Awake()
    {
        InitAttr();
        InitInspector();
        RegisterEvent();
    }

    /// <summary>
    /// ControlEffect handles both effect events. OnCloseMenu and OnOpenMenu react only on the
    /// shrink toggle entry.
    /// </summary>
    public void RegisterEvent()
    {
        CEventManager.Instance.RegisterEvent<bool>(EEventType.Event_ControlMenuEffect, ControlEffect);
        CEventManager.Instance.RegisterEvent<bool>(EEventType.Event_ControlMenuEffect_ZhanJiaCS, ControlEffect);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnMenuClose, OnCloseMenu);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnMenuOpen, OnOpenMenu);
    }

    /// <summary>
    /// Removes exactly the four subscriptions added in RegisterEvent, so the global event manager
    /// keeps no handler of a destroyed entry.
    /// </summary>
    public override void OnDestroy()
    {
        CEventManager.Instance.UnRegisterEvent<bool>(EEventType.Event_ControlMenuEffect, ControlEffect);
        CEventManager.Instance.UnRegisterEvent<bool>(EEventType.Event_ControlMenuEffect_ZhanJiaCS, ControlEffect);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnMenuClose, OnCloseMenu);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnMenuOpen, OnOpenMenu);
    }

    /// <summary>
    /// Hides the entry by fading alpha from 1 to 0 over 0.1 s, while it slides 60 units to the
    /// right from its computed slot position.
    /// </summary>
    public void OnClose()
    {
        m_TweemAlpha.from = 1f;
        m_TweemAlpha.to = 0f;
        m_TweemAlpha.duration = 0.1f;
        m_TweemAlpha.PlayForward();
    
        Vector3 startPos = Vector3.zero;
        Vector3 curPos = transform.localPosition;
        // For example, Index 13 gives row 1 and column 3, so startPos.x is -3 * 58 = -174 and the
        // slide ends at -114. An Index whose tens digit is not 1 or 2, such as 35, leaves startPos
        // at Vector3.zero, y included.
        if (this.Index/10 == 1)
        {
            startPos = new Vector3(-1 * (this.Index % 10) * 58, curPos.y, 0f);
        }
        else if (this.Index/10 == 2)
        {
            startPos = new Vector3(-1 * (this.Index%10) * 58, curPos.y, 0f);
        }

        Vector3 endPos = new Vector3(startPos.x + 60, startPos.y, startPos.z);
        m_TweenPosition.from = startPos;
        m_TweenPosition.to = endPos;
        m_TweenPosition.duration = 0.1f;
        
        m_TweenPosition.PlayForward();
    }

    /// <summary>
    /// Undoes OnClose by playing the slide in reverse. The alpha tween is set to 1→1, so reversing
    /// it keeps the entry fully visible. The staggered opening tweens are then restarted.
    /// </summary>
    public void OnOpen()
    {
        m_TweenPosition.duration = 0.1f;
        m_TweenPosition.PlayReverse();
        m_TweemAlpha.from = 1f;
        m_TweemAlpha.to = 1f;
        m_TweemAlpha.PlayReverse();

        // The delay grows with the column so entries appear one after another. For example, Index
        // 15 gives idx 3 and a delay of 0.01 + 3 * 0.07 = 0.22 s. Index 11 gives -1, which is
        // clamped to 0, so the delay is 0.01 s.
        int idx = (this.Index % 10) - 2;
        if (idx <= 0) { idx = 0; }
        
        float delayTime = 0.01f + idx * 0.07f;
        m_OpenTweenPos.delay = delayTime;
        m_OpenTweenAlpha.delay = delayTime;
        m_OpenTweenScale.delay = delayTime;

        // Each opening tween is reset before it is played forward, so it restarts from its start
        // value even if an earlier run had finished.
        m_OpenTweenPos.ResetToBeginning();
        m_OpenTweenPos.PlayForward();
        m_OpenTweenAlpha.ResetToBeginning();
        m_OpenTweenAlpha.PlayForward();
        m_OpenTweenScale.ResetToBeginning();
        m_OpenTweenScale.PlayForward();

        m_TweemAlpha.ResetToBeginning();
        m_TweenPosition.ResetToBeginning();
    }

    /// <summary>
    /// Default state: arrow unrotated and menu treated as open. InitItem can override m_IsOpen for
    /// the toggle entry.
    /// </summary>
    private void InitAttr()
    {
        m_OpenRotate = new Vector3(0, 0, 0);
        m_CloseRotate = new Vector3(0, 0, 180f);

        m_IsOpen = true;
    }

    /// <summary>
    /// Binds the widgets once. Slots 0 to 9 are read by fixed index, so the list needs at least ten
    /// entries. The object also needs a FirstOpenIcon child, and the slot-5 object needs a Label
    /// child.
    /// </summary>
    private void InitInspector()
    {
        // m_Attr works as the "already bound" marker, so a second call returns at once and does
        // not rebind the click handler.
        if (m_Attr != null) { return; }
        m_Attr = GetAttrList();
        List<GameObject> uIList = m_Attr.m_lstGameObj;

        if (m_MenuIcon == null)
        {
            m_MenuIcon = uIList[0].GetComponent<UISprite>() ;
        }
        if (m_ShrinkBtn == null)
        {
            m_ShrinkBtn = uIList[1];
        }
        if (m_RedPoint == null)
        {
            m_RedPoint = uIList[2];
        }
        if (m_EffectRoot == null)
        {
            m_EffectRoot = uIList[3];
        }
        //标签：新
        if (m_NewIcon == null) m_NewIcon = uIList[4];
        //气泡
        if (m_QiPao == null)
        {
            m_QiPao = uIList[5];
            // The bubble text label is looked up by child name, so renaming that child breaks
            // SetQiPao and SetQiPao_FuLi.
            mQiPaoLab = m_QiPao.transform.Find("Label").GetComponent<UILabel>();
        }
        if (m_TweemAlpha == null)
        {
            m_TweemAlpha = uIList[6].GetComponent<TweenAlpha>();
        }
        if (m_TweenPosition == null)
        {
            m_TweenPosition = uIList[6].GetComponent<TweenPosition>();
        }
        if (m_NameLabelSp == null)
        {
            m_NameLabelSp = uIList[7].GetComponent<UISprite>();
        }
		if (m_EffectIcon == null)
        {
            m_EffectIcon = uIList[8];
            m_EffectIconTr = m_EffectIcon.transform;
        }

        // Unlike the fields above, the opening tweens are rebound without a null check, but only
        // on the first pass, because of the m_Attr guard.
        GameObject goOpenTween = uIList[9];
        m_OpenTweenPos = goOpenTween.GetComponent<TweenPosition>();
        m_OpenTweenAlpha = goOpenTween.GetComponent<TweenAlpha>();
        m_OpenTweenScale = goOpenTween.GetComponent<TweenScale>();

        m_FirstOpenTwennScale = transform.Find("FirstOpenIcon").GetComponent<TweenScale>();

        m_MenuBtn = gameObject.GetComponent<UIButton>();
        if (m_MenuBtn != null)
        {
             // Clearing first ensures the button holds only this item's handler, with any delegate
             // set on the prefab removed.
             m_MenuBtn.onClick.Clear();
             m_MenuBtn.onClick.Add(new EventDelegate(ItemBtnOnClick, this.gameObject));
        }
    }

    /// <summary>
    /// Only meaningful on the shrink toggle entry. It records whether the menu is expanded, and it
    /// decides both the arrow rotation on click and whether SetRedPointTrue may light the dot.
    /// </summary>
    bool m_IsOpen = true;
    /// <summary>
    /// Remembers that a red point was requested, so the toggle can show it while the menu is
    /// collapsed and hide it again on expand, without losing the request.
    /// </summary>
    bool m_bShouSuoRedPoint = false;
    /// <summary>
    /// Ensures each entry creates its animated icon effect at most once. All the recharge and
    /// ranking branches share this flag, so whichever branch runs first wins.
    /// </summary>
    bool m_IsInitEffect = false;
    /// <summary>
    /// Applies a data row to this entry: name, icons, effect state, special cases keyed on the ID,
    /// and finally the "new" badge. Several special cases return early, so later steps, including
    /// SetQiPao_FuLi, do not run for them.
    /// </summary>
    public void InitItem(FB_TopRightMenu vData , bool bIsOpen = true)
    {
        bool bIsFind = false;
        m_Data = vData;
        gameObject.name = vData.Name;
        // The toggle entry gets a longer click interval of 0.2 s, against 0.05 s for normal
        // entries, and takes its open state from the caller.
        if (m_Data.Type == (int)EMenumType.Type_Invalid)  //收缩按钮
        {
            m_MenuBtn.ClickTime = 0.2f;
            m_IsOpen = bIsOpen;
            if (!m_ShrinkBtn.activeSelf) m_ShrinkBtn.SetActive(true);
        }
        else
        {
            m_MenuBtn.ClickTime = 0.05f;
            if (!m_MenuIcon.gameObject.activeSelf) m_MenuIcon.gameObject.SetActive(true);
            m_MenuIcon.spriteName = m_Data.Icon;
            m_NameLabelSp.spriteName = m_Data.NameLabel;

            // ID 52 is the only entry that passes the extra argument 1 to SetMainUIIcon, for both
            // its icon and its name label.
            if (m_Data.ID == 52)
            {
                UIManager.SetMainUIIcon(m_MenuIcon, m_Data.Icon, 1);
                UIManager.SetMainUIIcon(m_NameLabelSp, m_Data.NameLabel, 1);
            }
            else
            {
                UIManager.SetMainUIIcon(m_MenuIcon, m_Data.Icon);
                UIManager.SetMainUIIcon(m_NameLabelSp, m_Data.NameLabel);
            }
        }

        // Parameter 1 equal to 0 means the entry's highlight effect is wanted. ControlEffect
        // applies the same test for generic entries, so the two stay consistent.
        if(vData.GetParamList(1) == 0)
        {
            ControlEffect(true);
        } 
        else
        {
            ControlEffect(false);
        }

        // The ranking entry shows its effect only while the player has not opened it yet and
        // IsOpenRank reports true. Its static icon is then replaced by a created effect.
        if(vData.ID == (int)EFunctionType.EFunctionType_KaiFuPaiHang)
        {
            if (!GameManager.gameManager.PlayerDataPool.IsOpenKaiFuPaiHang)
            {
                if (IsOpenRank())
                {
                    ControlEffect_KaiFuPaiHang(true);
                }
            }

            m_MenuIcon.spriteName = null;
            if (!m_IsInitEffect)
            {
                m_IsInitEffect = true;
                EffectManager.Instance.CreateEffect("WSUIEffect/WS_UI_tbani_KFHD_01", m_EffectIcon, 0, "WS_UI_tbani_KFHD_01",-1);
                if (!m_EffectIcon.activeSelf) m_EffectIcon.SetActive(true);
            }

            // If function row 522 is missing, the method returns here, which skips the recharge
            // branches, SetQiPao_FuLi and the badge logic for this entry.
            FB_FunctionBase functionInfoBase = FB_FunctionBaseProvider.Instance.GetDataById(522);
            if (functionInfoBase==null)
            {
                return;
            }
            bIsFind = true;
            // The flag ID is only cast to EMissionFlagId and queried when it lies inside the
            // declared range. An out-of-range ID leaves the badge unchanged.
            if (functionInfoBase.MFId >= (int)EMissionFlagId.EId_Range_Start && functionInfoBase.MFId<= (int)EMissionFlagId.EId_Range_End)
            {
                if (functionInfoBase.IsShowNewIcon && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)functionInfoBase.MFId))
                {
                    if (!m_NewIcon.activeSelf) m_NewIcon.SetActive(true);
                }
                else
                {
                    if (m_NewIcon.activeSelf) m_NewIcon.SetActive(false);
                }
            }
        }

        //共用活动的首充
        if (vData.ID == (int)EActivityId.EId_GongYongHuoDong_ShouChongHuoDong_Main)
        {
            if (!GameManager.gameManager.PlayerDataPool.IsOpenRecharge2)
            {
                ControlEffect_FirstRecharge2(true);
            }

            // Mission data 0 selects the first effect and name sprite. Otherwise the mission flag
            // picks a second effect, or clears the effect children when the flag is already set.
            if (GameManager.gameManager.MissionManager.Missions.GetMissionDataById((int)EMissionDataId.EId_GongYongHuoDong_ShouChongHuoDong_FuJian) == 0)
            {
                if (!m_IsInitEffect)
                {
                    m_IsInitEffect = true;
                    EffectManager.Instance.CreateEffect("WSUIEffect/WS_UI_tbani_SC_01", m_EffectIcon, 0, "WS_UI_tbani_SC_01", -1);
                    if (!m_EffectIcon.activeSelf) m_EffectIcon.SetActive(true);
                }

                m_MenuIcon.spriteName = null;
                m_NameLabelSp.spriteName = "IconName_33";
            }
            else
            {
                if (!GameManager.gameManager.MissionManager.Missions.GetMissionFlagById(EMissionFlagId.EId_ChongZhiHuoDong_ShouChongHuoDong))
                {
                    if (!m_IsInitEffect)
                    {
                        m_IsInitEffect = true;

                        // Existing effect children are returned to the asset bundle manager before
                        // the new effect is created, so two effects do not stack under the same
                        // parent.
                        for (int i = 0; i < m_EffectIconTr.childCount; i++)
                        {
                            GameManager.gameManager.ABManager.Recycle(m_EffectIconTr.GetChild(i).gameObject);
                        }
                        EffectManager.Instance.CreateEffect("WSUIEffect/WS_UI_tbani_CZZC_01", m_EffectIcon, 0, "WS_UI_tbani_CZZC_01", -1);
                        if (!m_EffectIcon.activeSelf) m_EffectIcon.SetActive(true);
                    }

                    m_MenuIcon.spriteName = null;
                    m_NameLabelSp.spriteName = "IconName_71";
                }
                else
                {
                    //重置图标
                    for (int i = 0; i < m_EffectIconTr.childCount; i++)
                    {
                        GameManager.gameManager.ABManager.Recycle(m_EffectIconTr.GetChild(i).gameObject);
                    }
                }
            }
        }

        // Both first-recharge variants use the same effect asset and differ only in which
        // PlayerDataPool "opened" flag keeps their highlight on.
        if (vData.ID == (int)EFunctionType.EFunctionType_FirstRecharge)
        {
            m_MenuIcon.spriteName = null;
            if (!m_IsInitEffect)
            {
                m_IsInitEffect = true;
                EffectManager.Instance.CreateEffect("WSUIEffect/WS_UI_tbani_SC_01", m_EffectIcon, 0, "WS_UI_tbani_SC_01", -1);
                if (!m_EffectIcon.activeSelf) m_EffectIcon.SetActive(true);
            }

            if (!GameManager.gameManager.PlayerDataPool.IsOpenRecharge)
            {
                ControlEffect_FirstRecharge(true);
            }
        }
        if (vData.ID == (int)EFunctionType.EFunctionType_FirstRechargeNew)
        {
            m_MenuIcon.spriteName = null;
            if (!m_IsInitEffect)
            {
                m_IsInitEffect = true;
                EffectManager.Instance.CreateEffect("WSUIEffect/WS_UI_tbani_SC_01", m_EffectIcon, 0, "WS_UI_tbani_SC_01", -1);
                if (!m_EffectIcon.activeSelf) m_EffectIcon.SetActive(true);
            }
            if (!GameManager.gameManager.PlayerDataPool.IsOpenRechargeNew)
            {
                ControlEffect_FirstRechargeNew(true);
            }
        }

        if (vData.ID == (int)EFunctionType.EFunctionType_FengHuangZhanJia_Juese)
        {
            if (!GameManager.gameManager.PlayerDataPool.IsOpenZhanJia)
            {
                ControlEffect_ZhanJia(true);
            }
        }

        // Runs for every entry that reaches this point. It only acts when the ID is 2.
        SetQiPao_FuLi();

        // The ranking entry has already set its badge from function 522, so the generic badge
        // logic below is skipped.
        if (bIsFind) { return; }

        FB_FunctionBase firstFunctionBase = null;
        bool isHasFirstItem = false;
        bool isShowNewIcon = false;
        // Badge logic: if the UI row lists any tab function IDs, the badge shows when one of them
        // has IsShowNewIcon and its mission flag set. With no tabs, the entry's own FunctionBaseID
        // decides.
        FB_UIInfo uiInfo = FB_UIInfoProvider.Instance.GetDataById(vData.UIInfo);
        if (uiInfo != null)
        {
            for (int i = 0; i < uiInfo.DimondTabFunctionIdListLength; i++)
            {
                // Any non -1 slot counts as having tabs even if its function row is missing, which
                // blocks the FunctionBaseID fallback below.
                if (uiInfo.GetDimondTabFunctionIdList(i) != -1)
                {
                    isHasFirstItem = true;
                    firstFunctionBase = FB_FunctionBaseProvider.Instance.GetDataById(uiInfo.GetDimondTabFunctionIdList(i));
                    if (firstFunctionBase==null)
                    {
                        continue;
                    }
                    if (firstFunctionBase.MFId >= (int)EMissionFlagId.EId_Range_Start && firstFunctionBase.MFId <= (int)EMissionFlagId.EId_Range_End)
                    {
                        if (firstFunctionBase.IsShowNewIcon && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)firstFunctionBase.MFId))
                        {
                            isShowNewIcon = true;
                            break;
                        }
                    }
                }
            }
        }

        if (!isHasFirstItem)
        {
            // A missing function row returns before m_NewIcon is touched, so the badge keeps
            // whatever state it had.
            if (vData.FunctionBaseID != -1)
            {
                FB_FunctionBase functionBase = FB_FunctionBaseProvider.Instance.GetDataById(vData.FunctionBaseID);
                if (functionBase==null)
                {
                    return;
                }
                if (functionBase.MFId >= (int)EMissionFlagId.EId_Range_Start && functionBase.MFId <= (int)EMissionFlagId.EId_Range_End)
                {
                    isShowNewIcon = functionBase.IsShowNewIcon && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)functionBase.MFId);
                }
            }
            else
            {
                m_NewIcon.SetActive(false);
            }
        }
         // This overwrites the SetActive(false) above. When there are no tabs and no function id,
         // isShowNewIcon is still false.
         m_NewIcon.SetActive(isShowNewIcon);

        //共用活动的登录好礼特殊处理，不弹出图标上的NEW
        if (vData.ID == (int)EActivityId.EId_GongYongHuoDong_DengLuHaoLi_Main)
        {
            isShowNewIcon = false;
            // The result above is replaced for this activity entry. The badge shows if any draw
            // item with a ShowNewMDId in range is unlocked at the player's level and its mission
            // data is still 0.
            List<FB_MondayLuckDrawItem> mondayLuckDrawItemList = FB_MondayLuckDrawItemProvider.Instance.ListData;
            for (int i = 0; i < mondayLuckDrawItemList.Count; i++)
            {
                if (mondayLuckDrawItemList[i].ShowNewMDId >= (int)EMissionDataId.EMDId_Range_Need_Start
                    && mondayLuckDrawItemList[i].ShowNewMDId <= (int)EMissionDataId.EMDId_Range_Need_End)
                {
                    if (GameManager.gameManager.PlayerDataPool.AttrData.Level >= mondayLuckDrawItemList[i].UnlockLevel
                        && GameManager.gameManager.MissionManager.Missions.GetMissionDataById(mondayLuckDrawItemList[i].ShowNewMDId) == 0)
                    {
                        isShowNewIcon = true;
                    }
                }
            }

            m_NewIcon.SetActive(isShowNewIcon);
        }
    }

    /// <summary>
    /// Only entry ID 2 has this bubble. It is hidden once IsOpenFuLi is set. Otherwise the level-up
    /// gift text takes priority over the artifact text. If neither applies, the bubble is left as
    /// it was.
    /// </summary>
    public void SetQiPao_FuLi()
    {
        if(m_Data.ID == 2)
        {
            if (GameManager.gameManager.PlayerDataPool.IsOpenFuLi)
            {
                if (m_QiPao.activeSelf) m_QiPao.SetActive(false);
            }
            else
            {
                if (IsLevelUpGift()) 
                {
                    if (!m_QiPao.activeSelf) m_QiPao.SetActive(true);
                    mQiPaoLab.text = StrDictionary.GetClientDictionaryString(40502);
                }
                else if (IsShenQiRenZhuRed())
                {
                    if (!m_QiPao.activeSelf) m_QiPao.SetActive(true);
                    mQiPaoLab.text = StrDictionary.GetClientDictionaryString(40503);
                }
            }
        }
    }

    /// <summary>
    /// Compares before calling SetActive so an unchanged state costs nothing. The text comes from
    /// the dictionary key in parameter 2 and is set only when showing.
    /// </summary>
    public void SetQiPao(bool state)
    {
        if (m_QiPao.activeSelf != state) m_QiPao.SetActive(state);
        if(state)
        {
            mQiPaoLab.text = StrDictionary.GetClientDictionaryString(m_Data.GetParamList(2));
        }
    }

    /// <summary>
    /// Sets m_EffectRoot to bIsShow. The computed bIsShow1 does not affect the result.
    /// </summary>
    void ControlEffect_PetCrtitical(bool bIsShow)
    {
        bool bIsShow1 = bIsShow && (GameManager.gameManager.PlayerDataPool.PetData.IsFirstClick);
        if (m_EffectRoot.activeSelf !=bIsShow)
        {
            m_EffectRoot.SetActive(bIsShow);
        }
    }
    //控制特效
    void ControlEffect(bool bIsShow)
    {
        // Shared handler for both effect events. Known special IDs go to their own helper, which
        // also checks the matching "opened" flag. Any other entry toggles only when parameter 1 is
        // 0.
        if(m_Data.ID == (int)EFunctionType.EFunctionType_FirstRecharge)//首充
        {
            ControlEffect_FirstRecharge(bIsShow);
        }else if((int)EActivityId.EId_GongYongHuoDong_ShouChongHuoDong_Main == m_Data.ID)   //共用活动的首充
        {
            ControlEffect_FirstRecharge2(bIsShow);
        }
        else if (m_Data.ID == (int)EFunctionType.EFunctionType_FirstRechargeNew)//新的首充
        {
            ControlEffect_FirstRechargeNew(bIsShow);
        }
        else if (m_Data.ID == (int)EFunctionType.EFunctionType_FengHuangZhanJia_Juese)//凤凰战甲
        {
            ControlEffect_ZhanJia(bIsShow);
        }
        else if (m_Data.ID == (int)EFunctionType.EFunctionType_KaiFuPaiHang)
        {
            ControlEffect_KaiFuPaiHang(bIsShow);
        }
        else
        {
            if (m_Data.GetParamList(1)==0)
            {
                UIChecker.SetActive(m_EffectRoot, bIsShow);
            }
        }   
    }

    /// <summary>
    /// The effect shows only if the caller wants it and the player has not opened first recharge
    /// yet. Passing false always hides it.
    /// </summary>
    void ControlEffect_FirstRecharge(bool bIsShow)
    {
        bool bIsShowEffect = bIsShow && (!GameManager.gameManager.PlayerDataPool.IsOpenRecharge);
        UIChecker.SetActive(m_EffectRoot, bIsShowEffect);          
    }

    void ControlEffect_FirstRecharge2(bool bIsShow)
    {
        bool bIsShowEffect = bIsShow && (!GameManager.gameManager.PlayerDataPool.IsOpenRecharge2);
        UIChecker.SetActive(m_EffectRoot, bIsShowEffect);
    }

    void ControlEffect_KaiFuPaiHang(bool bIsShow)
    {
        bool bIsShowEffect = bIsShow && (!GameManager.gameManager.PlayerDataPool.IsOpenKaiFuPaiHang);
        UIChecker.SetActive(m_EffectRoot, bIsShowEffect);
    }

    /// <summary>
    /// Unlike the other helpers, this one drives m_RedPoint. The dot can show even when bIsShow is
    /// false, because pending painting rewards or missions are ORed in after the attempt check.
    /// </summary>
    void ControlEffect_ZhanJia(bool bIsShow)
    {
        bool bIsShowRedPoint = false;
        FB_CopySceneLimit limitData = FB_CopySceneLimitProvider.Instance.GetDataById((int)EECopySceneLimitType.EECopySceneLimitType_FengHuangZhanJiaFuBen_ZhuJue);
        if (limitData != null)
        {
            int mdData = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(limitData.MDId);
            // The mission data packs a day stamp and a count as day * 100 + count. For example,
            // 123402 gives day 1234 and used count 2, but only when CheckRefreshTime still returns
            // 1234. A new day resets the used count to 0.
            int nowDay = TimeCheckHelp.CheckRefreshTime(mdData / 100, ERefreshType.ERefreshType_Day);
            int usedCount = nowDay == (mdData / 100) ? (mdData % 100) : 0;
            int totalCount = limitData.AttendTimes;
            // The red dot shows while uses left today are above zero. For example, AttendTimes 3
            // and usedCount 2 gives true, and usedCount 3 gives false.
            if (totalCount > usedCount)
            {
                bIsShowRedPoint = true;
            }
        }
        
        bool bIsShowRedPointRecv = GameManager.gameManager.PlayerDataPool.ZhanJiaData.CheckZhanJiaPaintingRewardRedPoint() || GameManager.gameManager.PlayerDataPool.ZhanJiaData.CheckZhanJiaPaintingMissionRedPoint();
        bool bIsShowEffect = (bIsShow && (!GameManager.gameManager.PlayerDataPool.IsOpenZhanJia) && bIsShowRedPoint) || bIsShowRedPointRecv;
        UIChecker.SetActive(m_RedPoint, bIsShowEffect);
    }

    void ControlEffect_FirstRechargeNew(bool bIsShow)
    {
        bool bIsShowEffect = bIsShow && (!GameManager.gameManager.PlayerDataPool.IsOpenRechargeNew);
        UIChecker.SetActive(m_EffectRoot, bIsShowEffect);
    }

    /// <summary>
    /// The ranking counts as open from the server open date, cut to midnight, up to 6 days later,
    /// or at any time the red-point manager reports pending ranking content.
    /// </summary>
    bool IsOpenRank()
    {
        DateTime serverOpenTime = new DateTime(GameManager.gameManager.ServerCfg.ServerOpenDate.Year, GameManager.gameManager.ServerCfg.ServerOpenDate.Month, GameManager.gameManager.ServerCfg.ServerOpenDate.Day);
        serverOpenTime = serverOpenTime.AddDays(6);
        // CurServerTime is multiplied by 10000 to make DateTime ticks, so it is treated as a count
        // of milliseconds from the DateTime epoch.
        DateTime nowTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);
        TimeSpan span = serverOpenTime - nowTime;
        // The cast truncates toward zero. A span of -0.5 days therefore still gives 0 and returns
        // true, and only a full day past the limit gives a negative result.
        int days = (int)span.TotalDays;
        if (days >= 0)
        {
            return true;
        }
          else if  (GameManager.gameManager.UpAndRedPointManager.CheckKaiFuPaiHang())
        {
            return true;
        }
        return false;
    }

    //主界面收缩按钮加红点提示
    public void SetRedPointTrue()
    {
        // On the toggle entry, a request made while the menu is expanded is ignored. Otherwise the
        // request is remembered only when the dot actually turns on.
        if (m_Data.Type == (int)EMenumType.Type_Invalid && m_IsOpen)
        {            
        }
        else
        {
            if(!m_RedPoint.activeSelf)
            {
                m_bShouSuoRedPoint = true;
                m_RedPoint.SetActive(true);
            }            
        }
    }

    /// <summary>
    /// Clears the remembered request as well as the dot, so later collapse or expand events will
    /// not bring it back.
    /// </summary>
    public void SetRedPointFalse()
    {
        if (m_RedPoint.activeSelf)
        {
            m_bShouSuoRedPoint = false;
            m_RedPoint.SetActive(false);
        }
    }

    /// <summary>
    /// Only the toggle entry reacts. Collapsing the menu shows a remembered red point on the
    /// toggle.
    /// </summary>
    public void OnCloseMenu()
    {
        if (m_Data.Type != (int)EMenumType.Type_Invalid)
        {           
        }
        else
        {
            m_IsOpen = false;
            if (m_bShouSuoRedPoint)
            {
                if (!m_RedPoint.activeSelf) m_RedPoint.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Expanding hides the toggle's red point but keeps m_bShouSuoRedPoint set, so the next
    /// collapse shows it again.
    /// </summary>
    private void OnOpenMenu()
    {
        if (m_Data.Type != (int)EMenumType.Type_Invalid)
        {
        }
        else
        {
            m_IsOpen = true;
            if (m_bShouSuoRedPoint)
            {
                if (m_RedPoint.activeSelf) m_RedPoint.SetActive(false);
            }
        }
    }

    //点击是否有打开界面
    public void ItemBtnOnClick(GameObject go)
    {
        // Click handling runs in three stages: scene restrictions that may block the click, an
        // action chosen by entry type, and then per-ID bookkeeping and new-badge clearing. The
        // blocking checks return before any bookkeeping.
        if (Utils.IsInShenYu(GameManager.gameManager.PlayerDataPool.CurSceneClassId))
        {
            if (m_Data.ID == 22)
            {
                MessageTipManager.ShowTips(99244);
                return;
            }
        }

        // Entries listed in XianYuLimitID do nothing while Utils.IsInOtherWorld(true) holds.
        if(XianYuLimitID.Contains(m_Data.ID))
        {
            if (Utils.IsInOtherWorld(true))
            {
                return;
            }
        }

        if (m_Data == null) { return; }
        if (m_Data.ID == 22)
        {
            UIManager.ShowUI((int)EUIType.EUIType_Help);
            return;
        }

        if (m_Data.ID == 25)
        {
            UIManager.ShowUI(628);
            return;
        }

        // Clears the offline-reward red point before falling through to the normal type handling.
        if (m_Data.ID == 11)
        {
            GameManager.gameManager.PlayerDataPool.IsOfflineRewardRedPoint = false;
            SetRedPointFalse();
        }
        // The toggle flips the arrow rotation and m_IsOpen before firing the event. Every entry,
        // including this one, then handles that event.
        if (m_Data.Type == (int)EMenumType.Type_Invalid)
        {
            if (m_IsOpen)
            {
                // The arrow is found by child index 0 of child 0, so the prefab hierarchy must
                // keep that shape.
                transform.GetChild(0).GetChild(0).eulerAngles = m_CloseRotate;
                m_IsOpen = false;
                CEventManager.Instance.FireEvent(EEventType.Event_OnMenuClose);

                if (m_bShouSuoRedPoint)
                {
                    if (!m_RedPoint.activeSelf) m_RedPoint.SetActive(true);
                }
            }
            else
            {
                transform.GetChild(0).GetChild(0).eulerAngles = m_OpenRotate;
                m_IsOpen = true;
                CEventManager.Instance.FireEvent(EEventType.Event_OnMenuOpen);

                if (m_bShouSuoRedPoint)
                {
                    if (m_RedPoint.activeSelf) m_RedPoint.SetActive(false);
                }
            }
        }
        else if (m_Data.Type == (int)EMenumType.Type_ShowUI)//1.打开管理器管理的UI界面e
        {
            // Parameter 0 equal to -1 means no managed UI is opened. IDs 21, 23 and 27 trigger a
            // channel connector call or the community event instead, and every other ID does
            // nothing.
            if (m_Data.GetParamList(0) == -1)
            {
                if (m_Data.ID == 21)
                {
                    ChanConnector.YSDKPerformFeature("bbs");
                }
                else if (m_Data.ID ==23)
                {
                    ChanConnector.LaunchOppoForum();
                }
                else if(m_Data.ID ==27)
                {
                    CEventManager.Instance.FireEvent(EEventType.Event_CommunityActivity);
                }
                return;
            }


            if (m_Data.GetParamList(0)== (int)EUIType.EUIType_ChenHaoFuliUI)
            {
                UIManager.ShowUI((int)EUIType.EUIType_ChenHaoFuliUI, MoveTipPos, Vector3.zero);
            }
            else if (m_Data.GetParamList(0) == (int)EUIType.EUIType_OperatingActivityMall)
            {
                
                //新礼包商城
                UIManager.ShowUI((int)EUIType.EUIType_OperatingActivityMall);
            }
            else if (m_Data.GetParamList(0) == (int)EUIType.EUIType_ChenHaoFuliUI_Ope)
            {
                // Adds the local positions of the button and six of its ancestors to give a
                // position in the seventh ancestor's space. The callback MoveTipPos later reads it
                // back as param[0]. The hierarchy must be at least seven levels deep.
                UIManager.ShowUI((int)EUIType.EUIType_ChenHaoFuliUI_Ope, MoveTipPos, go.transform.localPosition + go.transform.parent.localPosition + 
                    go.transform.parent.parent.localPosition + go.transform.parent.parent.parent.localPosition + go.transform.parent.parent.parent.parent.localPosition + 
                    go.transform.parent.parent.parent.parent.parent.localPosition + go.transform.parent.parent.parent.parent.parent.parent.localPosition);
            }
            else if (m_Data.GetParamList(0) ==(int)EUIType.EUIType_HelpMain)
            {
                UIManager.ShowUI((int)EUIType.EUIType_HelpMain, (bool bSync, object[] vParam) =>
                {
                    CEventManager.Instance.FireEvent<int>(EEventType.Event_InitActivityItemList, 1);
                });
            }
            else if (m_Data.GetParamList(0) == (int)EUIType.EUIType_ShouChongMain)
            {
                // The attachment UI opens while its mission data is 0 or the recharge flag is not
                // yet set. The main UI opens only after both have moved on.
                if (GameManager.gameManager.MissionManager.Missions.GetMissionDataById((int)EMissionDataId.EId_GongYongHuoDong_ShouChongHuoDong_FuJian) == 0)
                {
                    UIManager.ShowUI((int)EUIType.EUIType_FuLi_ShouChongHD_FuJian);
                }
                else if (!GameManager.gameManager.MissionManager.Missions.GetMissionFlagById(EMissionFlagId.EId_ChongZhiHuoDong_ShouChongHuoDong))
                {
                    UIManager.ShowUI((int)EUIType.EUIType_FuLi_ShouChongHD_FuJian);
                }
                else
                {
                    UIManager.ShowUI((int)EUIType.EUIType_ShouChongMain);
                }
            }
            else if (m_Data.GetParamList(0) == (int)EUIType.EUIType_Popular_Main)
            {
                UIManager.ShowUI((int)EUIType.EUIType_Popular_Main, (bool bSync, object[] vParam) =>
                {
                    UIManager.AddCacheUIInfo((int)EUIType.EUIType_Popular);
                    CEventManager.Instance.FireEvent(EEventType.Event_SwitchPanel);
                });
            }
            else if (m_Data.GetParamList(0) == 128)
            {
                ShowTongTianTa();
            }
            else if (m_Data.GetParamList(0) == (int)EUIType.EUIType_FlyAndRide)
            {
                UIManager.ShowUI((int)EUIType.EUIType_FlyAndRide);
            }
            else if (m_Data.GetParamList(0) == (int)EUIType.EUIType_Raffle)
            {
                // The function-open bit picks the UI: the raffle while the bit is clear, and the
                // other UI once it is set.
                bool bIsShow = BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, (int)EFunctionOpenIndex.EBit_EFunctionOpen_FateDie_ShenBing);
                if (!bIsShow)
                {
                    UIManager.ShowUI((int)EUIType.EUIType_Raffle);
                }
                else
                {
                    //显示神兵魂玉
                    UIManager.ShowUI((int)EUIType.EUIType_ShenBingLuoPan);
                }
                
            }
            else if (m_Data.GetParamList(0) == (int)EUIType.EUIType_ShiJinReimburse)
            {
                if (!Utils.IsInOtherWorld(true))
                {
                    UIManager.ShowUI((int)EUIType.EUIType_ShiJinReimburse);
                }
            }
            else
            {
                // The fallback opens whatever UI ID parameter 0 holds, after first setting the
                // offline reward's showInfo flag.
                UIOfflineReward.showInfo = true;
                UIManager.ShowUI(m_Data.GetParamList(0));
            }
        }
        else if (m_Data.Type == (int)EMenumType.Type_Blood)
        {
        }
        else if (m_Data.Type == (int)EMenumType.Type_Pvp)
        {
            // Checks are made in order: the current scene must exist, it must allow transmission,
            // and the PvP activity row must exist. The tip IDs tell a missing row (12021) from a
            // blocked scene (12020).
            FB_SceneClass sceneItem = FB_SceneClassProvider.Instance.GetDataById(GameManager.gameManager.RunningScene);
            if (sceneItem == null)
            {
                MessageTipManager.ShowTips(12021);
                return;
            }
            if (sceneItem.CanTransmit == false)
            {
                MessageTipManager.ShowTips(12020);
            }
            else
            {
                var pvpItem = FB_ActivityBaseProvider.Instance.GetDataById(PvPContestData.PVP_ACTIVITY_BASE_ID);
                if (pvpItem == null)
                {
                    MessageTipManager.ShowTips(12021);
                    return;
                }
                // Close to the PvP NPC, the PvP UI opens directly, except in the one excluded
                // scene. Otherwise the player is asked whether to auto-path there.
                if (IsNearByPvpNpc(pvpItem.TargetNpcSceneID, pvpItem.TargetNpcPosX, pvpItem.TargetNpcPosZ)) 
                {
                    if (GameManager.gameManager.RunningScene != (int)ESceneId.EId_TwoDirectionCopyScene_Qun_FangZhu_Diao_Xia_Mo_Wangc )
                    {
                        UIManager.ShowUI((int)EUIType.EUIType_Pvp);
                    }
                }
                else
                {
                    string msgContent = StrDictionary.GetClientDictionaryString(StrDictionaryKey.EKey_Pvp_CallPvpNpc_Msg);
                    string title = StrDictionary.GetClientDictionaryString(StrDictionaryKey.EKey_Pvp_CallPvpNpc_Title);
                    MessageBoxLogic.OpenOKCancelBox(title, msgContent, ConfirmAutoPathToPvPNpc);
                }
            }
        }
        else if (m_Data.Type == (int)EMenumType.Type_ZhuQue) //4.1朱雀
        {
            UIManager.ShowUI((int)EUIType.EUIType_MonthCard);
        }
        else if (m_Data.Type == (int)EMenumType.Type_Up)//4.2Up
        {
            // With pending entries, opens the tip panel placed left of this entry: 1.7 widget
            // widths left and half a height up, in the first UIRoot's space. With none, asks the
            // menu to refresh.
            if (GameManager.gameManager.UpAndRedPointManager.UpAndRedPointList.Count>0)
            {
                // The world position is converted into the root's local space because
                // ChatUrlPosition is consumed as a UI-local coordinate.
                Vector3 tpPos = UIRoot.list[0].transform.InverseTransformPoint(this.transform.position);
                tpPos.x -= this.transform.GetComponent<UIWidget>().width * 1.7f;
                tpPos.y += this.transform.GetComponent<UIWidget>().height / 2;
                GameManager.gameManager.PlayerDataPool.ChatUrlPosition = tpPos;
                UIManager.ShowUI((int)EUIType.EUIType_ChatUrlTip);
            }else
            {
                CEventManager.Instance.FireEvent(EEventType.Event_UpdateTopRightMenu);                
            }
        }
        else if (m_Data.Type == (int)EMenumType.Type_WeiTianLu)
        {
            ShowTongTianTa();
        }

        // The bookkeeping below runs after the type action, unless the action returned early. Each
        // recharge, ranking or ZhanJia ID marks its PlayerDataPool flag as opened and then hides
        // its highlight.
        if (m_Data.ID == 16)
        {
            GameManager.gameManager.SoundManager.PlaySoundEffect((int)EAudioDefine.EAudio_Screen_KuohanYuhua, 1.0f);
        }
        if(m_Data.ID == 2)
        {
            GameManager.gameManager.PlayerDataPool.IsOpenFuLi = true;
            SetQiPao_FuLi();
        }
        if (m_Data.ID == (int)EFunctionType.EFunctionType_FirstRecharge)
        {
            GameManager.gameManager.PlayerDataPool.IsOpenRecharge = true;
            ControlEffect_FirstRecharge(false);           
        }
        if (m_Data.ID == (int)EActivityId.EId_GongYongHuoDong_ShouChongHuoDong_Main)
        {
            GameManager.gameManager.PlayerDataPool.IsOpenRecharge2 = true;
            ControlEffect_FirstRecharge2(false);
        }           
        if (m_Data.ID == (int)EFunctionType.EFunctionType_KaiFuPaiHang)
        {
            GameManager.gameManager.PlayerDataPool.IsOpenKaiFuPaiHang = true;
            ControlEffect_KaiFuPaiHang(false);
        }
        if (m_Data.ID == 6)
        {
            SetQiPao(false);
        }
        if (m_Data.ID == (int)EFunctionType.EFunctionType_FengHuangZhanJia_Juese)
        {
            GameManager.gameManager.PlayerDataPool.IsOpenZhanJia = true;
            ControlEffect_ZhanJia(false);
        }
        if (m_Data.ID == (int)EFunctionType.EFunctionType_FirstRechargeNew)
        {
            GameManager.gameManager.PlayerDataPool.IsOpenRechargeNew = true;
            ControlEffect_FirstRechargeNew(false);
        }
        // Tells the server to cancel the "new" badge only for entries without tabs, and only when
        // the flag is in range and currently set. The local badge is hidden at the same time.
        if (m_Data.FunctionBaseID != -1)
        {
            FB_FunctionBase functionInfoBase = FB_FunctionBaseProvider.Instance.GetDataById(m_Data.FunctionBaseID);
            if (functionInfoBase==null)
            {
                return;
            }
            bool isHasFirstItem = false;
            FB_UIInfo uiInfo = FB_UIInfoProvider.Instance.GetDataById(m_Data.UIInfo);
            if (uiInfo != null)
            {
                for (int i = 0; i < uiInfo.DimondTabFunctionIdListLength; i++)
                {
                    if (uiInfo.GetDimondTabFunctionIdList(i) != -1)
                    {
                        isHasFirstItem = true;
                        break;
                    }
                }
            }
            if (!isHasFirstItem)
            {
                if (functionInfoBase.MFId >= (int)EMissionFlagId.EId_Range_Start && functionInfoBase.MFId <= (int)EMissionFlagId.EId_Range_End)
                {
                    if (functionInfoBase.IsShowNewIcon && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)functionInfoBase.MFId))
                    {
                        CG_CancelNewIcon_Ask msgRef = new CG_CancelNewIcon_Ask();
                        msgRef.MFId = functionInfoBase.MFId;
                        NetworkSystem.Instance.SendMessage(msgRef);
                        if (m_NewIcon.activeSelf) m_NewIcon.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Inside a copy map, an urgent-task copy scene blocks UI 128 with a tip. In every other case
    /// UI 128 opens with OnShowTowerPanel as its callback.
    /// </summary>
    private void ShowTongTianTa() 
    {
        if (GameManager.gameManager.CheckIsSceneCopyMap())
        {
            FB_CopySceneLimit copyData = FB_CopySceneLimitProvider.Instance.GetDataById(GameManager.gameManager.PlayerDataPool.CopySceneId);
            if (copyData.CopySceneType == (int)ECopySceneType.ECopySceneType_UrgentTask)
            {
                MessageTipManager.ShowTips(StrDictionaryKey.EKey_DashMotivateSys_UrgentFuBen);
                return;
            }
            else {
                UIManager.ShowUI(128, OnShowTowerPanel);
            }
        }
        else
        {
            UIManager.ShowUI(128, OnShowTowerPanel);
        }
    }

    /// <summary>
    /// After the panel opens, the tower guide event fires only while the player is in that guide.
    /// </summary>
    private void OnShowTowerPanel(bool bSuccess, object[] param) {
        if (GameManager.gameManager.PlayerDataPool.IsOnTowerGuide)
        {
            CEventManager.Instance.FireEvent(EEventType.Event_FirstFunOpenTower);
        }
    }

    /// <summary>
    /// Callback for the ChenHaoFuli UIs. It forwards the position passed to ShowUI as
    /// Event_FuLiPos, and it expects that position to be a Vector3 at param[0].
    /// </summary>
    void MoveTipPos(bool bSuccess,object[] param)
    {
        CEventManager.Instance.FireEvent<Vector3>(EEventType.Event_FuLiPos, (Vector3)param[0]);
    }

    /// <summary>
    /// Compares only x and z, because the target takes the player's own y. For example, the player
    /// at (10, 5, 10) and the NPC at (30, 25) are 25 apart, which is under 30, so the result is
    /// true.
    /// </summary>
    private bool IsNearByPvpNpc(int sceneId, float x, float z) 
    {
        if (sceneId != GameManager.gameManager.RunningScene) return false;
        Obj_MainPlayer myPlayer = Singleton<ObjManager>.GetInstance().MainPlayer;
        float dis = Vector3.Distance(myPlayer.Position, new Vector3(x, myPlayer.Position.y, z));
        return dis < 30.0F;
    }

    /// <summary>
    /// Looks up the activity row again when the player confirms and builds an auto-search path to
    /// its NPC, using the scene-change type set below.
    /// </summary>
    private void ConfirmAutoPathToPvPNpc() 
    {
        var pvpItem = FB_ActivityBaseProvider.Instance.GetDataById(PvPContestData.PVP_ACTIVITY_BASE_ID);
        AutoSearchPoint point = new AutoSearchPoint(pvpItem.TargetNpcSceneID, pvpItem.TargetNpcPosX, pvpItem.TargetNpcPosZ);
        point.ChangeSenceType = (int)EMissionChangeScene.EMissionChangeScene_SuDiSuo;
        GameManager.gameManager.AutoSearch.BuildPath(point, true);
    }

    /// <summary>
    /// Returns false until the function-open bit is set. Classes are then walked in table order,
    /// and the walk stops at the first class whose predecessor's reward is not yet activated.
    /// </summary>
    public bool IsShenQiRenZhuRed()
    {
        if (!BitOperator.GetBitFlag(GameManager.gameManager.PlayerDataPool.FunctionOpen, (int)EFunctionOpenIndex.EBit_EFunctionOpen_EquipWash_ZiLinHuPo))
        {
            return false;
        }
        bool bIsShow = false;
        List<FB_ShenQiRenZhuClass> classList = FB_ShenQiRenZhuClassProvider.Instance.ListData;
        FB_ShenQiRenZhuClass tempData = null;
        for (int i = 0; i < classList.Count; i++)
        {
            // tempData still holds the previous iteration's class here, so the check gates entry
            // into the next class on the previous reward.
            FB_ShenQiRenZhuClass lastData = tempData;
            if (lastData != null && !(GameManager.gameManager.PlayerDataPool.ArtifactData.IsArtifactActivated(lastData.RewardId)))
            {
                break;
            }
            tempData = classList[i];
            if (tempData == null) continue;
            int typeCount = 0;
            int finishedCount = 0;
            for (int j = 0; j < tempData.TypeIdListLength; j++)
            {
                if (tempData.GetTypeIdList(j) == -1)
                {
                    break;
                }
                else
                {
                    FB_ShenQiRenZhuType tempSubData = FB_ShenQiRenZhuTypeProvider.Instance.GetDataById(tempData.GetTypeIdList(j));
                    if (tempSubData == null) continue;
                    typeCount += 1;
                    if (!GameManager.gameManager.PlayerDataPool.ArtifactData.IsArtifactActivated(tempData.RewardId))
                    {
                        // The type ID picks both the mission data slot and the bit. For example,
                        // ID 305 reads slot EMDId_Hidden_Range_Start + 2 and tests bit 5.
                        int nMissionData = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((int)EMissionDataId.EMDId_Hidden_Range_Start + tempSubData.ID / 100 - 1);
                        if (BitOperator.GetBitFlag(nMissionData, tempSubData.ID % 10))
                        {
                            finishedCount += 1;
                        }
                        else
                        {                            
                            // Each unfinished type assigns the condition result to bIsShow, so a
                            // later type in the list replaces an earlier type's result.
                            bIsShow = ArtifactData.CheckArtifactConditionOK(tempSubData.GoalType, tempSubData.GoalNum, tempSubData.Param);
                        }
                    }
                }
            }

            // A class whose counted types are all finished sets the result to true. That also
            // happens when no type row was found at all, since 0 equals 0.
            if (typeCount == finishedCount)
            {
                bIsShow = true;
            }
        }
        return bIsShow;
    }

    //新服冲级
    public bool IsLevelUpGift()
    {
        // Returns true when any level-gift activity the player's level has unlocked still has a
        // gift to claim. For such a gift the player's level is high enough, its bit in the taken
        // mask is clear, and its claim limit is -1 or not yet reached.
        bool IsShow = false;
        List<FB_OperationActivityList> activityList = FB_OperationActivityListProvider.Instance.ListData;
        for (int i = 0; i < activityList.Count; i++)
        {
            FB_OperationActivityList tempData = activityList[i];
            if (GameManager.gameManager.PlayerDataPool.AttrData.Level < tempData.OpenLevel) {
            }
            else if (tempData.GiftType == 1)
            {
                // Bit j of this mission data marks gift j as taken. Here j is the gift's position
                // among the type-1 gifts in table order, so reordering the gift table shifts which
                // bit each gift uses.
                int takenGiftBits = GameManager.gameManager.MissionManager.Missions.GetMissionDataById((int)EMissionDataId.EId_LvlGift_Gift);
                // The filtered list is borrowed from a pool and handed back after the scan. The
                // early break in the loop below still reaches the recycle call.
                List<FB_OperationActivityGift> datalist = MyListPool<FB_OperationActivityGift>.Get();
                List<FB_OperationActivityGift> itemList = FB_OperationActivityGiftProvider.Instance.ListData;

                //STEP---------获取当前等级礼包的个数---------
                for (int j = 0; j < itemList.Count; j++)
                {
                    FB_OperationActivityGift itemData = itemList[j];
                    if (tempData.GiftType == itemData.Type)
                    {
                        datalist.Add(itemData);
                    }
                }

                for (int j = 0; j < datalist.Count; j++)
                {
                    if (GameManager.gameManager.PlayerDataPool.AttrData.Level >= datalist[j].Param && !BitOperator.GetBitFlag(takenGiftBits, j)
                        && (datalist[j].NumLimit == -1 || GameManager.gameManager.PlayerDataPool.GetLvlGiftLimit(j) < datalist[j].NumLimit))
                    {
                        IsShow = true;
                        break;
                    }
                }

                //结束处理
                MyListPool<FB_OperationActivityGift>.Recycle(datalist);
            }
        }
        return IsShow;
    }

    /// <summary>
    /// First-reveal animation. The icon and its effect are moved under the FirstOpenIcon tween
    /// while the regular open tween and name label are hidden, and FirstOpenTweenOver puts them
    /// back.
    /// </summary>
    public void PlayFirstShowTween()
    {
        m_EffectIconTr.parent = m_FirstOpenTwennScale.transform;
        m_MenuIcon.transform.parent = m_FirstOpenTwennScale.transform;
        m_FirstOpenTwennScale.ResetToBeginning();
        m_FirstOpenTwennScale.PlayForward();
        // The finish callback is set after PlayForward. It must be in place before the 0.1 s scale
        // tween ends, which it is, because this runs in the same frame.
        m_FirstOpenTwennScale.SetOnFinished(FirstOpenTweenOver);
        m_OpenTweenScale.gameObject.SetActive(false);
        m_NameLabelSp.gameObject.SetActive(false);
        // Turning the icon off and on right after reparenting makes it refresh under its new
        // parent.
        m_MenuIcon.gameObject.SetActive(false);
        m_MenuIcon.gameObject.SetActive(true);

        // The reveal effect is attached to the entry itself and passes 3000 as its last argument,
        // where the other CreateEffect calls pass -1.
        EffectManager.Instance.CreateEffect("WSUIeffect/WS_UI_GNKQ_01", gameObject, 0, "WS_UI_GNKQ_01", 3000);
    }

    /// <summary>
    /// Reverses PlayFirstShowTween: the label and open tween are shown again, and the icon and
    /// effect move back under m_OpenTweenScale so OnOpen animates them once more.
    /// </summary>
    void FirstOpenTweenOver()
    {
        m_NameLabelSp.gameObject.SetActive(true);
        m_OpenTweenScale.gameObject.SetActive(true);
        m_EffectIconTr.parent = m_OpenTweenScale.transform;
        m_MenuIcon.transform.parent = m_OpenTweenScale.transform;
        m_MenuIcon.gameObject.SetActive(false);
        m_MenuIcon.gameObject.SetActive(true);
    }

        /// <summary>
        /// Entry IDs whose clicks are ignored while Utils.IsInOtherWorld(true) holds.
        /// ItemBtnOnClick checks this before any type handling.
        /// </summary>
        int[] XianYuLimitID = { 1, 4, 5, 6, 9, 18, 51 };
}
