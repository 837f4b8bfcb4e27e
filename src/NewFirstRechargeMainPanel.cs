/*
 * Hosts three first-recharge tier pages behind a right-hand diamond tab bar and keeps each tab's
 * red point in step with the player's recharge total and claim flags. GetTabBtns serves as the
 * setup path: it binds the title and tabs, picks the starting tab, refreshes the red points and
 * calls OnEnable. Selecting a tab records that tier's gift record id in the player data pool
 * before activating its page. Each page is built as a NewFirstRechargePanel. Red points refresh
 * whenever Event_NewFirstSwitchTab fires.
 */
using UnityEngine;
using Shark;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class NewFirstRechargeMainPanel : PopUIControl
{
    NewFirstRechargePanel m_Recharge1Panel;
    NewFirstRechargePanel m_Recharge2Panel;
    NewFirstRechargePanel m_Recharge3Panel;

    enum TabType
    {
        Recharge1 = 0,
        Recharge2,
        Recharge3,
    }

    UICommonTitle m_title;
    UICommonRightDiamondTabs m_rightTabs;

    const int tabID = 700;

    protected override int SubPanelBaseId { get => (int)SharkUIID.NewFirstRechargeRoot1; }
    protected override bool IsCommonTabs
    {
        get
        {
            return true;
        }
    }
    protected override void GetTabBtns()
    {
        MainPanel = transform.Find("MainPanel");
        InitInspector();
        Start();
        UpdateRedPoint();
        OnEnable();
    }

    private void InitInspector()
    {
        AttributeList tList = GetAttrList();
        List<GameObject> mObj = tList.m_lstGameObj;
        m_title = this.CheckAndAddComp<UICommonTitle>(mObj[0]);
        m_rightTabs = this.CheckAndAddComp<UICommonRightDiamondTabs>(mObj[1]);

        m_title.Init((int)SharkUIID.NewFirstRechargeMainPanel, true, true);
        m_title.SetMoney(MONEYTYPE.CurMoney, MONEYTYPE.CoinBind, MONEYTYPE.CurMoneyBind);
        m_rightTabs.InitTabs(m_title);
    }

    protected override void RegisterEvent()
    {
        CEventManager.Instance.RegisterEvent<int>(EEventType.Event_OnDiamondTabSelect, SwitchTab);
        CEventManager.Instance.RegisterEvent(EEventType.Event_NewFirstSwitchTab, UpdateRedPoint);
    }

    protected override void UnRegisterEvent()
    {
        CEventManager.Instance.UnRegisterEvent<int>(EEventType.Event_OnDiamondTabSelect, SwitchTab);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_NewFirstSwitchTab, UpdateRedPoint);
    }

    void Start()
    {
        // Only the last decimal digit of the cached value is used, so 12 selects tab 2. A negative
        // cache such as -1 keeps its sign under C# %, so it falls back to the first tab. Digits 3
        // to 9 reach SwitchTab and match none of its cases.
        int tabIndex = UIManager.GetCacheUIInfo() % 10;
        if (tabIndex >= 0)
        {
            SwitchTab(tabIndex);
        }
        else
        {
            SwitchTab((int)TabType.Recharge1);
        }
    }

    protected override void InitPageOfCommond(int nIndex, GameObject go)
    {
        // A page with no object is skipped and its index is not cached.
        if (go == null) return;

        switch (nIndex)
        {
            case 0:
                m_Recharge1Panel = this.CheckAndAddComp<NewFirstRechargePanel>(go, false);
                m_Recharge1Panel.ProcessInit(null);
                AddCompentList(m_Recharge1Panel);
                break;
            case 1:
                m_Recharge2Panel = this.CheckAndAddComp<NewFirstRechargePanel>(go, false);
                m_Recharge2Panel.ProcessInit(null);
                AddCompentList(m_Recharge2Panel);
                break;
            case 2:
                m_Recharge3Panel = this.CheckAndAddComp<NewFirstRechargePanel>(go, false);
                m_Recharge3Panel.ProcessInit(null);
                AddCompentList(m_Recharge3Panel);
                break;
        }

        UIManager.AddCacheUIInfo(nIndex);
    }

    private void UpdateRedPoint()
    {
        m_rightTabs.SetRedPointState((int)TabType.Recharge1, BuyNoGet(TabType.Recharge1));
        m_rightTabs.SetRedPointState((int)TabType.Recharge2, BuyNoGet(TabType.Recharge2));
        m_rightTabs.SetRedPointState((int)TabType.Recharge3, BuyNoGet(TabType.Recharge3));
    }

    private bool BuyNoGet(TabType type)
    {
        // The three tabs map to records 700, 701 and 702; a missing record never shows a red
        // point.
        FB_OperationActivityGift dataById = FB_OperationActivityGiftProvider.Instance.GetDataById(tabID + (int)type);
        if (dataById == null) return false;

        bool reachThreshold = false;
        int totalRecharge = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMD_MONTH_CARD_COST_FOR_RMB);
        // The first tier counts as reached after any recharge. Later tiers need the total to reach
        // the record's Param, so Param 98 with a total of 100 passes.
        if (dataById.ID == tabID)
        {
            reachThreshold = totalRecharge > 0;

        }
        else
        {
            reachThreshold = totalRecharge >= dataById.Param;
        }
        // Claim flags start at bit 1. Recharge2 tests 1 << 2 = 4, so a flag value of 6 (bits 1 and
        // 2) marks tiers one and two as claimed, and this returns false. NewFirstRechargePanel
        // tests the same bit as ID - 699.
        bool reachThresholdAndUnClaimed = reachThreshold && (GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMD_NEW_FIRST_RECHARGE) & (1 << ((int)type + 1))) == 0;

        return reachThresholdAndUnClaimed;
    }

    void SwitchTab(int tabIndex)
    {
        m_rightTabs.SwitchTab(tabIndex);
        // NewFirstRechargePanel.GetTab reads this id in its Awake to pick its gift record, so the
        // id is written before the page is activated.
        GameManager.gameManager.PlayerDataPool.NewFirstTabID = tabID + tabIndex;

        switch ((TabType)tabIndex)
        {
            case TabType.Recharge1:
                SetPanelActiveOfCommond((int)TabType.Recharge1);
                break;
            case TabType.Recharge2:
                SetPanelActiveOfCommond((int)TabType.Recharge2);
                break;
            case TabType.Recharge3:
                SetPanelActiveOfCommond((int)TabType.Recharge3);
                break;
            default:
                break;
        }
    }
}
