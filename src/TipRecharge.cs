/*
 * Drives a recharge prompt with two faces: a plain recharge panel and a VIP panel showing a
 * description and a target VIP level. Each enable resets it to the recharge face and registers its
 * handlers. Event_OnOpenRechargeUI, fired by OnOpenUI with the open parameters, switches it to the
 * VIP face, and Event_SetRechargeTipsLabel picks the description text. Both buttons close the
 * prompt and open RechargePanelNew, each passing a different cache value.
 */
using UnityEngine;
using Shark;
using UnityEngine.EventSystems;
using Games.Item;
using Games.LogicObj;
using Games.ObjEvent;

//充值提示UI
public class TipRecharge : ComponentBase
{
    private GameObject RechargePanel;
    private GameObject VipPanel;
    private UILabel VipDesc;
    private UILabel VipLabel;
    private UILabel DescLabel;
    private UICommonTitle m_title;

    public override void Awake()
    {
        SetAttributes();
        OnEnable();
    }

    private void SetAttributes()
    {
        AttributeList tList = GetAttrList();
        // Game objects 0 to 2, labels 0 to 2 and buttons 0 and 1 must match this order in the
        // prefab.
        RechargePanel = tList.m_lstGameObj[0];
        VipPanel = tList.m_lstGameObj[1];
        m_title = this.CheckAndAddComp<UICommonTitle>(tList.m_lstGameObj[2]);
        m_title.Init((int)UIInfo.TipRecharge, true, false);

        VipDesc = tList.m_lstLabel[0];
        VipLabel = tList.m_lstLabel[1];
        DescLabel = tList.m_lstLabel[2];

        tList.m_lstUIButton[0].onClick.Add(new EventDelegate(OnRechargeBtnClick));
        tList.m_lstUIButton[1].onClick.Add(new EventDelegate(OnGoToVIPBtnClick));
    }

    public override void OnEnable()
    {
        InitRecharge();
        CEventManager.Instance.RegisterEvent<string, int>(EEventType.Event_OnOpenRechargeUI, InitVip);
        CEventManager.Instance.RegisterEvent<bool>(EEventType.Event_SetRechargeTipsLabel, SetDesc);
    }

    public override void OnDisable()
    {
        CEventManager.Instance.UnRegisterEvent<string, int>(EEventType.Event_OnOpenRechargeUI, InitVip);
        CEventManager.Instance.UnRegisterEvent<bool>(EEventType.Event_SetRechargeTipsLabel, SetDesc);
    }

    private void SetDesc(bool isBindMoney)
    {
        if (!isBindMoney)
            DescLabel.text = StrDictionary.GetClientDictionaryString(2010711);
        else
            DescLabel.text = StrDictionary.GetClientDictionaryString(2010713);
    }

    // 充值按钮响应函数
    public void OnRechargeBtnClick()
    {
        if (Utils.IsInOtherWorld())
        {

        }
        else
        {
            UIManager.CloseUI(UIInfo.TipRecharge);

            if (UIManager.GetUIByUIInfo(UIInfo.VipDetailsUI))
            {
                UIManager.CloseUI(UIInfo.VipDetailsUI);
            }

            GameManager.gameManager.SoundManager.PlaySoundEffect(22003, 1.0f);

            // A freshly opened RechargePanelNew gets cache value 1 in its open callback. A panel
            // that is already open is instead told to refresh through Event_OpenRechargeUI with a
            // null object.
            if (UIManager.GetUIByUIInfo(UIInfo.RechargePanelNew) == null)
            {
                UIManager.ShowUI(UIInfo.RechargePanelNew, (_, vParamTemp) =>
                {
                    UIManager.AddCacheUIInfo(1);
                });
            }
            else
            {
                CEventManager.Instance.FireEvent<GameObject>(EEventType.Event_OpenRechargeUI, null);
            }

            // Any open NewActivityPanel is closed after the recharge panel is handled.
            if (UIManager.GetUIByUIInfo(UIInfo.NewActivityPanel) != null)
            {
                UIManager.CloseUI(UIInfo.NewActivityPanel);
            }
        }
    }

    // 前往VIP按钮响应函数
    public void OnGoToVIPBtnClick()
    {
        UIManager.CloseUI(UIInfo.TipRecharge);
        UIManager.ShowUI(UIInfo.RechargePanelNew, (_, vParamTemp) =>
        {
            int nVipLv = -1;
            // The target level comes back from the VIP label that InitVip filled. When the text is
            // not a number, int.TryParse writes 0, replacing the -1 default.
            int.TryParse(VipLabel.text, out nVipLv);
            VipUILogic.jumpTargetVipLv = nVipLv;
            // Passes cache value 7, where the recharge button passes 1.
            UIManager.AddCacheUIInfo(7);
        });       
    }

    // 关闭按钮响应函数
    public void OnCloseBtnClick()
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(22003, 1.0f);
        UIManager.CloseUI(UIInfo.TipRecharge);
    }

    // 显示充值界面
    private void InitRecharge()
    {
        VipPanel.SetActive(false);
        RechargePanel.SetActive(true);
    }

    // 显示Vip界面
    private void InitVip(string strDesc, int nVip)
    {
        VipPanel.SetActive(true);
        RechargePanel.SetActive(false);
        UIManager.SetLabel(VipDesc, ChatTool.SetTextColor(ColorManager.UITextColor[0], strDesc));
        UIManager.SetLabel(VipLabel, nVip.ToString());
    }

    public static void OnOpenUI(bool bSucc, object[] param)
    {
        // An empty array leaves the prompt on its recharge face. A non-empty one must hold at
        // least a string followed by an int, or the indexing or casts throw.
        if (param.Length != 0)
        {
            CEventManager.Instance.FireEvent<string, int>(EEventType.Event_OnOpenRechargeUI, (string)(param[0]), (int)(param[1]));
        }

    }

}
