using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Shark;

/// <summary>
/// The login screen's other half: the server list and its range tabs, the chosen server, the
/// account, the agreement texts and entering the game.
/// </summary>
public partial class LoginUI
{
    public static bool IsShowSvrLst = false;
    /// <summary>
    /// Set by the create-role button: the login answer opens create role even for an account with roles.
    /// </summary>
    public static bool IsCreateRoleAsked = false;

    private const int SERVER_RANGE = 10;                    // servers per range tab
    private const string LAST_SERVER_KEY = "LastServerId";  // the last server entered, the "common" one
    private const int TIP_NO_SERVER = 30640, TIP_MAINTAIN = 30641, TIP_NO_ACCOUNT = 30642, TIP_CONNECT_FAILED = 30643;

    private UILabel m_lblAccount;
    private MessageTips m_MessageTips;
    private GameObject m_ResPlaCard;
    private GameObject m_GOPlacard;
    private VideoPlayerControl videoPlayerControl;
    private float fLastSDKLoginTime = -NEXT_PRESS_TIME_DELAY;
    private int m_CurTime = -1;
    private int m_DefalutTime = -1;
    private string UserPolicy = "";
    private string PrivacyPolicy = "";
    private string LenovoPrivacyPolicy = "";
    private string realPrivacyPolicy = "";

    private readonly List<ServerItemProperty> m_ServerList = new List<ServerItemProperty>();
    private bool m_bEntering = false;

    public override void OnEnable()
    {
        m_bEntering = false;
        CEventManager.Instance.RegisterEvent(EEventType.Event_CloseServerUI, OnClickCloseServerButton);
        CEventManager.Instance.RegisterEvent(EEventType.Event_ClosePlacard, ClosePlacard);
        CEventManager.Instance.RegisterEvent(EEventType.Event_StartSDKLogin, StartSDKLogin);
    }

    public override void OnDisable()
    {
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_CloseServerUI, OnClickCloseServerButton);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_ClosePlacard, ClosePlacard);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_StartSDKLogin, StartSDKLogin);
    }

    private void ClosePlacard()
    {
        UIChecker.SetActive(m_GOPlacard, false);
        GameManager.gameManager.LoginInfo.m_isOpenedPlacardUI = false;
    }

    #region 服务器列表
    /// <summary>
    /// Downloads the server list; the chosen server and the tabs are shown when it arrives.
    /// </summary>
    private void InitServerList()
    {
        m_serverMount.SetActive(false);
        IsShowSvrLst = false;
        StartCoroutineManager.inst.StartCoroutine(DownloadServerList());
    }

    private IEnumerator DownloadServerList()
    {
        UnityWebRequest req = UnityWebRequest.Get(URLConfig.Instance.GetFwqlistURL());
        yield return req.SendWebRequest();
        if (!string.IsNullOrEmpty(req.error))
        {
            LogModule.ErrorLog("### server list: " + req.error);
            yield break;
        }
        if (gameObject == null)
            yield break;
        m_ServerList.Clear();
        string[] lines = req.downloadHandler.text.TrimStart('\uFEFF').Split('\n');
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length > 0)
                m_ServerList.Add(ServerItemProperty.Parse(lines[i].TrimEnd('\r')));
        }
        // The hotfix config may have arrived after Awake: the titles are looked up again.
        InitSvrTitleLst();
        InitSelectedServerButton();
        InitCommonServerBtn();
    }

    private ServerItemProperty FindServer(int id)
    {
        return m_ServerList.Find(s => s.IndexNumber == id);
    }

    /// <summary>
    /// The chosen server: the one chosen before, else the last entered, else the newest recommended
    /// one, else the last of the list.
    /// </summary>
    private void InitSelectedServerButton()
    {
        ServerItemProperty svr = m_selectedServerItemProperty != null ? FindServer(m_selectedServerItemProperty.IndexNumber) : null;
        if (svr == null)
            svr = FindServer(PlayerPrefs.GetInt(LAST_SERVER_KEY, -1));
        if (svr == null)
            svr = m_ServerList.FindLast(s => s.State == ServerItemProperty.STATE_NEW);
        if (svr == null && m_ServerList.Count > 0)
            svr = m_ServerList[m_ServerList.Count - 1];
        SelectServer(svr);
    }

    private void SelectServer(ServerItemProperty svr)
    {
        m_selectedServerItemProperty = svr;
        m_selectedServerObj.SetServer(svr);
        if (svr == null)
            return;
        UpdateServerTitle(m_selectedServerObj.Item);
        GameManager.gameManager.m_LoginData.AccData.m_nServerId = svr.IndexNumber;
        GameManager.gameManager.m_LoginData.AccData.m_strServerName = svr.Name;
    }

    /// <summary>
    /// The tabs of the server list: the common tab (last entered and recommended servers), then
    /// one tab per range of SERVER_RANGE server numbers, newest first, cloned from "RangeBtn".
    /// </summary>
    private void InitCommonServerBtn()
    {
        Transform tabs = m_CommonServerBtn.transform.parent;
        GameObject template = tabs.Find("RangeBtn").gameObject;
        template.SetActive(false);
        UIEventListener.Get(m_CommonServerBtn).onClick = go => ShowCommonServers();
        int maxId = 0;
        foreach (ServerItemProperty s in m_ServerList)
            maxId = Mathf.Max(maxId, s.IndexNumber);
        for (int begin = (maxId - 1) / SERVER_RANGE * SERVER_RANGE + 1; begin >= 1; begin -= SERVER_RANGE)
        {
            int end = begin + SERVER_RANGE - 1;
            if (!m_ServerList.Exists(s => s.IndexNumber >= begin && s.IndexNumber <= end))
                continue;
            Transform tab = tabs.Find("Range_" + begin);
            GameObject go = tab != null ? tab.gameObject : Instantiate(template, tabs);
            go.name = "Range_" + begin;
            go.SetActive(true);
            CommonServerBtnInfo info = CheckAndAddComp<CommonServerBtnInfo>(go);
            info.Begin = begin;
            info.End = end;
            go.transform.Find("Label").GetComponent<UILabel>().text = begin + "-" + end;
            UIEventListener.Get(go).onClick = tabGo => ShowRangeServers(info);
        }
        m_CommonServerBtn.SetActive(GetCommonServers().Count > 0 || GetRecommendServers().Count > 0);
        tabs.GetComponent<UIGrid>().Reposition();
        m_BtnScrolView.ResetPosition();
    }

    private List<ServerItemProperty> GetCommonServers()
    {
        ServerItemProperty last = FindServer(PlayerPrefs.GetInt(LAST_SERVER_KEY, -1));
        return last != null ? new List<ServerItemProperty> { last } : new List<ServerItemProperty>();
    }

    private List<ServerItemProperty> GetRecommendServers()
    {
        return m_ServerList.FindAll(s => s.State == ServerItemProperty.STATE_NEW);
    }

    private void ShowCommonServers()
    {
        m_CommonServerPanel.SetActive(true);
        m_RecommendServerPanel.SetActive(false);
        m_TuiJianPanel.SetActive(false);
        FillServerGrid(m_CommonServerGrid, GetCommonServers());
        FillServerGrid(m_RecommendServerGrid, GetRecommendServers());
        m_CommonScrolView.ResetPosition();
        m_RecommendScrolView.ResetPosition();
    }

    private void ShowRangeServers(CommonServerBtnInfo range)
    {
        m_CommonServerPanel.SetActive(false);
        m_RecommendServerPanel.SetActive(true);
        m_TuiJianPanel.SetActive(false);
        List<ServerItemProperty> list = m_ServerList.FindAll(s => s.IndexNumber >= range.Begin && s.IndexNumber <= range.End);
        list.Reverse();
        FillServerGrid(m_serverListGrid, list);
    }

    /// <summary>
    /// One item per server, reusing the grid's items ("Server_&lt;id&gt;") and hiding those left over.
    /// </summary>
    private void FillServerGrid(UIGrid grid, List<ServerItemProperty> list)
    {
        Transform t = grid.transform;
        for (int i = 0; i < Mathf.Max(t.childCount, list.Count); i++)
        {
            GameObject go = i < t.childCount ? t.GetChild(i).gameObject : Instantiate(m_serverListItemObj, t);
            go.SetActive(i < list.Count);
            if (i >= list.Count)
                continue;
            go.name = "Server_" + list[i].IndexNumber;
            ServerItemProperty item = CheckAndAddComp<ServerItemProperty>(go);
            item.Show(list[i]);
            item.OnSelect = OnSelectServer;
            UpdateServerTitle(item);
        }
        grid.Reposition();
    }

    private void OnSelectServer(ServerItemProperty item)
    {
        SelectServer(FindServer(item.IndexNumber));
        OnClickCloseServerButton();
    }

    private void OnClickSelectedServerButton()
    {
        if (m_ServerList.Count == 0)
        {
            MessageTipManager.ShowTips(TIP_NO_SERVER);
            return;
        }
        m_serverMount.SetActive(true);
        IsShowSvrLst = true;
        if (m_CommonServerBtn.activeSelf)
        {
            ShowCommonServers();
            return;
        }
        foreach (Transform tab in m_CommonServerBtn.transform.parent)
        {
            CommonServerBtnInfo range = ComponentFactory.Inst.GetComponent<CommonServerBtnInfo>(tab.gameObject);
            if (range != null && tab.gameObject.activeSelf)
            {
                ShowRangeServers(range);
                return;
            }
        }
    }

    private void OnClickCloseServerButton()
    {
        m_serverMount.SetActive(false);
        IsShowSvrLst = false;
    }
    #endregion

    #region 登录
    /// <summary>
    /// The account has signed in: editor and custom-account builds show the typed account, others the
    /// channel SDK's (token).
    /// </summary>
    public void SDKLoginSuccess(string token)
    {
        if (!string.IsNullOrEmpty(token))
        {
            m_lblAccount.text = AccountInfo.Account;
            m_afterYYBSDKLoginPanel.SetActive(true);
            m_beforeYYBSDKLoginPanel.SetActive(false);
            if (ChanConnector.IsIxviVexAnyChannel())
                m_UserCenterBtn.SetActive(true);
        }
        else
        {
            AccountInfo.Account = PlayerPreferenceData.LastAccount;
        }
    }

    /// <summary>
    /// The create-role button: enters as the enter button does, then always creates a new role.
    /// </summary>
    private void CreateRole()
    {
        IsCreateRoleAsked = true;
        OnClickEnetrGame();
        // A try that stopped before connecting (maintenance, no server, no account, ...) asks nothing.
        if (!m_bEntering)
            IsCreateRoleAsked = false;
    }

    /// <summary>
    /// Checks the agreement, the sign-in, the chosen server and its maintenance, then connects to the
    /// server and logs the account in. The countdown calls it on every tick at 0: one try at a time.
    /// </summary>
    private void OnClickEnetrGame()
    {
        if (m_bEntering)
            return;
        if (!PlayerPreferenceData.IsAgreeGameAgreement)
        {
            m_FirstPanel.SetActive(true);
            return;
        }
        if (!EnvUtils.IsUnity_Editor() && !EnvUtils.IsCustomAccout() && !EnvUtils.IsLyQQ() && !ChanConnector.s_IsLogined)
        {
            if (Time.time - fLastSDKLoginTime > NEXT_PRESS_TIME_DELAY)
                StartSDKLogin();
            return;
        }
        ServerItemProperty svr = m_selectedServerItemProperty;
        if (svr == null)
        {
            MessageTipManager.ShowTips(TIP_NO_SERVER);
            return;
        }
        if (svr.State == ServerItemProperty.STATE_MAINTAIN || IsMaintainTime(HotfixCfgMgr.Instance.GetMainSvrTime()))
        {
            MessageTipManager.ShowTips(TIP_MAINTAIN);
            m_CurTime = m_DefalutTime;
            return;
        }
        if (EnvUtils.IsUnity_Editor() || EnvUtils.IsCustomAccout())
        {
            AccountInfo.Account = m_lblAccount.parent.GetComponent<UIInput>().value.Trim();
            PlayerPreferenceData.LastAccount = AccountInfo.Account;
        }
        if (string.IsNullOrEmpty(AccountInfo.Account))
        {
            MessageTipManager.ShowTips(TIP_NO_ACCOUNT);
            return;
        }
        m_bEntering = true;
        PlayerPrefs.SetInt(LAST_SERVER_KEY, svr.IndexNumber);
        NetworkSystem.Instance.Connect(svr.Host, svr.Port, ok =>
        {
            if (!ok)
            {
                m_bEntering = false;
                IsCreateRoleAsked = false;
                m_CurTime = m_DefalutTime;
                MessageTipManager.ShowTips(TIP_CONNECT_FAILED);
                return;
            }
            NetworkSystem.Instance.SendMessage(new CG_Login { Account = AccountInfo.Account, Token = AccountInfo.Account, ChannelId = ChanConnector.GetChannelId() });
        });
    }

    /// <summary>
    /// The maintenance window of the hotfix config, "yyyy-MM-dd HH:mm-HH:mm": true within it.
    /// </summary>
    private static bool IsMaintainTime(string window)
    {
        if (string.IsNullOrEmpty(window) || window.Length < 22)
            return false;
        DateTime begin, end;
        if (!DateTime.TryParse(window.Substring(0, 16), out begin) || !DateTime.TryParse(window.Substring(0, 11) + window.Substring(17), out end))
            return false;
        return DateTime.Now >= begin && DateTime.Now < end;
    }
    #endregion

    /// <summary>
    /// The user agreement and privacy texts, shipped as Resources "Policy/...".
    /// </summary>
    private void InitPrivacyAndPolicy()
    {
        UserPolicy = LoadPolicy("Policy/UserPolicy");
        PrivacyPolicy = LoadPolicy("Policy/PrivacyPolicy");
        LenovoPrivacyPolicy = "\n" + LoadPolicy("Policy/LenovoPrivacyPolicy");
    }

    private static string LoadPolicy(string path)
    {
        TextAsset text = Resources.Load<TextAsset>(path);
        return text != null ? text.text.Replace("\r", "").TrimEnd('\n') : "";
    }
}
