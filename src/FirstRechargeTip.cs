/*
 * Shows a pop-up advertising the first recharge reward, which closes itself toward the top-right
 * recharge button. Awake binds the prefab objects and aims the position tween at that button, then
 * runs OnEnable. OnEnable shows a class-based character model, a combat-power figure and an
 * effect. The pop-up is torn down by OnTweenOver when the panel's scale tween finishes or either
 * button is clicked; the recharge button also opens the first-recharge panel.
 */
using Shark;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class FirstRechargeTip : ComponentBase
{
    public GameObject m_CombatRoot;
    public GameObject m_Panel;
    public UIModel m_Model;
    public GameObject m_Effect;

    private GameObject mCombatPowerPrefab;
    private CombatShow m_CombatShow;
    private const int m_ModelId = 2107;
    private const int m_PowerId = 2103;
    GameObject itemRoot01;
    TweenPosition tweenPos;

    public override void Awake()
    {
        if (itemRoot01 == null) itemRoot01 = UIManager.CreateEmptyNode(gameObject);

        InitAttr();

        // When this path is found, the position tween ends at that button, converted into the
        // first UIRoot's local space; otherwise the tween keeps its prefab target.
        var rechargeBtn = UIRoot.list[0].transform.Find("BaseUIRoot/NewMainUI/TopRight/MiniMapRoot/MiniMapPanel/Top/TopRightMenu/MenuRoot/ChongzhiBth");
        if (rechargeBtn != null)
        {
            tweenPos.to = UIRoot.list[0].transform.InverseTransformPoint(rechargeBtn.position);
        }
        OnEnable();
    }

    public override void OnEnable()
    {
        FB_ClientConfig clientConfig = FB_ClientConfigProvider.Instance.GetDataById(m_ModelId);
        // The model id is 510000 plus the class index, using integer division: a MenPai of 20
        // gives 20 / 10 - 1 = 1 and model 510001.
        FB_CharModel data = FB_CharModelProvider.Instance.GetDataById(510000 + GameManager.gameManager.PlayerDataPool.AttrData.MenPai / 10 - 1);
        if (data != null)
        {
            m_Model.ShowUIModel(data.ResPath, data.Id);
        }
        clientConfig = FB_ClientConfigProvider.Instance.GetDataById(m_PowerId);

        GameObject combatPower = NGUITools.GetChild(m_CombatRoot, itemRoot01, mCombatPowerPrefab);
        m_CombatShow = this.CheckAndAddComp<CombatShow>(combatPower);
        if (clientConfig != null)
        {
            m_CombatShow.SetCombat(clientConfig.Param, false, true);
        }

        // When the scale tween finishes, the pop-up closes without any click.
        m_Panel.GetComponent<TweenScale>().SetOnFinished(OnTweenOver);

        EffectManager.Instance.CreateEffect("WSUIeffect/WS_UI_lingqu_01_tip", m_Effect, 0, "RechargeTipEffect");
    }

    private void InitAttr()
    {
        AttributeList tList = GetAttrList();
        List<GameObject> mObj = tList.m_lstGameObj;
        // Slots 0 to 5 of the attribute list, and buttons 0 and 1, must follow this order in the
        // prefab.
        m_Panel = mObj[0];
        m_Model = this.CheckAndAddComp<UIModel>(mObj[1]);
        m_Effect = mObj[2];
        m_CombatRoot = mObj[3];
        mCombatPowerPrefab = mObj[4];
        tweenPos = mObj[5].GetComponent<TweenPosition>();

        tList.m_lstUIButton[0].onClick.Add(new EventDelegate(OnClickClose));
        tList.m_lstUIButton[1].onClick.Add(new EventDelegate(OnClickRecharge));
    }

    private void OnTweenOver()
    {
        // Uses the same group name that OnEnable gave to CreateEffect, so the effect created there
        // is removed.
        EffectManager.Instance.RemoveByGroupName("RechargeTipEffect");

        NGUITools.HideChild(itemRoot01, m_CombatRoot);

        UIManager.CloseUI(UIInfo.RechargeTip);
    }

    public void OnClickClose()
    {
        OnTweenOver();
    }

    public void OnClickRecharge()
    {
        OnTweenOver();
        UIManager.ShowUI(UIInfo.NewFirstRechargePanel);
    }
}
