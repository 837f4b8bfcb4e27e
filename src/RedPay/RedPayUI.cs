using System.Collections;
using System.Collections.Generic;
using Games.Item;
using Shark;
using UnityEngine;

// The screens' shared parts the recharge and flash-sale files use: the tabbed window base,
// title bar, right tabs, model and combat-power views, item cells, UI ids and the UIManager cache.

public static partial class UIInfo
{
    public const int RechargeTip = 860, NewFirstRechargePanel = 861, TipRecharge = 862, VipDetailsUI = 863, RechargePanelNew = 864, NewActivityPanel = 865;
}

/// <summary>Ids of FB_UIInfo rows the windows name: the first-recharge window and its three tier pages.</summary>
public enum SharkUIID
{
    NewFirstRechargeMainPanel = UIInfo.NewFirstRechargePanel,
    NewFirstRechargeRoot1 = 8611,
}

/// <summary>Item cell show types (Utils.GetBitNumOfItemShowTypeList).</summary>
public enum eModelShowType { PopupItemTip = 1 }

public enum ESound_Effect_FunctionSpecific { Button_ClickReward = 22010 }

public partial class UIManager
{
    private static int s_OpeningUI = -1;

    /// <summary>The value cached for the screen being opened (AddCacheUIInfoToUI), else the last cached one; -1 when none.</summary>
    public static int GetCacheUIInfo()
    {
        int cached;
        if (CacheUIInfoToUI.TryGetValue(s_OpeningUI, out cached)) { CacheUIInfoToUI.Remove(s_OpeningUI); return cached; }
        if (CacheUIInfo.Count == 0) return -1;
        cached = CacheUIInfo[CacheUIInfo.Count - 1];
        CacheUIInfo.RemoveAt(CacheUIInfo.Count - 1);
        return cached;
    }

    public static void SetLabel(UILabel label, string text) { if (label != null) label.text = text; }
}

/// <summary>
/// A tabbed popup: GetTabBtns sets the window up once; SetPanelActiveOfCommond shows page index, loading
/// it (FB_UIInfo row SubPanelBaseId+index, under MainPanel) after the switch, as an asset load completes,
/// then InitPageOfCommond binds it. Events are registered while the window is enabled.
/// </summary>
public class PopUIControl : ComponentBase
{
    protected Transform MainPanel;
    private readonly Dictionary<int, GameObject> m_Pages = new Dictionary<int, GameObject>();
    private readonly List<ComponentBase> m_Comps = new List<ComponentBase>();
    private int m_ActivePage = -1;

    protected virtual int SubPanelBaseId { get { return -1; } }
    protected virtual bool IsCommonTabs { get { return false; } }
    protected virtual void GetTabBtns() { }
    protected virtual void RegisterEvent() { }
    protected virtual void UnRegisterEvent() { }
    protected virtual void InitPageOfCommond(int nIndex, GameObject go) { }

    public override void Awake() { GetTabBtns(); }
    public override void OnEnable() { RegisterEvent(); }
    public override void OnDisable() { UnRegisterEvent(); }
    public override void OnDestroy() { UnRegisterEvent(); }

    protected void AddCompentList(ComponentBase comp) { if (comp != null && !m_Comps.Contains(comp)) m_Comps.Add(comp); }

    protected void SetPanelActiveOfCommond(int index)
    {
        m_ActivePage = index;
        foreach (KeyValuePair<int, GameObject> kv in m_Pages) kv.Value.SetActive(kv.Key == index);
        if (!m_Pages.ContainsKey(index)) AddAndProcessCoroutine(LoadPage(index));
    }

    private IEnumerator LoadPage(int index)
    {
        yield return null;
        if (m_Pages.ContainsKey(index) || gameObject == null || m_ActivePage != index) yield break;
        FB_UIInfo info = FB_UIInfoProvider.Instance.GetDataById(SubPanelBaseId + index);
        GameObject prefab = info != null ? ResourceManager.LoadPrefab(info.Path) : null;
        if (prefab == null) { LogModule.ErrorLog("PopUIControl: no page " + (SubPanelBaseId + index)); yield break; }
        GameObject go = Object.Instantiate(prefab, MainPanel != null ? MainPanel : transform);
        go.name = prefab.name + index;
        m_Pages[index] = go;
        InitPageOfCommond(index, go);
    }
}

/// <summary>A window's title bar: the title (the FB_UIInfo row's name string), the close button, the money bar.</summary>
public class UICommonTitle : ComponentBase
{
    private int m_UIId;
    private MONEYTYPE[] m_Money = new MONEYTYPE[0];

    public void Init(int uiId, bool bClose, bool bMoney)
    {
        m_UIId = uiId;
        Transform close = transform.Find("CloseBtn"), money = transform.Find("Money");
        if (close != null)
        {
            close.gameObject.SetActive(bClose);
            UIButton btn = close.GetComponent<UIButton>();
            if (btn != null) btn.onClick.Add(new EventDelegate(() => UIManager.CloseUI(m_UIId)));
        }
        if (money != null) money.gameObject.SetActive(bMoney);
        CEventManager.Instance.RegisterEvent(EEventType.Event_UpdateYuanBao, UpdateMoney);
    }

    public override void OnDestroy() { CEventManager.Instance.UnRegisterEvent(EEventType.Event_UpdateYuanBao, UpdateMoney); }

    public void SetMoney(MONEYTYPE money0, MONEYTYPE money1, MONEYTYPE money2)
    {
        m_Money = new[] { money0, money1, money2 };
        UpdateMoney();
    }

    private void UpdateMoney()
    {
        for (int i = 0; i < m_Money.Length; i++)
        {
            Transform t = transform.Find("Money/Money" + i);
            if (t != null) UIManager.SetLabel(t.GetComponent<UILabel>(), GameManager.gameManager.PlayerDataPool.Money.GetMoney(m_Money[i]).ToString());
        }
    }
}

/// <summary>The right-side tab buttons (children Tab0, Tab1, ... with a Selected mark and a RedPoint): a click fires Event_OnDiamondTabSelect(index).</summary>
public class UICommonRightDiamondTabs : ComponentBase
{
    private readonly List<Transform> m_Tabs = new List<Transform>();

    public void InitTabs(UICommonTitle title)
    {
        m_Tabs.Clear();
        for (Transform t = transform.Find("Tab0"); t != null; t = transform.Find("Tab" + m_Tabs.Count))
        {
            int index = m_Tabs.Count;
            m_Tabs.Add(t);
            UIButton btn = t.GetComponent<UIButton>();
            if (btn != null) btn.onClick.Add(new EventDelegate(() => CEventManager.Instance.FireEvent<int>(EEventType.Event_OnDiamondTabSelect, index)));
        }
    }

    public void SwitchTab(int index)
    {
        for (int i = 0; i < m_Tabs.Count; i++) UIChecker.SetActive(Child(i, "Selected"), i == index);
    }

    public void SetRedPointState(int index, bool show) { UIChecker.SetActive(Child(index, "RedPoint"), show); }

    private GameObject Child(int i, string name)
    {
        Transform t = i >= 0 && i < m_Tabs.Count ? m_Tabs[i].Find(name) : null;
        return t != null ? t.gameObject : null;
    }
}

/// <summary>A character model shown in a screen: the model's prefab (a placeholder while its art is missing) under this object.</summary>
public class UIModel : ComponentBase
{
    public int ModelId = -1;
    private GameObject m_Model;

    public void ShowUIModel(string resPath, int modelId)
    {
        if (m_Model != null) Object.Destroy(m_Model);
        GameObject prefab = string.IsNullOrEmpty(resPath) ? null : ResourceManager.LoadPrefab(resPath);
        m_Model = prefab != null ? Object.Instantiate(prefab, transform) : new GameObject();
        m_Model.name = "Model_" + modelId;
        m_Model.transform.SetParent(transform, false);
        ModelId = modelId;
    }
}

/// <summary>A combat-power number (the label on this object or its child Label).</summary>
public class CombatShow : ComponentBase
{
    public int Combat;

    public void SetCombat(int value, bool bAnim, bool bShow)
    {
        Combat = value;
        UILabel label = gameObject.GetComponent<UILabel>();
        if (label == null) { Transform t = transform.Find("Label"); label = t != null ? t.GetComponent<UILabel>() : null; }
        UIManager.SetLabel(label, value.ToString());
        gameObject.SetActive(bShow);
    }
}

/// <summary>An item cell: icon (sprite Icon), count (label Count), quality frame (sprite Quality); a click shows the item's name as a tip.</summary>
public partial class UIItemCtrl
{
    private bool m_ClickBound;

    public void ChangeItem(CItem item, int bitNum)
    {
        Item = item;
        FB_CommonItem row = FB_CommonItemProvider.Instance.GetDataById(item.ItemId);
        SetSprite("Icon", "item_" + item.ItemId);
        Transform count = transform.Find("Count");
        if (count != null) UIManager.SetLabel(count.GetComponent<UILabel>(), item.ItemCount > 1 || (bitNum & 1) != 0 ? item.ItemCount.ToString() : "");
        Transform name = transform.Find("Name");
        if (name != null) UIManager.SetLabel(name.GetComponent<UILabel>(), row != null ? row.Name : "");
    }

    public void SetItemQuality()
    {
        FB_CommonItem row = Item != null ? FB_CommonItemProvider.Instance.GetDataById(Item.ItemId) : null;
        SetSprite("Quality", "quality_" + (row != null ? row.Quality : 0));
    }

    /// <summary>A click shows only the item's tip (its name), without use buttons or get-path.</summary>
    public void SetBtnOnClickNoneBtnAndNoneGetPath()
    {
        if (m_ClickBound) return;
        m_ClickBound = true;
        UIEventListener.Get(gameObject).onClick = go =>
        {
            FB_CommonItem row = Item != null ? FB_CommonItemProvider.Instance.GetDataById(Item.ItemId) : null;
            if (row != null) MessageTipManager.ShowTips(row.Name);
        };
    }

    private void SetSprite(string child, string spriteName)
    {
        Transform t = transform.Find(child);
        UISprite s = t != null ? t.GetComponent<UISprite>() : null;
        if (s != null) s.spriteName = spriteName;
    }
}

/// <summary>The VIP page's jump target (set before the recharge window opens on its VIP tab).</summary>
public class VipUILogic { public static int jumpTargetVipLv = -1; }

public static class ChatTool
{
    /// <summary>Wraps text in an NGUI colour tag ("ff0000" gives [ff0000]text[-]).</summary>
    public static string SetTextColor(string color, string text) { return "[" + color + "]" + text + "[-]"; }
}

namespace Games.ObjEvent { }

namespace Games.FakeObject
{
    /// <summary>A 3D model shown in a screen through the scene's fake-object camera.</summary>
    public class FakeObject
    {
        public FB_CharModel FakeObjectById;
        private GameObject m_Obj;

        public void initFakeObject(int id, Transform parent, Games.GlobeDefine.GameDefine_Globe.EFakeObjType type)
        {
            FakeObjectById = FB_CharModelProvider.Instance.GetDataById(id);
            m_Obj = new GameObject("FakeObj_" + id);
            if (parent != null) m_Obj.transform.SetParent(parent, false);
        }

        public void ShowFakeObj() { if (m_Obj != null) m_Obj.SetActive(true); }
        public void HideFakeObj() { if (m_Obj != null) m_Obj.SetActive(false); }
    }
}

namespace Games.GlobeDefine
{
    public partial class GameDefine_Globe
    {
        public enum EFakeObjType { MainPlayer }
    }
}
