/*
 * Renders one first-recharge tier page: the tier's preview model, combat power, artwork and gift
 * items, plus one action button chosen from the player's recharge state. Awake fixes the tier by
 * reading NewFirstTabID from the player data pool, binds the prefab objects and builds the item
 * list, which ends by setting the buttons. Event_NewFirstSwitchTab refreshes the buttons, and
 * Event_NewFirstRechargeUIModelUpdate shows or hides the model. Pay opens the recharge panel; Get
 * sends a reward request for this tier to the server.
 */
using Shark;
using UnityEngine;
using Games.Item;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class NewFirstRechargePanel : ComponentBase
{
    UIGrid m_ItemGrid;
    GameObject m_Item;
    UISprite m_Sprite1;
    UISprite m_Sprite2;
    UILabel m_TipsLabel;
    UIButton m_PayBtn;
    UIButton m_GetBtn;
    GameObject m_HasGotObj;

    private int m_BitNum = 0;
    CombatShow m_Combat;
    GameObject m_GetRedPoint;
    UIModel m_Model;

    /// <summary>
    /// Stays null when NewFirstTabID names no record, and then item and button setup do nothing.
    /// </summary>
    FB_OperationActivityGift vTab = null;
    List<int> ItemList = new List<int>();
    GameObject itemRoot01;

    public override void Awake()
    {
        m_BitNum = Utils.GetBitNumOfItemShowTypeList((int)eModelShowType.PopupItemTip);

        if (itemRoot01 == null) itemRoot01 = UIManager.CreateEmptyNode(gameObject);

        // GetTab must run before InitItemList, and InitInspec must bind the widgets that
        // InitItemList fills.
        GetTab();

        InitInspec();

        InitItemList();

        OnEnable();
    }

    public override void OnEnable()
    {
        CEventManager.Instance.RegisterEvent(EEventType.Event_NewFirstSwitchTab, UpdateBtnState);
        CEventManager.Instance.RegisterEvent<bool>(EEventType.Event_NewFirstRechargeUIModelUpdate, UpdateUIModel);
    }

    public override void OnDisable()
    {
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_NewFirstSwitchTab, UpdateBtnState);
        CEventManager.Instance.UnRegisterEvent<bool>(EEventType.Event_NewFirstRechargeUIModelUpdate, UpdateUIModel);
    }

    /// <summary>
    /// Unregisters the two events on destroy as well as on disable.
    /// </summary>
    public override void OnDestroy()
    {
        OnDisable();
    }

    private void InitInspec()
    {
        AttributeList tList = GetAttrList();
        List<GameObject> mObj = tList.m_lstGameObj;
        m_ItemGrid = mObj[0].GetComponent<UIGrid>();
        m_Item = mObj[1];
        m_Sprite1 = mObj[2].GetComponent<UISprite>();
        m_Sprite2 = mObj[3].GetComponent<UISprite>();
        m_TipsLabel = mObj[4].GetComponent<UILabel>();
        m_PayBtn = mObj[5].GetComponent<UIButton>();
        m_GetBtn = mObj[6].GetComponent<UIButton>();
        m_HasGotObj = mObj[7];
        m_Model = this.CheckAndAddComp<UIModel>(mObj[8]);
        m_Combat = this.CheckAndAddComp<CombatShow>(transform.Find("Combat").gameObject);
        m_GetRedPoint = m_GetBtn.transform.Find("RedPoint").gameObject;

        m_PayBtn.onClick.Add(new EventDelegate(BuyBtnOnclick));
        m_GetBtn.onClick.Add(new EventDelegate(GetBtnOnClick));
    }

    public void GetTab()
    {
        int vTabID = GameManager.gameManager.PlayerDataPool.NewFirstTabID;
        FB_OperationActivityGift vTemp = FB_OperationActivityGiftProvider.Instance.GetDataById(vTabID);
        if (vTemp != null)
        {
            vTab = vTemp;
        }
    }

    private void InitItemList()
    {
        if (vTab == null) return;
        string sprite2Name = "";
        int modelID = -1;
        int powerID = -1;
        // Each known tier maps to its own config ids for model and combat power and its own
        // artwork. Any other id leaves both ids at -1 and an empty sprite name.
        switch (vTab.ID)
        {
            case 700:
                modelID = 2120;
                powerID = 2123;
                sprite2Name = "NewFirstWorld1";
                break;
            case 701:
                modelID = 2121;
                powerID = 2124;
                sprite2Name = "NewFirstWorld2";
                break;
            case 702:
                modelID = 2122;
                powerID = 2125;
                sprite2Name = "NewFirstWorld3";
                break;
            default:
                break;
        }

        FB_ClientConfig clientConfig = FB_ClientConfigProvider.Instance.GetDataById(modelID);
        if (clientConfig != null)
        {
            // The config's Param is used as the character model id.
            FB_CharModel data = FB_CharModelProvider.Instance.GetDataById(clientConfig.Param);
            if (data != null)
            {
                m_Model.ShowUIModel(data.ResPath, data.Id);
            }
        }

        clientConfig = FB_ClientConfigProvider.Instance.GetDataById(powerID);
        if (clientConfig != null)
        {
            m_Combat.SetCombat(clientConfig.Param, false, true);
        }

        m_Sprite2.spriteName = sprite2Name;
        // Hides the items from an earlier build before GetChild hands out objects again.
        NGUITools.HideChildren(m_ItemGrid, itemRoot01);
        CItem cItem = new CItem();
        // The first slot holds the class-specific gift. Its class index uses integer division, so
        // MenPai 30 gives 30 / 10 - 1 = 2.
        int jobGiftId = vTab.GetGiftJobIDList(GameManager.gameManager.PlayerDataPool.AttrData.MenPai / 10 - 1);
        GameObject jobItem = NGUITools.GetChild(m_ItemGrid.gameObject, itemRoot01, m_Item);
        UIItemCtrl uiItem = this.CheckAndAddComp<UIItemCtrl>(jobItem);
        cItem.ItemId = jobGiftId;
        cItem.ItemCount = vTab.GiftJobNum;
        uiItem.ChangeItem(cItem, m_BitNum);
        uiItem.ChangeItem(cItem, m_BitNum);
        uiItem.SetBtnOnClickNoneBtnAndNoneGetPath();
        jobItem.transform.localPosition = new Vector3(0, 0, -1500);
        for (int i = 0; i < vTab.GiftIDListLength; i++)
        {
            // An id or count of -1 marks an empty slot, which gets no item object.
            if (vTab.GetGiftIDList(i) != -1 && vTab.GetGiftNumList(i) != -1)
            {
                GameObject item = NGUITools.GetChild(m_ItemGrid.gameObject, itemRoot01, m_Item);
                UIItemCtrl detailCtrl = this.CheckAndAddComp<UIItemCtrl>(item);
                CItem giftItem = new CItem();
                giftItem.ItemId = vTab.GetGiftIDList(i);
                giftItem.ItemCount = vTab.GetGiftNumList(i);
                detailCtrl.ChangeItem(giftItem, m_BitNum);
                detailCtrl.SetBtnOnClickNoneBtnAndNoneGetPath();
                item.transform.localPosition = new Vector3(0, 0, -1500);
            }
        }
        // Reposition runs only after every item exists, so the grid lays them all out together.
        m_ItemGrid.Reposition();
        
        // Button state is set once here; later changes arrive through Event_NewFirstSwitchTab.
        UpdateBtnState();
    }

    private void UpdateBtnState()
    {
        if (vTab == null) return;
        bool reachThreshold = false;
        // All four widgets are hidden first, so exactly one of Pay, Get with its red point, or
        // already-claimed ends up visible.
        m_PayBtn.gameObject.SetActive(false);
        m_GetBtn.gameObject.SetActive(false);
        m_HasGotObj.gameObject.SetActive(false);
        m_GetRedPoint.gameObject.SetActive(false);

        int totalRecharge = GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMD_MONTH_CARD_COST_FOR_RMB);
        if (vTab.ID == 700)
        {
            reachThreshold = totalRecharge > 0;

        }
        else
        {
            reachThreshold = totalRecharge >= vTab.Param;
        }
        // ID - 699 maps tiers 700, 701 and 702 to bits 1, 2 and 3 of the claim flags, the same
        // bits the main panel tests for red points. For example, tier 701 with flags 2 is reached
        // but unclaimed, since 2 & 4 is 0.
        bool reachThresholdAndUnClaimed = reachThreshold && (GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.EMD_NEW_FIRST_RECHARGE) & (1 << (vTab.ID - 699))) == 0;

        // Below the threshold, Pay shows whatever the claim bit holds.
        if (!reachThreshold)
        {
            m_PayBtn.gameObject.SetActive(true);
        }
        else if (reachThresholdAndUnClaimed)
        {
            m_GetBtn.gameObject.SetActive(true);
            m_GetRedPoint.gameObject.SetActive(true);
        }
        else
        {
            m_HasGotObj.gameObject.SetActive(true);
        }
    }

    private void UpdateUIModel(bool bShow)
    {
        if (m_Model != null)
        {
            m_Model.gameObject.SetActive(bShow);
        }
    }

    private void BuyBtnOnclick()
    {
        // Stores cache values for both panels before RechargePanelNew is shown.
        UIManager.AddCacheUIInfoToUI(UIInfo.NewFirstRechargePanel, 2);
        UIManager.AddCacheUIInfoToUI(UIInfo.RechargePanelNew, 1);

        UIManager.ShowUI(UIInfo.RechargePanelNew, (_, vParamTemp) => 
        {
            // Fires Event_SwitchPanel from ShowUI's callback rather than right away.
            CEventManager.Instance.FireEvent(EEventType.Event_SwitchPanel);
        });
    }

    private void GetBtnOnClick()
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect((int)ESound_Effect_FunctionSpecific.Button_ClickReward, 1.0f);
        if (vTab.ID == -1) return;
        // nParam1 is the same tier number used for the claim bit: 1 to 3 for records 700 to 702.
        int index = vTab.ID - 699;
        CG_RewardType vMsg = new CG_RewardType();
        vMsg.Type = 16;
        vMsg.nParam1 = index;
        NetworkSystem.Instance.SendMessage(vMsg);
    }
}
