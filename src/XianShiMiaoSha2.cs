/*
 * Builds the purchase panel for one fixed RMB table entry. Awake sets up state and binds inspector
 * references, then goes through Start and OnShow to SetRightInfo, which fills the reward grid and
 * the price label. Each Update redraws a countdown to the start time read from mission data. The
 * buy button hands the entry to Utils.Pay and closes UI 817. The fake object created in
 * InitVariables is hidden again by Dispose when the component is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Shark;
using UnityEngine;

public class XianShiMiaoSha2 : ComponentBase
{
    /// <summary>
    /// Shows the target texture of the camera on the active scene's FakeObjRoot, so the fake-object
    /// model renders inside this panel.
    /// </summary>
    private UITexture m_FakeTexture;

    private UIScrollView m_SV;

    private UIGrid m_Grid;

    private GameObject m_Item;

    private UILabel m_Time;

    private UILabel m_Buy;

    private int m_RmbId;

    private int m_ClientConfigId;

    private Games.FakeObject.FakeObject m_FakeObj;

    /// <summary>
    /// Computed once from show-type list 2201 and passed to every item control that SetItemInfo
    /// fills.
    /// </summary>
    private int m_BitNum;

    /// <summary>
    /// Empty node created under this gameObject and passed with the grid to NGUITools.HideChildren
    /// and GetChild in SetItemInfo.
    /// </summary>
    private GameObject m_ItemRoot01;

    /// <summary>
    /// Runs before InitInspector in Awake. CreateUpdateTimer is called here, and Update then
    /// redraws the countdown each time it runs.
    /// </summary>
    private void InitVariables()
    {
        m_RmbId = 42001;
        m_ClientConfigId = 62002;
        m_FakeObj = new Games.FakeObject.FakeObject();
        m_BitNum = Utils.GetBitNumOfItemShowTypeList(2201);
        m_ItemRoot01 = UIManager.CreateEmptyNode(gameObject);
        CreateUpdateTimer();
    }

    /// <summary>
    /// Depends on inspector list order. Game objects 0-5 are the texture, scroll view, grid, item
    /// template, time label and buy label; buttons 0 and 1 are close and buy. A shorter list throws
    /// on indexing.
    /// </summary>
    private void InitInspector()
    {
        AttributeList attr = GetAttrList();
        List<GameObject> obj = attr.m_lstGameObj;
        List<UILabel> label = attr.m_lstLabel;
        List<UIButton> button = attr.m_lstUIButton;

        m_FakeTexture = obj[0].GetComponent<UITexture>();
        m_FakeTexture.mainTexture = GameManager.gameManager.ActiveScene.FakeObjRoot.GetComponent<Camera>().targetTexture;
        m_SV = obj[1].GetComponent<UIScrollView>();
        m_Grid = obj[2].GetComponent<UIGrid>();
        m_Item = obj[3];
        m_Time = obj[4].GetComponent<UILabel>();
        m_Buy = obj[5].GetComponent<UILabel>();

        button[0].onClick.Add(new EventDelegate(OnCloseBtnClick));
        button[1].onClick.Add(new EventDelegate(OnBuyBtnClick));
    }

    /// <summary>
    /// Calls OnEnable and Start itself, so the grid and price are filled during Awake, after both
    /// init steps.
    /// </summary>
    public override void Awake()
    {
        InitVariables();
        InitInspector();
        OnEnable();
        Start();
    }

    private void Start()
    {
        OnShow();
    }

    public override void OnEnable()
    {
    }

    public override void Update()
    {
        SetTimeInfo();
    }

    public override void OnDisable()
    {
    }

    private void Dispose()
    {
        if (m_FakeObj != null)
        {
            m_FakeObj.HideFakeObj();
        }
    }

    public override void OnDestroy()
    {
        // Dispose runs first so the fake object is hidden before the empty OnDisable.
        Dispose();
        OnDisable();
    }

    public void OnShow()
    {
        SetRightInfo();
    }

    public void OnHide()
    {
    }

    /// <summary>
    /// The client config row's Param is the fake-object id. If the current fake object already has
    /// that id it is only shown again; otherwise it is initialized under FakeObjTrans as
    /// MainPlayer. A missing config row leaves the model untouched.
    /// </summary>
    private void SetLeftInfo()
    {
        FB_ClientConfig data = FB_ClientConfigProvider.Instance.GetDataById(m_ClientConfigId);
        if (data == null)
        {
            return;
        }
        if (m_FakeObj.FakeObjectById != null && m_FakeObj.FakeObjectById.Id == data.Param)
        {
            m_FakeObj.ShowFakeObj();
            return;
        }
        m_FakeObj.initFakeObject(data.Param,
            GameManager.gameManager.ActiveScene.FakeObjTrans, Games.GlobeDefine.GameDefine_Globe.EFakeObjType.MainPlayer);
    }

    private void SetRightInfo()
    {
        SetItemInfo();
        SetBtnInfo();
    }

    /// <summary>
    /// HideChildren runs first so that repeated calls reuse rows and leave no stale ones. Negative
    /// item ids are skipped; for example, ItemIdList [101, -1, 102] gives two rows. The grid is
    /// repositioned only after every row is placed. A missing RMB row returns before anything is
    /// hidden.
    /// </summary>
    private void SetItemInfo()
    {
        FB_RMB data = FB_RMBProvider.Instance.GetDataById(m_RmbId);
        if (data == null)
        {
            return;
        }
        NGUITools.HideChildren(m_Grid, m_ItemRoot01);
        for (int i = 0; i < data.ItemIdListLength; i++)
        {
            if (data.GetItemIdList(i) < 0)
            {
                continue;
            }
            Games.Item.CItem cItem = new Games.Item.CItem();
            cItem.ItemId = data.GetItemIdList(i);
            cItem.ItemCount = data.GetItemCountList(i);
            GameObject item = NGUITools.GetChild(m_Grid.gameObject, m_ItemRoot01, m_Item);
            UIItemCtrl ctrl = CheckAndAddComp<UIItemCtrl>(item, true);
            ctrl.gameObject.SetActive(true);
            ctrl.ChangeItem(cItem, m_BitNum);
            ctrl.SetBtnOnClickNoneBtnAndNoneGetPath();
        }
        m_Grid.Reposition();
    }

    private void SetTimeInfo()
    {
        // Start time comes from the mission value MDI_StartChongJiTime, converted by
        // TimeCheckHelp.GetTime.
        DateTime beginTime = TimeCheckHelp.GetTime(GameManager.gameManager.MissionManager.Missions.GetMissionDataById(EMissionDataId.MDI_StartChongJiTime));
        // DateTime ticks are 100 ns, so multiplying by 10000L treats CurServerTime as milliseconds
        // and keeps the product in long arithmetic.
        DateTime nowTime = new DateTime(ServerTimeHelper.CurServerTime * 10000L);
        TimeSpan cha;
        // Once server time passes the start, the countdown is replaced by a fixed coloured
        // dictionary string.
        if (nowTime > beginTime)
        {
            UIManager.SetLabel(m_Time, "[5fffb9]" + StrDictionary.GetClientDictionaryString(34615));
        }
        else
        {
            cha = beginTime - nowTime;
            StringBuilder builder = MyStrBuilder.Get();
            // Days count in the hours; the hour part is omitted when it is zero, and hundredths
            // come from Milliseconds/10, so 3m5.42s shows as 03:05.42.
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
            UIManager.SetLabel(m_Time, StrDictionary.GetClientDictionaryString(590038, tip));
        }
    }

    private void SetBtnInfo()
    {
        FB_RMB data = FB_RMBProvider.Instance.GetDataById(m_RmbId);
        if (data == null)
        {
            return;
        }
        // Integer division drops the remainder, e.g. Price 650 shows as 6.
        UIManager.SetLabel(m_Buy, StrDictionary.GetClientDictionaryString(40002004, data.Price / 100));
    }

    public void OnCloseBtnClick()
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(22002);
        UIManager.CloseUI(817);
    }

    private void OnBuyBtnClick()
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(22003);
        FB_RMB data = FB_RMBProvider.Instance.GetDataById(m_RmbId);
        if (data == null)
        {
            return;
        }
        PlayerData playerData = GameManager.gameManager.PlayerDataPool;
        LoginData loginInfo = GameManager.gameManager.LoginInfo;
        // Price 600 with ShopId 0 gives 6; any positive ShopId gives 1. The value is passed as the
        // last Pay argument.
        int costYuanbao = ((data.ShopId <= 0) ? (data.Price / 100) : 1);

        Utils.Pay(data.Name, data.ID, 1, data.Price / 100, data.Name, playerData.Money.GetMoney_YuanBao(),
            Singleton<ObjManager>.Instance.MainPlayer.GUID.ToString(),
            playerData.MainPlayerBaseAttr.Level, playerData.MainPlayerBaseAttr.RoleName,
            loginInfo.AccData.m_nServerId.ToString(),
            loginInfo.AccData.m_strServerName,
            playerData.VipLvl.ToString(),
            data.PlatformProductId, data.ShopId, costYuanbao.ToString());
        // Closes the panel right after Pay returns, whatever its outcome.
        UIManager.CloseUI(817);
    }
}
