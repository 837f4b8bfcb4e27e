/*
 * Drives one entry of the top-left game menu. Awake binds widgets from the inspector lists and
 * registers event handlers, and InitItem then styles the entry from an FB_TopLeftMenu row. Entries
 * of type -1 act as the shrink/expand toggle, which broadcasts the menu open and close events that
 * every entry hears; entries of type 0 open a UI window when clicked. Per-entry state decides the
 * red point on the collapsed toggle, the one-time special effects and the "new" badge, all
 * recomputed from config tables and mission flags. The event handlers read m_Data, so InitItem has
 * to have run before those events fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Shark;
using UnityEngine;

public class TopLeftGameMenuItem : ComponentBase
{
    /// <summary>
    /// Compared against m_Data.Type; any other type value makes a click do nothing beyond the
    /// ID-specific handling that follows the switch.
    /// </summary>
    enum EMenumType
    {
        Type_Invalid = -1,
        Type_ShowUI = 0
    }

    private UISprite m_MenuIcon;
    private GameObject m_ShrinkBtn;
    private GameObject m_RedPoint;
    private GameObject m_EffectRoot;

    private GameObject m_QiPao;
    private UILabel mQiPaoLab;

    private TweenAlpha m_TweemAlpha;

    private UISprite m_NameLabelSp;

    private TweenPosition m_TweenPosition;

    private GameObject m_NewIcon;

    /// <summary>
    /// Meaningful only for the toggle entry: true means the menu is expanded and the shrink button
    /// is rotated 180 degrees.
    /// </summary>
    private bool m_IsOpen = true;

    /// <summary>
    /// Holds a pending red point for the toggle: while the menu is expanded the point stays hidden,
    /// and this flag decides whether it appears once the menu collapses.
    /// </summary>
    private bool m_bShouSuoRedPoint = false;

    public TweenPosition TweenPosition
    {
        get { return m_TweenPosition; }
    }

    private FB_TopLeftMenu m_Data;

    public FB_TopLeftMenu MenuData
    {
        get { return m_Data; }
    }

    /// <summary>
    /// Read as a two-digit layout code: the tens digit selects the row (1 or 2) and the units digit
    /// the position, used by OnClose and OnOpen to place and stagger the tweens.
    /// </summary>
    public int Index { get; set; }

    private Vector3 m_OpenRotate;
    private Vector3 m_CloseRotate;

    private GameObject m_EffectIcon;
    private Transform m_EffectIconTr;

    private TweenPosition m_OpenTweenPos;
    private TweenAlpha m_OpenTweenAlpha;
    private TweenScale m_OpenTweenScale;

    private TweenScale m_FirstOpenTwennScale;

    private UIButton m_MenuBtn;

    private GameObject m_100ZheKouTitle;

    /// <summary>
    /// Calls OnEnable explicitly so the three event handlers are registered as soon as the entry
    /// wakes; OnDestroy is where they are removed.
    /// </summary>
    public override void Awake()
    {
        InitAttr();

        InitInspector();

        OnEnable();
    }

    public override void OnEnable()
    {
        CEventManager.Instance.RegisterEvent<bool>(EEventType.Event_ControlMenuEffect, ControlEffect);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnLeftMenuClose, OnCloseMenu);
        CEventManager.Instance.RegisterEvent(EEventType.Event_OnLeftMenuOpen, OnOpenMenu);
    }

    public override void OnDestroy()
    {
        CEventManager.Instance.UnRegisterEvent<bool>(EEventType.Event_ControlMenuEffect, ControlEffect);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnLeftMenuClose, OnCloseMenu);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_OnLeftMenuOpen, OnOpenMenu);
    }

    //初始变量属性
    private void InitAttr()
    {
        m_OpenRotate = new Vector3(0, 0, 180);
        m_CloseRotate = new Vector3(0, 0, 0);
        m_IsOpen = true;
    }

    private void InitInspector()
    {
        // The list order is a fixed contract with the prefab: at least 12 game objects and one
        // label are needed, or indexing throws. Index 6 carries both close tweens and index 9 all
        // three open tweens.
        AttributeList attr = GetAttrList();

        List<GameObject> lstGameObj = attr.m_lstGameObj;
        m_MenuIcon = lstGameObj[0].GetComponent<UISprite>();

        m_ShrinkBtn = lstGameObj[1];
        m_RedPoint = lstGameObj[2];
        m_EffectRoot = lstGameObj[3];
        m_NewIcon = lstGameObj[4];

        m_QiPao = lstGameObj[5];

        m_TweemAlpha = lstGameObj[6].GetComponent<TweenAlpha>();
        m_TweenPosition = lstGameObj[6].GetComponent<TweenPosition>();
        
        m_NameLabelSp = lstGameObj[7].GetComponent<UISprite>();

        m_EffectIcon = lstGameObj[8];

        m_EffectIconTr = m_EffectIcon.transform;

        m_OpenTweenPos = lstGameObj[9].GetComponent<TweenPosition>();
        m_OpenTweenAlpha = lstGameObj[9].GetComponent<TweenAlpha>();
        m_OpenTweenScale = lstGameObj[9].GetComponent<TweenScale>();

        m_100ZheKouTitle = lstGameObj[10];

        m_FirstOpenTwennScale = lstGameObj[11].GetComponent<TweenScale>();
        List<UILabel> lstLabel = attr.m_lstLabel;

        mQiPaoLab = lstLabel[0];

        // Clearing onClick first means ItemBtnOnClick is the only click handler, even if this
        // setup runs again.
        m_MenuBtn = gameObject.GetComponent<UIButton>();
        m_MenuBtn.onClick.Clear();
        m_MenuBtn.onClick.Add(new EventDelegate(ItemBtnOnClick,gameObject));
    }

    /// <summary>
    /// Menu IDs whose clicks are ignored while Utils.IsInOtherWorld() returns true.
    /// </summary>
    private int[] XianYuLimitID = new int[]{1,4,5,6,9,18,51};

    /// <summary>
    /// bIsOpen is used only by the toggle entry. The method styles the entry, then handles the two
    /// effect-bearing IDs, and finally resolves the "new" badge; several early returns skip the
    /// badge step and leave the badge in its previous state.
    /// </summary>
    public void InitItem(FB_TopLeftMenu vData, bool bIsOpen = true)
    {
        bool isEffectAndUIPointNeedControl = false;
        
        m_Data = vData;

        gameObject.name = vData.Name;

        //设置不同的样式
        if (m_Data.Type == (int)EMenumType.Type_Invalid)
        {
            m_MenuBtn.ClickTime = 0.2f;

            m_IsOpen = bIsOpen;   

            if(!m_ShrinkBtn.activeSelf)
                m_ShrinkBtn.SetActive(true);
            // The open state is mirrored by rotation: 180 degrees on Z when expanded, 0 when
            // collapsed, matching what ItemBtnOnClick sets.
            m_ShrinkBtn.transform.eulerAngles = m_IsOpen ? m_OpenRotate : m_CloseRotate;
        }
        else
        {
            m_MenuBtn.ClickTime = 0.05f;

            if (!m_MenuIcon.gameObject.activeSelf)
                m_MenuIcon.gameObject.SetActive(true);
            m_MenuIcon.spriteName = m_Data.Icon;

            m_NameLabelSp.spriteName = m_Data.NameLabel;

            if (m_Data.ID == 52)
            {                
                UIManager.SetMainUIIcon(m_MenuIcon,m_Data.Icon,1);             
                UIManager.SetMainUIIcon(m_NameLabelSp,m_Data.NameLabel,1);
            }
            else
            {
                UIManager.SetMainUIIcon(m_MenuIcon,m_Data.Icon,0);
                UIManager.SetMainUIIcon(m_NameLabelSp,m_Data.NameLabel,0);
            }
        }

        // Param 1 equal to 0 asks for the effect to be shown; only the KaiFuPaiHang and
        // FirstRechargeNew entries react, through ControlEffect.
        if (vData.GetParamList(1) == 0)
        {
            ControlEffect(true);
        }
        else
        {
            ControlEffect(false);
        }

        // Until the player has clicked this entry, its effect is switched back on while IsOpenRank
        // holds. The sprite is cleared because an animated effect stands in for the icon.
        if (vData.ID == (int)EFunctionType.EFunctionType_KaiFuPaiHang)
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
                //如果没特效，创建特效
                EffectManager.Instance.CreateEffect("WSUIEffect/WS_UI_tbani_KFHD_01", m_EffectIcon, 0, "WS_UI_tbani_KFHD_01");
                if (!m_EffectIcon.activeSelf)
                    m_EffectIcon.SetActive(true);
            }

            // This branch takes the badge from function row 522 instead of the generic lookup
            // below. If that row is missing, the method returns before any badge logic; if its
            // MFId lies outside the flag range, the badge is left untouched.
            FB_FunctionBase functionInfoBase = FB_FunctionBaseProvider.Instance.GetDataById(522);
            if(functionInfoBase == null){
                return;
            }

            isEffectAndUIPointNeedControl = true;

            if (functionInfoBase.MFId >= (int)EMissionFlagId.EId_Range_Start && functionInfoBase.MFId <= (int)EMissionFlagId.EId_Range_End)
            {
                if (functionInfoBase.IsShowNewIcon && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)functionInfoBase.MFId))
                {
                    if (!m_NewIcon.activeSelf)
                        m_NewIcon.SetActive(true);
                }
                else
                {
                    if (m_NewIcon.activeSelf) m_NewIcon.SetActive(false);
                }
            }
        }

        // Unlike KaiFuPaiHang, this branch does not set isEffectAndUIPointNeedControl, so the
        // generic badge logic below still runs for this entry.
        if (vData.ID == (int)EFunctionType.EFunctionType_FirstRechargeNew)
        {
            m_MenuIcon.spriteName = null;

            if (!m_IsInitEffect)
            {
                m_IsInitEffect = true;
                //如果没特效，创建特效
                EffectManager.Instance.CreateEffect("WSUIEffect/WS_UI_tbani_SC_01", m_EffectIcon, 0, "WS_UI_tbani_SC_01");
                if (!m_EffectIcon.activeSelf)
                    m_EffectIcon.SetActive(true);
            }

            if (!GameManager.gameManager.PlayerDataPool.IsOpenRechargeNew)
            {
                ControlEffect_FirstRechargeNew(true);
            }
        }

        if (isEffectAndUIPointNeedControl)
            return;

        FB_FunctionBase firstFunctionBase = null;
        bool isHasFirstItem = false;
        bool isShowNewIcon = false;

        //通过UIInfo找对应的首条子项
        FB_UIInfo uiInfo = FB_UIInfoProvider.Instance.GetDataById(vData.UIInfo);
        if (uiInfo != null)
        {
            for (int i = 0; i < uiInfo.DimondTabFunctionIdListLength; i++)
            {
                //钻石任务的  第一条 id不是-1，说明第一条想要显示的信息由子项决定而不是左侧第一级菜单选单项
                if (uiInfo.GetDimondTabFunctionIdList(i) != -1)
                {
                    isHasFirstItem = true;
                    firstFunctionBase = FB_FunctionBaseProvider.Instance.GetDataById(uiInfo.GetDimondTabFunctionIdList(i));
                    if (firstFunctionBase == null)
                        continue;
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
            if (vData.FunctionBaseID != -1)
            {
                FB_FunctionBase functionBase = FB_FunctionBaseProvider.Instance.GetDataById(vData.FunctionBaseID);
                // A missing function row stops the method before the badge is set, so the badge
                // keeps its previous state.
                if(functionBase == null)
                    return;
                if (functionBase.MFId >= (int)EMissionFlagId.EId_Range_Start && functionBase.MFId <= (int)EMissionFlagId.EId_Range_End)
                {
                    isShowNewIcon = functionBase.IsShowNewIcon && GameManager.gameManager.MissionManager.Missions.GetMissionFlagById((EMissionFlagId)functionBase.MFId);
                }
            }
            else
                m_NewIcon.SetActive(false);
        }

        m_NewIcon.SetActive(isShowNewIcon);

        // ID 50 overrides the badge from the Monday lucky-draw table: it shows if any row has its
        // ShowNewMDId in range, an UnlockLevel at or below the player level, and mission data
        // still 0. Example: level 30 with a row unlocking at 25 and data 0 turns it on.
        if (vData.ID == 50)
        {
            isShowNewIcon = false;
            List<FB_MondayLuckDrawItem> fbMondayLuckDrawItemList = FB_MondayLuckDrawItemProvider.Instance.ListData;
            for (int i = 0; i < fbMondayLuckDrawItemList.Count; i++)
            {
                if (fbMondayLuckDrawItemList[i].ShowNewMDId >= (int)EMissionDataId.EMDId_Range_Need_Start && fbMondayLuckDrawItemList[i].ShowNewMDId <= (int)EMissionDataId.EMDId_Range_Need_End)
                {
                    if (GameManager.gameManager.PlayerDataPool.AttrData.Level >= fbMondayLuckDrawItemList[i].UnlockLevel)
                    {
                        if (GameManager.gameManager.MissionManager.Missions.GetMissionDataById((EMissionDataId) fbMondayLuckDrawItemList[i].ShowNewMDId) == 0)
                        {
                            isShowNewIcon = true;
                        }
                    }
                }
            }

            m_NewIcon.SetActive(isShowNewIcon);
        }
    }

    /// <summary>
    /// Handler for Event_ControlMenuEffect; entries other than the two effect-bearing IDs ignore
    /// it.
    /// </summary>
    private void ControlEffect(bool bIsShow)
    {
        if (m_Data.ID == (int)EFunctionType.EFunctionType_KaiFuPaiHang)
        {
            ControlEffect_KaiFuPaiHang(bIsShow);
        }
        else if (m_Data.ID == (int)EFunctionType.EFunctionType_FirstRechargeNew)
        {
            ControlEffect_FirstRechargeNew(bIsShow);
        }
    }



    /// <summary>
    /// Fades out and slides 60 units right over 0.1 s. For tens digit 1 or 2 the start x is -58 per
    /// units digit, keeping the current y; any other tens digit starts from the origin. Example:
    /// Index 13 gives from.x -174 and to.x -114.
    /// </summary>
    public void OnClose()
    {
        m_TweemAlpha.from = 1;
        m_TweemAlpha.to = 0;
        m_TweemAlpha.duration = 0.1f;
        m_TweemAlpha.PlayForward();

        Vector3 from = Vector3.zero;

        Vector3 ori = transform.localPosition;

        if (Index / 10 == 1)
            from = new Vector3(-1 * (Index % 10) * 58, ori.y, 0);
        else if (Index / 10 == 2)
            from = new Vector3(-1 * (Index % 10) * 58, ori.y, 0);

        Vector3 to = new Vector3(from.x + 60, from.y, from.z);
        m_TweenPosition.from = from;
        m_TweenPosition.to = to;
        m_TweenPosition.duration = 0.1f;
        m_TweenPosition.PlayForward();
    }

    /// <summary>
    /// Reverses the close tweens, with alpha set to 1→1 so the entry stays opaque, then replays the
    /// open tweens staggered by position. The delay is 0.01 + 0.07 × max(units - 2, 0), so Index 15
    /// waits 0.22 s and units 0 to 2 all wait 0.01 s.
    /// </summary>
    public void OnOpen()
    {
        m_TweenPosition.duration = 0.1f;
        m_TweenPosition.PlayReverse();

        m_TweemAlpha.from = 1f;
        m_TweemAlpha.to = 1f;
        m_TweemAlpha.PlayReverse();

        int tempIndex = Index % 10 - 2;
        if (tempIndex <= 0)
        {
            tempIndex = 0;
        }

        float delay = 0.01f + tempIndex * 0.07f;

        m_OpenTweenPos.delay = delay;
        m_OpenTweenAlpha.delay = delay;
        m_OpenTweenScale.delay = delay;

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
    /// The bubble text is looked up from the dictionary ID in param 2 and refreshed only when the
    /// bubble is shown.
    /// </summary>
    public void SetQiPao(bool state)
    {
        if (!(m_QiPao.activeSelf == state))
            m_QiPao.SetActive(state);

        if (state)
        {
            mQiPaoLab.text = StrDictionary.GetClientDictionaryString(m_Data.GetParamList(2));
        }
    }

    /// <summary>
    /// Moves the icon and the effect icon under the first-open scale node for the first-show
    /// animation, hiding the name and the regular open-scale node meanwhile. FirstOpenTweenOver,
    /// set as the finish callback, moves them back under m_OpenTweenScale and re-shows the hidden
    /// parts.
    /// </summary>
    public void PlayFirstShowTween()
    {

        m_EffectIconTr.parent = m_FirstOpenTwennScale.transform;
        m_MenuIcon.transform.parent = m_FirstOpenTwennScale.transform;
        m_FirstOpenTwennScale.ResetToBeginning();
        m_FirstOpenTwennScale.PlayForward();
        m_FirstOpenTwennScale.SetOnFinished(FirstOpenTweenOver);
        
        m_OpenTweenScale.gameObject.SetActive(false);
        m_NameLabelSp.gameObject.SetActive(false);
        m_MenuIcon.gameObject.SetActive(false);
        m_MenuIcon.gameObject.SetActive(true);
        
        
        EffectManager.Instance.CreateEffect("WSUIeffect/WS_UI_GNKQ_01", gameObject, 0, "WS_UI_GNKQ_01", 3000);
    }

    private void FirstOpenTweenOver()
    {
        
        m_NameLabelSp.gameObject.SetActive(true);
        m_OpenTweenScale.gameObject.SetActive(true);
        m_EffectIconTr.parent = m_OpenTweenScale.transform;      
        m_MenuIcon.transform.parent = m_OpenTweenScale.transform;
        m_MenuIcon.gameObject.SetActive(false);
        m_MenuIcon.gameObject.SetActive(true);
    }

    /// <summary>
    /// Truncates the server open date to midnight and adds 6 days. CurServerTime is multiplied by
    /// 10000 to make DateTime ticks, so it is taken as milliseconds. Because the (int) cast
    /// truncates, a gap of -0.5 days still counts as 0 and returns true; from -1 day on, only
    /// CheckKaiFuPaiHang can keep it open.
    /// </summary>
    private bool IsOpenRank()
    {
        DateTime openDate = new DateTime(GameManager.gameManager.ServerCfg.ServerOpenDate.Year,
            GameManager.gameManager.ServerCfg.ServerOpenDate.Month, GameManager.gameManager.ServerCfg.ServerOpenDate.Day);
        openDate = openDate.AddDays(6);

        DateTime curTime = new DateTime(ServerTimeHelper.CurServerTime * 10000);

        if ((int)(openDate - curTime).TotalDays >= 0)
        {
            return true;
        }

        if (GameManager.gameManager.UpAndRedPointManager.CheckKaiFuPaiHang())
        {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// The effect shows only if it is requested and the player has not yet clicked this entry.
    /// </summary>
    private void ControlEffect_KaiFuPaiHang(bool bIsShow)
    {
        bool isOpen = bIsShow && !GameManager.gameManager.PlayerDataPool.IsOpenKaiFuPaiHang;
        UIChecker.SetActive(m_EffectRoot, isOpen);
    }

    private void ControlEffect_FirstRechargeNew(bool bIsShow)
    {
        bool isOpen = bIsShow && !GameManager.gameManager.PlayerDataPool.IsOpenRechargeNew;
        UIChecker.SetActive(m_EffectRoot, isOpen);
    }

    /// <summary>
    /// On an expanded toggle the point is only remembered, to appear at collapse. On other entries
    /// it is shown when hidden; the pending flag set there is read only by toggle entries.
    /// </summary>
    public void SetRedPointTrue()
    {
        if (m_Data.Type == (int) EMenumType.Type_Invalid && m_IsOpen)
        {
            m_bShouSuoRedPoint = true;
            return;
        }
        if (!m_RedPoint.activeSelf)
        {
            m_bShouSuoRedPoint = true;
            SetShowRedPoint(true);
        }
    }

    /// <summary>
    /// The pending flag is cleared only when the point is visible, so a point remembered on an
    /// expanded toggle survives this call.
    /// </summary>
    public void SetRedPointFalse()
    {
        if (m_RedPoint.activeSelf)
        {
            m_bShouSuoRedPoint = false;
            SetShowRedPoint(false);
        }
    }

    private void SetShowRedPoint(bool isShow)
    {
        if (m_RedPoint == null)
            return;
        m_RedPoint.SetActive(isShow);
    }

    /// <summary>
    /// Collapsing shows any remembered red point on the toggle; non-toggle entries ignore this
    /// event.
    /// </summary>
    public void OnCloseMenu()
    {
        if (m_Data.Type == (int) EMenumType.Type_Invalid)
        {
            m_IsOpen = false;
            SetShowRedPoint(m_bShouSuoRedPoint);
        }
    }

    /// <summary>
    /// Expanding always hides the toggle's red point without clearing the pending flag, so it
    /// reappears on the next collapse.
    /// </summary>
    private void OnOpenMenu()
    {
        if (m_Data.Type == (int) EMenumType.Type_Invalid)
        {
            m_IsOpen = true;
            SetShowRedPoint(false);
        }
    }

    /// <summary>
    /// Returns before any work if InitItem has not supplied data, or for restricted IDs while in
    /// the other world. After the type-specific action it marks effects as seen and may clear the
    /// "new" badge on the server.
    /// </summary>
    public void ItemBtnOnClick(GameObject go)
    {
        if (m_Data == null)
            return;

        if (XianYuLimitID.Contains(m_Data.ID))
        {
            if(Utils.IsInOtherWorld())
            {
                return;
            }
        }

        switch (m_Data.Type)
        {
            case (int) EMenumType.Type_Invalid:
            {
                // The toggle updates its own rotation, state and red point before broadcasting, so
                // the other entries react to a state that is already consistent.
                if (m_IsOpen)
                {
                    m_ShrinkBtn.transform.eulerAngles = m_CloseRotate;
                    m_IsOpen = false;
                    SetShowRedPoint(m_bShouSuoRedPoint);
                    CEventManager.Instance.FireEvent(EEventType.Event_OnLeftMenuClose);
                }
                else
                {
                    m_ShrinkBtn.transform.eulerAngles = m_OpenRotate;
                    m_IsOpen = true;
                    SetShowRedPoint(false);
                    CEventManager.Instance.FireEvent(EEventType.Event_OnLeftMenuOpen);
                }
            }
                break;
            case (int) EMenumType.Type_ShowUI:
            {
                if (m_Data.UIInfo != -1)
                {
                    UIOfflineReward.showInfo = true;

                    UIManager.ShowUI(m_Data.UIInfo);
                }
            }
                break;
        }

        //新手特效
        if (m_Data.ID == (int)EFunctionType.EFunctionType_KaiFuPaiHang)
        {
            //点击开服排行后，特效消失
            GameManager.gameManager.PlayerDataPool.IsOpenKaiFuPaiHang = true;
            ControlEffect_KaiFuPaiHang(false);
        }
        
        if (m_Data.ID == (int)EFunctionType.EFunctionType_FirstRechargeNew)
        {
            GameManager.gameManager.PlayerDataPool.IsOpenRechargeNew = true;
            ControlEffect_FirstRechargeNew(false);
        }

        // The server is told to cancel the "new" mark only when the entry has no sub-items and its
        // own flag is set; badges driven by sub-items are left alone. A missing function row ends
        // the click handling here.
        if (m_Data.FunctionBaseID != -1)
        {
            FB_FunctionBase functionInfoBase =
                FB_FunctionBaseProvider.Instance.GetDataById(m_Data.FunctionBaseID);
            if(functionInfoBase == null){
                return;
            }
            bool isHasFirstItem = false;

            //通过UIInfo找对应的首条子项
            FB_UIInfo uiInfo = FB_UIInfoProvider.Instance.GetDataById(m_Data.UIInfo);
            if (uiInfo != null)
            {
                for (int i = 0; i < uiInfo.DimondTabFunctionIdListLength; i++)
                {
                    //钻石任务的  第一条 id不是-1，说明第一条想要显示的信息由子项决定而不是左侧第一级菜单选单项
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
                        CG_CancelNewIcon_Ask sendMsg = new CG_CancelNewIcon_Ask();
                        sendMsg.MFId = functionInfoBase.MFId;
                        NetworkSystem.Instance.SendMessage(sendMsg);
                        if (m_NewIcon.activeSelf)
                            m_NewIcon.SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Guards effect creation in InitItem so repeated calls create the animated effect only once
    /// per entry.
    /// </summary>
    private bool m_IsInitEffect = false;
}
