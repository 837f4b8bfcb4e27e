/*
 * Drives panel UI 816 for the kind-21 direct-purchase gift. Awake binds the inspector lists and
 * buttons, calls OnEnable, and creates the update timer. OnEnable registers the buy-flag event and
 * runs Init. Init finds the live activity and its gift, stores the end time, fills the item slots,
 * switches between the buy button and the bought marker, and sets the price. Update redraws the
 * countdown to m_EndTime, and buying is refused once that time has passed.
 */
using System;
using System.Collections.Generic;
using Shark;
using UnityEngine;

public class XianShiMiaoShaLogic : ComponentBase
{
    public UILabel m_Price;

    private UILabel m_LeftTime;

    public UIButton m_BtnClose;

    public UIButton m_BtnBuy;

    /// <summary>
    /// Init indexes a slot for every entry in the reward's item list, so that list must not be
    /// longer than this array.
    /// </summary>
    public GameObject[] m_Items = new GameObject[5];

    private GameObject m_HasBuyObj;

    private FB_IapGift2 m_IapGift;

    private FB_RMB m_RMB;

    private FB_IapGiftReward2 m_IapGiftReward;

    /// <summary>
    /// Set only by Init from the matched activity's EndTime. Both the countdown and the buy check
    /// read it.
    /// </summary>
    private DateTime m_EndTime;

    /// <summary>
    /// -1 makes the first UpdateTime call write the label, unless the remaining seconds component
    /// is itself -1.
    /// </summary>
    private int m_lastSecond = -1;

    public override void Awake()
    {
        // Depends on list order: game objects 0-4 are the item slots and 6 is the bought marker;
        // label 0 is the time and label 1 the price; button 0 closes and button 1 buys.
        AttributeList attr = GetAttrList();
        for (int i = 0; i < m_Items.Length; i++)
        {
            m_Items[i] = attr.m_lstGameObj[i];
        }
        m_HasBuyObj = attr.m_lstGameObj[6];
        m_LeftTime = attr.m_lstLabel[0];
        m_Price = attr.m_lstLabel[1];
        m_BtnClose = attr.m_lstUIButton[0];
        m_BtnBuy = attr.m_lstUIButton[1];
        m_BtnClose.onClick.Add(new EventDelegate(OnClickClose));
        m_BtnBuy.onClick.Add(new EventDelegate(OnClickBuy));
        OnEnable();
        CreateUpdateTimer();
    }

    /// <summary>
    /// Runs on every enable, so the slots, buy state and price are rebuilt each time. OnDestroy
    /// removes the handler.
    /// </summary>
    public override void OnEnable()
    {
        CEventManager.Instance.RegisterEvent<int>(EEventType.Event_UpdateRechargeFirstBuyFlag, OnEvent_BuyOver);
        Init();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        CEventManager.Instance.UnRegisterEvent<int>(EEventType.Event_UpdateRechargeFirstBuyFlag, OnEvent_BuyOver);
    }

    public override void Update()
    {
        UpdateTime();
    }

    /// <summary>
    /// Redraws only when the seconds component changes, so roughly once per second. The largest
    /// non-zero unit leads: 1d 2h 3m 4s lists all four, while 0h 0m 5s shows only seconds.
    /// </summary>
    public void UpdateTime()
    {
        ServerConfig serverCfg = GameManager.gameManager.ServerCfg;
        DateTime now = new DateTime(ServerTimeHelper.CurServerTime * 10000L);
        TimeSpan timeSpan = m_EndTime - now;
        if (m_lastSecond != timeSpan.Seconds)
        {
            if (timeSpan.Days > 0)
            {
                m_LeftTime.text = timeSpan.Days + Utils.Day + timeSpan.Hours + Utils.Hour + timeSpan.Minutes + Utils.Minute + timeSpan.Seconds + Utils.Second;
            }
            else if (timeSpan.Hours > 0)
            {
                m_LeftTime.text = timeSpan.Hours + Utils.Hour + timeSpan.Minutes + Utils.Minute + timeSpan.Seconds + Utils.Second;
            }
            else if (timeSpan.Minutes > 0)
            {
                m_LeftTime.text = timeSpan.Minutes + Utils.Minute + timeSpan.Seconds + Utils.Second;
            }
            else if (timeSpan.Ticks >= 0)
            {
                m_LeftTime.text = timeSpan.Seconds + Utils.Second;
            }
            else
            {
                m_LeftTime.text = StrDictionary.GetClientDictionaryString(139013);
            }
            m_lastSecond = timeSpan.Seconds;
        }
    }

    /// <summary>
    /// Same pairing rule as XianShiMiaoShaData.IsBought, but time, type and id are all tested in
    /// one condition. The first match ends both loops.
    /// </summary>
    public void Init()
    {
        DateTime now = new DateTime(ServerTimeHelper.CurServerTime * 10000L);
        ServerConfig serverCfg = GameManager.gameManager.ServerCfg;
        for (int i = 0; i < serverCfg.DirectPurchaseActivities.Count; i++)
        {
            if (serverCfg.DirectPurchaseActivities[i].Kind != 21)
            {
                continue;
            }
            Dictionary<int, FB_IapGift2> data = FB_IapGift2Provider.Instance.GetData();
            foreach (KeyValuePair<int, FB_IapGift2> item in data)
            {
                FB_IapGift2 iapGift = item.Value;
                // These are raw ticks, compared against now built from milliseconds times 10000.
                DateTime startTime = new DateTime(serverCfg.DirectPurchaseActivities[i].StartTime);
                DateTime endTime = new DateTime(serverCfg.DirectPurchaseActivities[i].EndTime);
                if (now >= startTime && now < endTime && iapGift != null && iapGift.Type == 21 && iapGift.IapId == serverCfg.DirectPurchaseActivities[i].ActivityId)
                {
                    m_IapGift = iapGift;
                    m_EndTime = endTime;
                    break;
                }
            }
            if (m_IapGift != null)
            {
                break;
            }
        }
        if (m_IapGift == null)
        {
            // With no match, it only logs. The slots, buttons and price keep their previous state.
            LogModule.ErrorLog("m_IapGift Is Null");
        }
        else
        {
            m_RMB = FB_RMBProvider.Instance.GetDataById(m_IapGift.GetRmbIdList(0));
            m_IapGiftReward = FB_IapGiftReward2Provider.Instance.GetDataById(m_IapGift.GetRmbIdList(0));
            // Slot j is shown and filled when item id j is positive; otherwise it is hidden.
            for (int j = 0; j < m_IapGiftReward.ItemIdListLength; j++)
            {
                if (m_IapGiftReward.GetItemIdList(j) > 0)
                {
                    m_Items[j].SetActive(true);
                    Games.Item.CItem item = new Games.Item.CItem();
                    item.ItemId = m_IapGiftReward.GetItemIdList(j);
                    item.ItemCount = m_IapGiftReward.GetItemCountList(j);
                    UIItemCtrl itemCtrl = CheckAndAddComp<UIItemCtrl>(m_Items[j], true);
                    itemCtrl.ChangeItem(item, Utils.GetBitNumOfItemShowTypeList(17003));
                    itemCtrl.SetBtnOnClickNoneBtnAndNoneGetPath();
                    itemCtrl.SetItemQuality();
                }
                else
                {
                    m_Items[j].SetActive(false);
                }
            }
            bool isBought = GameManager.gameManager.PlayerDataPool.XianShiMiaoShaData.IsBought(m_IapGiftReward, m_RMB);
            // The buy button and the bought marker are opposites: one shows exactly when the other
            // is hidden.
            m_BtnBuy.gameObject.SetActive(!isBought);
            m_HasBuyObj.gameObject.SetActive(isBought);
            // Floating division keeps fractions, e.g. Price 650 shows 6.5.
            m_Price.text = StrDictionary.GetClientDictionaryString(40002003, m_RMB.Price / 100.0);
        }
    }

    private void OnClickClose()
    {
        UIManager.CloseUI(816);
    }

    /// <summary>
    /// Refuses the purchase with tip 139013 once the end time is reached. Otherwise it calls Pay
    /// with Price / 100, and costYuanbao is Price / 10 when ShopId &lt;= 0 (600 gives 60), else 1.
    /// The panel stays open afterwards.
    /// </summary>
    private void OnClickBuy()
    {
        ServerConfig serverCfg = GameManager.gameManager.ServerCfg;
        DateTime now = new DateTime(ServerTimeHelper.CurServerTime * 10000L);
        if ((m_EndTime - now).TotalSeconds <= 0.0)
        {
            MessageTipManager.ShowTips(139013);
            return;
        }
        PlayerData playerData = GameManager.gameManager.PlayerDataPool;
        LoginData loginInfo = GameManager.gameManager.LoginInfo;
        int costYuanbao = ((m_RMB.ShopId <= 0) ? (m_RMB.Price / 10) : 1);
        Utils.Pay(m_RMB.Name, m_RMB.ID, 1, m_RMB.Price / 100, m_RMB.Name, playerData.Money.GetMoney_YuanBao(), Singleton<ObjManager>.Instance.MainPlayer.GUID.ToString(), playerData.MainPlayerBaseAttr.Level, playerData.MainPlayerBaseAttr.RoleName, loginInfo.AccData.m_nServerId.ToString(), loginInfo.AccData.m_strServerName, playerData.VipLvl.ToString(), m_RMB.PlatformProductId, m_RMB.ShopId, costYuanbao.ToString());
    }

    /// <summary>
    /// An id of -1, or one equal to the current RMB ID, disables the buy button. Any other id is
    /// ignored, and so is any id other than -1 when m_RMB is null.
    /// </summary>
    public void OnEvent_BuyOver(int id)
    {
        if (id != -1 && (m_RMB == null || id != m_RMB.ID))
        {
            return;
        }
        m_BtnBuy.isEnabled = false;
    }
}
