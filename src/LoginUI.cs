/*
 * Drives the login screen: it shows the server picker, the agreement and privacy pages, the
 * announcement popup and an automatic enter-game countdown. Awake binds widgets by fixed prefab
 * list index, starts the server-title asset loads and the background video check, and then runs
 * OnEnable and Start itself. Start decides between direct login and channel SDK login, builds the
 * agreement text and starts a repeating timer that calls CountDown. Server titles come from hotfix
 * config and are cached in dictionaries keyed by server id and by asset path, which
 * UpdateServerTitle reads and OnDestroy releases. WaitForVideoPlayer hides the mask only after
 * CheckAndPlayCG has set m_CGChecked.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Games.Global;
using Bitbucket.Extensions;
using Bitbucket.PathologicalGames;
using Games;
using UI.Logic;
using Networks;
using Assets.Scripts.Common.Combat;
using Games.GlobalDefine;
using Games.GamePlay;
using Assets.Scripts.Utility;
using System.IO;
using Games.LogicObj;
using Utility;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using DBDataStruct;
using CLIENT;
using Games.Boss;
using Games.EliteBoss;
using Shark;

public partial class LoginUI : ComponentBase
{
    #region  成员变量属性
    private GameObject m_loginMount;                    //登录界面挂接点
    private GameObject m_serverMount;                   //服务器列表挂接点

    private UIGrid m_CommonServerGrid;                  //常用服务器列表grid
    private UIGrid m_RecommendServerGrid;               //推荐服务器列表grid
    private UIGrid m_serverListGrid;                    //服务器列表grid
    private UIGrid m_TuijianGrid;                       //推荐服务器列表grid
    private GameObject m_serverListItemObj;             //服务器列表item资源对象
    private GameObject m_CommonServerBtn;               //为常用按钮。gameObject作用是控制常用按钮的显隐
    private GameObject m_RecommendBtn;                  //推荐服务器btn
    private GameObject m_TuiJianBtn;                    //推荐服务器btn
    private GameObject m_UserCenterBtn;                 //yysdk用户中心入口
    private UIScrollView m_BtnScrolView;                //按钮滑动组件
    private UIScrollView m_CommonScrolView;             //常用服务器滑动组件
    private UIScrollView m_RecommendScrolView;          //推荐服务器滑动组件
    private UIScrollView m_TuiJianScrolView;            //推荐服务器滑动组件
    private GameObject m_CommonServerPanel;             //常用区服的panel
    private GameObject m_RecommendServerPanel;          //推荐区服的panel
    private GameObject m_TuiJianPanel;                  //推荐区服的panel
    private Transform m_TopRight;
    private Transform logoObj;

    /// <summary>
    /// Static, so the chosen server is shared by every LoginUI instance and is still set after this
    /// UI is destroyed.
    /// </summary>
    public static ServerItemProperty m_selectedServerItemProperty = null;      //选择的服务器
    private SelectedServerInfo m_selectedServerObj;                             //选中服务器展示对象
    private UIButton m_enterGameButton;                                         //进入游戏按钮
    private UIButton m_selectedServerButton;                                    //打开服务器列表的按钮
    private GameObject m_afterYYBSDKLoginPanel;                                 //登录腾讯账号后的界面
    private GameObject m_beforeYYBSDKLoginPanel;                                //登录腾讯账号前的界面
    private UILabel EngineVersionLabel;
    private UILabel ProductVersionLabel;
    private GameObject m_SelectAccountBtn;                                      //账号选择按钮
    private GameObject m_loginBtnEffectPoint;                                   //登录按钮特效挂接点
    private GameObject m_LabelComp1Go = null;
    private GameObject m_LabelComp2Go = null;
    private int topInset;
    private int bottomInset;
    private int leftInset;
    private int rightInset;
    private GameObject m_CreateRoleButton;

    private const float NEXT_PRESS_TIME_DELAY = 10f;                        //SDK登录按钮冷却时间  
    private GameObject itemRoot01;
    private GameObject itemRoot02;
    private GameObject itemRoot03;
    private GameObject itemRoot04;
    private ComponentBase m_PlacardComponentBase;
    private GameObject m_ClickSprite;
    private GameObject m_FirstPanel;
    private GameObject m_SecondPanel;
    private GameObject m_Agreementlabel;
    public GameObject m_firstTag;
    public GameObject m_SecondTag;
    public GameObject m_Title;
    public GameObject m_Text;
    public GameObject m_Panel;
    public UIScrollView m_RightScrollView;
    public GameObject m_Table;

    /// <summary>
    /// Page 1 agreement text, one array entry per line; Start fills it by splitting on '\n' and
    /// Init puts each entry in its own label.
    /// </summary>
    string[] m_GameAgreement;
    string[] m_GameAgreement2;

    private MessageTips messageTip;
    #endregion

    #region 背景动画变量属性
    private GameObject m_fengmianModel;
    private GameObject m_Mask;
    private bool m_CGChecked = false;                   //set once CheckAndPlayCG has decided on the video
    #endregion

    #region 倒计时变量 
    private GameObject m_TipLabelGo;
    private UILabel m_TipLabel;
    private UIButton m_EnterBtn;
    private UILabel m_CountDownTimeLab;

    /// <summary>
    /// Server titles keyed by ServerId; built once by InitSvrTitleLst, cleared and set to null in
    /// OnDestroy.
    /// </summary>
    private Dictionary<int, SvrTitle> m_SvrTitleCfg;
    /// <summary>
    /// Atlas preload tasks keyed by the title's Pargma1 path, so titles sharing an atlas share one
    /// load task.
    /// </summary>
    private Dictionary<string, PreloadRsTask> m_AtlasDict;
    /// <summary>
    /// Downloaded title textures keyed by their URL; filled by DownCDNTex and destroyed in
    /// OnDestroy.
    /// </summary>
    private Dictionary<string, Texture> m_TexDict;

    /// <summary>
    /// Id of the repeating CountDown timer created at the end of Start.
    /// </summary>
    private int m_TimerId;
    #endregion

    #region static func
    /// <summary>
    /// Does nothing until the hotfix config is loaded. It builds m_SvrTitleCfg only once, then
    /// creates the asset dictionaries only once and queues the loads. Any exception is logged and
    /// swallowed, so a bad title entry leaves the login screen running without titles.
    /// </summary>
    private void InitSvrTitleLst()
    {
        if (!HotfixCfgMgr.Instance.IsInit())
            return;
        try
        {
            // If two titles share a ServerId, the later entry overwrites the earlier one in the
            // dictionary.
            if (null == m_SvrTitleCfg)
            {
                m_SvrTitleCfg = new Dictionary<int, SvrTitle>();
                SvrTitle[] sts = HotfixCfgMgr.Instance.GetSvrTitles();
                if (null == sts)
                    return;

                foreach (SvrTitle item in HotfixCfgMgr.Instance.GetSvrTitles())
                {
                    m_SvrTitleCfg[item.ServerId] = item;
                }
            }
            //初始化t_Pargma1的asset
            if (null != m_AtlasDict && null != m_SvrTitleCfg)
                return;
            m_AtlasDict = new Dictionary<string, PreloadRsTask>();
            m_TexDict = new Dictionary<string, Texture>();
            var enumerator = m_SvrTitleCfg.GetEnumerator();
            while (enumerator.MoveNext())
            {                
                var item = enumerator.Current.Value;
                // Each distinct atlas path gets one PreloadRsTask handed to the asset bundle
                // manager; duplicates are skipped by the ContainsKey check.
                if (item.IsAtlas() || item.IsAtlasAni())
                {
                    if (!string.IsNullOrEmpty(item.Pargma1) && !m_AtlasDict.ContainsKey(item.Pargma1))
                    {
                        PreloadRsTask preLoadRsTask = new PreloadRsTask(item.Pargma1, -1);
                        GameManager.gameManager.ABManager.AddLoadTask(preLoadRsTask);
                        m_AtlasDict.Add(item.Pargma1, preLoadRsTask);
                    }
                }
                else if (!string.IsNullOrEmpty(item.Pargma1) && item.IsCDNTex())
                {
                    // Only finished downloads are in m_TexDict, so two titles with the same URL
                    // can both start a download; DownCDNTex caches only the first result that
                    // arrives.
                    if (!m_TexDict.ContainsKey(item.Pargma1))
                    {
                        StartCoroutineManager.inst.StartCoroutine(DownCDNTex(item.Pargma1));
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Errors are logged and swallowed, so the login screen still opens with partly built
            // title data.
            LogModule.ErrorLog("### " + e.ToString());
        }
    }

    /// <summary>
    /// Downloads a title texture and caches it under its URL, unless the URL is already cached or
    /// the UI was destroyed meanwhile. On failure nothing is cached, and servers using that title are
    /// shown without a texture.
    /// </summary>
    private IEnumerator DownCDNTex(string url)
    {
        WWW req = new WWW(url);
        yield return req;
        if (string.IsNullOrEmpty(req.error))
        {
            if (null != m_TexDict && !m_TexDict.ContainsKey(url))
                m_TexDict.Add(url, req.texture);
        }
        else
        {
            LogModule.ErrorLog("### DownSvrTitleCfgCo  " + req.error + " " + url);
        }
        req.Dispose();
    }

    /// <summary>
    /// Looks the title up by the item's IndexNumber. It passes a texture only for CDN titles whose
    /// download has finished and a load task only for atlas titles; otherwise it passes null.
    /// Servers with no title entry are left untouched.
    /// </summary>
    private void UpdateServerTitle(ServerItemProperty svrItem)
    {
        SvrTitle _title = null;
        if (null != m_SvrTitleCfg && m_SvrTitleCfg.TryGetValue(svrItem.IndexNumber, out _title))
        {
            Texture _tex = null;
            // A download still in flight is not in m_TexDict yet, so that item gets a null texture
            // on this call.
            if (_title.IsCDNTex() && m_TexDict.ContainsKey(_title.Pargma1))
                _tex = m_TexDict[_title.Pargma1];

            PreloadRsTask _task = null;
            if ((_title.IsAtlas() || _title.IsAtlasAni()) && m_AtlasDict.ContainsKey(_title.Pargma1))
                _task = m_AtlasDict[_title.Pargma1];
            svrItem.UpdateSvrTitle(_title, _tex, _task);
        }
    }
    #endregion
    /// <summary>
    /// Widgets are read by fixed index from the attribute lists, so reordering the prefab's lists
    /// breaks the bindings.
    /// </summary>
    public override void Awake()
    {
        // Runs first so the title asset loads are queued before the server list is built in Start.
        InitSvrTitleLst();
        AttributeList attr = GetAttrList();
        
        //初始化属性
        m_loginMount = attr.m_lstGameObj[0];
        // Indices 0–39 are read unconditionally; 43 and 44 are read only in the LyQQ branch below.
        m_serverMount = attr.m_lstGameObj[1];
        m_CommonServerGrid = attr.m_lstGameObj[2].GetComponent<UIGrid>();
        m_RecommendServerGrid = attr.m_lstGameObj[3].GetComponent<UIGrid>();
        m_serverListGrid = attr.m_lstGameObj[4].GetComponent<UIGrid>();
        m_TuijianGrid = attr.m_lstGameObj[5].GetComponent<UIGrid>();
        m_serverListItemObj = attr.m_lstGameObj[6];
        m_CommonServerBtn = attr.m_lstGameObj[7];
        m_BtnScrolView = attr.m_lstGameObj[8].GetComponent<UIScrollView>();
        m_CommonScrolView = attr.m_lstGameObj[9].GetComponent<UIScrollView>();
        m_RecommendScrolView = attr.m_lstGameObj[10].GetComponent<UIScrollView>();
        m_TuiJianScrolView = attr.m_lstGameObj[11].GetComponent<UIScrollView>();
        m_CommonServerPanel = attr.m_lstGameObj[12];
        m_RecommendServerPanel = attr.m_lstGameObj[13];
        m_TuiJianPanel = attr.m_lstGameObj[14];
        m_selectedServerObj = CheckAndAddComp<SelectedServerInfo>(attr.m_lstGameObj[15]);
        m_enterGameButton = attr.m_lstGameObj[16].GetComponent<UIButton>();
        m_selectedServerButton = attr.m_lstGameObj[17].GetComponent<UIButton>();
        m_afterYYBSDKLoginPanel = attr.m_lstGameObj[18];
        m_beforeYYBSDKLoginPanel = attr.m_lstGameObj[19];
        EngineVersionLabel = attr.m_lstLabel[0];
        ProductVersionLabel = attr.m_lstLabel[1];
        m_lblAccount = attr.m_lstLabel[2];
        m_CountDownTimeLab = attr.m_lstLabel[3];
        m_MessageTips = CheckAndAddComp<MessageTips>(attr.m_lstGameObj[20]);
        m_SelectAccountBtn = attr.m_lstGameObj[21];
        m_loginBtnEffectPoint = attr.m_lstGameObj[22];
        m_ResPlaCard = attr.m_lstGameObj[24];
        m_ClickSprite = attr.m_lstGameObj[25];
        m_FirstPanel = attr.m_lstGameObj[26];
        m_SecondPanel = attr.m_lstGameObj[27];
        m_Agreementlabel = attr.m_lstGameObj[28];
        m_firstTag = attr.m_lstGameObj[29];
        m_SecondTag = attr.m_lstGameObj[30];
        m_Title = attr.m_lstGameObj[31];
        m_Text = attr.m_lstGameObj[32];
        m_Panel = attr.m_lstGameObj[33];
        m_RightScrollView = attr.m_lstGameObj[34].GetComponent<UIScrollView>();
        m_Table = attr.m_lstGameObj[35];
        m_UserCenterBtn = attr.m_lstGameObj[36];
        m_fengmianModel = attr.m_lstGameObj[37];
        m_Mask = attr.m_lstGameObj[38];
        m_TipLabelGo = attr.m_lstGameObj[39];
        m_TipLabel = m_TipLabelGo.GetComponent<UILabel>();
        // The tip label starts hidden.
        UIChecker.SetActive(m_TipLabelGo, false);
        // The logo is hidden until SetLogo decides whether to show the built-in image or load a
        // replacement.
        m_TopRight = this.transform.Find("TopRight");
        if (m_TopRight != null) {
            logoObj = m_TopRight.transform.Find("Texture");
            if (logoObj != null) {
                logoObj.gameObject.SetActive(false);
                SetLogo();
            }
        }

        // Four empty child nodes are created once; the null checks keep repeated calls from
        // creating more.
        if (itemRoot01 == null) itemRoot01 = UIManager.CreateEmptyNode(gameObject);
        if (itemRoot02 == null) itemRoot02 = UIManager.CreateEmptyNode(gameObject);
        if (itemRoot03 == null) itemRoot03 = UIManager.CreateEmptyNode(gameObject);
        if (itemRoot04 == null) itemRoot04 = UIManager.CreateEmptyNode(gameObject);
 
        // Button indices 18 and 19 both enter the game; 19 is kept as m_EnterBtn and starts
        // hidden.
        attr.m_lstUIButton[0].onClick.Add(new EventDelegate(new EventDelegate.Callback(ShowPlacardBtnOnClick)));
        attr.m_lstUIButton[1].onClick.Add(new EventDelegate(new EventDelegate.Callback(OnClickSelectedServerButton)));
        attr.m_lstUIButton[3].onClick.Add(new EventDelegate(new EventDelegate.Callback(CreateRole)));
        attr.m_lstUIButton[4].onClick.Add(new EventDelegate(new EventDelegate.Callback(OnClickCloseServerButton)));
        attr.m_lstUIButton[5].onClick.Add(new EventDelegate(new EventDelegate.Callback(QQBtnOnClick)));
        attr.m_lstUIButton[6].onClick.Add(new EventDelegate(new EventDelegate.Callback(WeiXinBtnOnClick)));
        attr.m_lstUIButton[7].onClick.Add(new EventDelegate(new EventDelegate.Callback(OnAgreeBtnClick)));
        attr.m_lstUIButton[8].onClick.Add(new EventDelegate(new EventDelegate.Callback(OnShowAgreementBtnClick)));
        attr.m_lstUIButton[9].onClick.Add(new EventDelegate(new EventDelegate.Callback(OnShowAgreement2BtnClick)));
        attr.m_lstUIButton[10].onClick.Add(new EventDelegate(new EventDelegate.Callback(FirstCancelClick)));
        attr.m_lstUIButton[11].onClick.Add(new EventDelegate(new EventDelegate.Callback(FirstDefine)));
        attr.m_lstUIButton[12].onClick.Add(new EventDelegate(new EventDelegate.Callback(SecondDefine)));
        attr.m_lstUIButton[13].onClick.Add(new EventDelegate(new EventDelegate.Callback(SecondCancel)));
        attr.m_lstUIButton[14].onClick.Add(new EventDelegate(new EventDelegate.Callback(OnShowAgreementBtnClick)));
        attr.m_lstUIButton[15].onClick.Add(new EventDelegate(new EventDelegate.Callback(OnShowAgreement2BtnClick)));
        attr.m_lstUIButton[16].onClick.Add(new EventDelegate(new EventDelegate.Callback(OnClickUI)));
        attr.m_lstUIButton[17].onClick.Add(new EventDelegate(new EventDelegate.Callback(OnClickUI)));
        attr.m_lstUIButton[18].onClick.Add(new EventDelegate(new EventDelegate.Callback(OnClickEnetrGame)));
        m_EnterBtn = attr.m_lstUIButton[19];
        m_EnterBtn.onClick.Add(new EventDelegate(new EventDelegate.Callback(OnClickEnetrGame)));
        m_UserCenterBtn.GetComponent<UIButton>().onClick.Add(new EventDelegate(new EventDelegate.Callback(ShowUserCenter)));
        m_EnterBtn.gameObject.SetActive(false);

        // The agreement label is hidden when AndroidVersionAdpt reports that the privacy policy
        // can't be shown.
        if (!AndroidVersionAdpt.IsCanShowPrivacyPolicy())
        {
            m_Agreementlabel.SetActive(false);
        }

        // In LyQQ builds the two extra labels at indices 43 and 44 are hidden if present.
        if (EnvUtils.IsLyQQ())
        {
            m_LabelComp1Go = attr.m_lstGameObj[43];
            m_LabelComp2Go = attr.m_lstGameObj[44];
            if (null != m_LabelComp1Go)
            {
                UIChecker.SetActive(m_LabelComp1Go, false);
            }

            if (null != m_LabelComp2Go)
            {
                UIChecker.SetActive(m_LabelComp2Go, false);
            }
        }
        // The video check runs on the shared coroutine runner, while the mask wait runs on this
        // component's own coroutines.
        StartCoroutineManager.inst.StartCoroutine(CheckAndPlayCG());

        AddAndProcessCoroutine(WaitForVideoPlayer());

        // OnEnable and Start are run here directly, so all Start setup is done by the end of
        // Awake.
        OnEnable();
        Start();
        HideMessageTip();
        // The user centre button is shown only on IxviVex channels, and only while the SDK reports
        // a login.
        if(ChanConnector.IsIxviVexAnyChannel()) {
             m_UserCenterBtn.SetActive(ChanConnector.s_IsLogined);
        }
        else {
            m_UserCenterBtn.SetActive(false);
        }
        CreateUpdateTimer(UpdateTimerType.FRAME);
        // IOS不提供公告业务
        attr.m_lstUIButton[0].gameObject.SetActive(!IsIOSAndTiShen());
        // Runs at the end of every Awake: it hides the first panel, clears IsFirstLogin and stores
        // the agreement as accepted.
        FirstDefine();

        QKDot.Instance.RecordDot("LoginUI");
    }

    /// <summary>
    /// Checks for the intro video by requesting it from app data. The video is used only if that
    /// request succeeds and a "bg" child exists; the static background is then hidden and a
    /// VideoPlayerControl is created at the BGM volume. m_CGChecked is set on every path, which
    /// lets WaitForVideoPlayer finish.
    /// </summary>
    IEnumerator CheckAndPlayCG()
    {
        string cgUrl = PathConfig.Instance.GetAppDataURL("/start02.mp4");

        UnityWebRequest req = UnityWebRequest.Get(cgUrl);
        yield return req.SendWebRequest();
        bool IsUseCG = string.IsNullOrEmpty(req.error);
        req.Dispose();
        Transform bgTr = this.transform.Find("bg");
        // Without a "bg" child the video is never used, even when the file loads.
        IsUseCG &= null != bgTr;
        UIChecker.SetActive(bgTr?.gameObject, !IsUseCG);
        if (IsUseCG)
        {
            GameObject videoPlayer = new GameObject();
            videoPlayerControl = videoPlayer.AddComponent<VideoPlayerControl>();
            videoPlayerControl.SetVideoPlayerSoundVolume(PlayerPreferenceData.BGMVolume);
            videoPlayerControl.BeginVideoPlayer();
        }
        m_CGChecked = true;
    }

    /// <summary>
    /// True only on iOS builds for which GfxLogicBrige reports IsTiShenFu.
    /// </summary>
    private bool IsIOSAndTiShen()
    {
        return GfxLogicBrige.Instance.IsTiShenFu() && EnvUtils.IsUNITY_IOS();
    }


    /// <summary>
    /// Calls EnvUtils.IsLyBT by reflection, so builds without that public static method get false
    /// instead of a compile error; then it falls back to IsLyBT1Y the same way.
    /// </summary>
    private bool IsLyBT()
    {
        bool res = false;
        var method = typeof(EnvUtils).GetMethod("IsLyBT", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
        if (null != method)
        {
            object retObj = method.Invoke(null, null);
            if (null != retObj)
            {
                res = (bool)retObj;
            }
        }

        // A true result from IsLyBT skips the IsLyBT1Y lookup.
        if (false == res)
        {
            res = IsLyBT1Y();
        }
        return res;

    }
    private bool IsLyBT1Y()
    {
        bool res = false;
        var method = typeof(EnvUtils).GetMethod("IsLyBT1Y", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
        if (null != method)
        {
            object retObj = method.Invoke(null, null);
            if (null != retObj)
            {
                res = (bool)retObj;
            }
        }
        return res;
    }
    /// <summary>
    /// For LYZX, LyQQ or LyBT builds the logo stays hidden until LoadTexture succeeds; for all
    /// other builds the built-in logo is shown at once.
    /// </summary>
    private void SetLogo()
    {
        if (EnvUtils.IsLYZX() || EnvUtils.IsLyQQ()   || IsLyBT())
        {
            StartCoroutineManager.inst.StartCoroutine(LoadTexture());
        }
        else
        {
            logoObj.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Picks the logo file by the same channel checks as SetLogo, in the same order, and loads it
    /// through UnityWebRequest.
    /// </summary>
    IEnumerator LoadTexture()
    {
        string textureFile = "ixvivex_unity_logo.png";
        if (EnvUtils.IsLYZX())
        {
            textureFile = "zx_logo.png";
        }
        else if (EnvUtils.IsLyQQ())
        {
            textureFile = "logo_yuanzun.png";
        }
        else if (IsLyBT())
        {
            textureFile = "logo.png";
        }
        string url = textureFile;
        // A plain file name is resolved under streamingAssetsPath; when that path is empty,
        // dataPath + "/StreamingAssets/" is used instead.
        if (textureFile.IndexOf("://") == -1) {
            string dataPath = Application.streamingAssetsPath;
            if (dataPath == "") dataPath = Application.dataPath + "/StreamingAssets/";
            url = Path.Combine(dataPath, textureFile);
        } 
        
        if (!url.Contains("://")) url = "file://" + url;
        Debug.LogFormat("try load texture logo from {0}", url);
        UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url);

        yield return uwr.SendWebRequest();

        // On error the logo object stays inactive; MakePixelPerfect still runs on every path.
        UITexture logoTex = logoObj.GetComponent<UITexture>();
        if (!string.IsNullOrEmpty(uwr.error))
        {
        }
        else
        {
            logoObj.gameObject.SetActive(true);
            logoTex.mainTexture = DownloadHandlerTexture.GetContent(uwr);
        }
        uwr.Dispose();
        logoTex.MakePixelPerfect();
    }

    IEnumerator WaitForVideoPlayer()
    {
        // Waits until the video check is done and, when it set up a video, until the video is
        // actually playing before removing the mask.
        while (!m_CGChecked || (null != videoPlayerControl && !videoPlayerControl.videoPlayer.isPlaying))
        {
            yield return new WaitForEndOfFrame();
        }
        m_Mask.SetActive(false);
    }

    private void ShowUserCenter()
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(22021, 1.0f);
        ChanConnector.ShowUserCenter();
    }
    /// <summary>
    /// Clears every message label and hides their root.
    /// </summary>
    private void HideMessageTip()
    {
        m_MessageTips.HideAllLabel();
        m_MessageTips.SetRootObjActive(false);
    }

    private void OnClickUI()
    {
        m_Panel.SetActive(false);
    }

    /// <summary>
    /// Quits through an activity method on Android or Application.Quit on iOS; on any other
    /// platform nothing happens.
    /// </summary>
    private void SecondCancel()
    {
        if (EnvUtils.IsUNITY_ANDROID())
        {
            AndroidFuction.CallUnityPlayerActivityMethod<string>("quit");
        }
        else if(EnvUtils.IsUNITY_IOS()){
            Application.Quit();
        }
        
    }

    private void SecondDefine()
    {
        m_SecondPanel.SetActive(false);
    }

    /// <summary>
    /// Accepting the first prompt also ticks the agreement checkbox through SetGameArgeement.
    /// </summary>
    private void FirstDefine()
    {
        m_FirstPanel.SetActive(false);
        PlayerPreferenceData.IsFirstLogin = false;
        SetGameArgeement(true);
    }
    private void FirstCancelClick()
    {
        m_FirstPanel.SetActive(false);
        SetGameArgeement(false);
    }
    private void OnShowAgreement2BtnClick()
    {
        InitLeftTag();
        m_Panel.SetActive(true);
        Init(2);
        m_RightScrollView.ResetPosition();
    }
    /// <summary>
    /// Fills the text before ResetPosition, so the scroll view starts at the top of the new page.
    /// </summary>
    private void OnShowAgreementBtnClick()
    {
        InitLeftTag();
        m_Panel.SetActive(true);
        Init(1);
        m_RightScrollView.ResetPosition();
    }
    /// <summary>
    /// Toggles acceptance: each click flips the stored preference and the checkbox sprite together.
    /// </summary>
    private void OnAgreeBtnClick()
    {
        if (!PlayerPreferenceData.IsAgreeGameAgreement)
        {
            SetGameArgeement(true);
        }
        else
        {
            SetGameArgeement(false);
        }
    }
    /// <summary>
    /// Keeps the checkbox sprite and the saved preference in step; all agreement changes go through
    /// here.
    /// </summary>
    private void SetGameArgeement(bool isAgree)
    {
        m_ClickSprite.SetActive(isAgree);
        PlayerPreferenceData.IsAgreeGameAgreement = isAgree;
    }
       
    #region 公告正文

    #region 左侧协议标签

    /// <summary>
    /// Sets both tab captions from the client string table.
    /// </summary>
    public void InitLeftTag()
    {
        m_firstTag.transform.Find("NameLabel").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(2003233);
        m_SecondTag.transform.Find("NameLabel").GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(2003234);
    }

    #endregion

    #region 右侧协议正文

    /// <summary>
    /// Page 1 shows m_GameAgreement and any other value shows m_GameAgreement2. Line labels are
    /// named by their index and reused across calls; new ones are cloned from m_Text. It needs the
    /// arrays built in Start.
    /// </summary>
    public void Init(int page)
    {
        if (page == 1)
        {
            m_firstTag.transform.Find("Selected").gameObject.SetActive(true);
            m_firstTag.transform.Find("UnSelected").gameObject.SetActive(false);
            m_SecondTag.transform.Find("Selected").gameObject.SetActive(false);
            m_SecondTag.transform.Find("UnSelected").gameObject.SetActive(true);
            m_Title.GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(2003233);

            // Hides the existing numbered line labels first, so lines left over from a longer page
            // stay hidden.
            for (int i = 0; i < m_Table.transform.childCount - 1; ++i)
            {
                m_Table.transform.Find(i.ToString()).gameObject.SetActive(false);
            }

            // For example, a 3-line text reuses or creates children "0", "1" and "2" and shows
            // each with its line.
            for (int i = 0; i < m_GameAgreement.Length; i++)
            {
                GameObject go;
                if (m_Table.transform.Find(i.ToString()) == null)
                {
                    go = Instantiate(m_Text, m_Table.transform);
                    go.name = i.ToString();
                    go.SetActive(true);

                    go.GetComponent<UILabel>().text = m_GameAgreement[i];
                }
                else
                {
                    go = m_Table.transform.Find(i.ToString()).gameObject;
                    go.SetActive(true);
                    go.GetComponent<UILabel>().text = m_GameAgreement[i];
                }
            }


        }
        else
        {
            m_firstTag.transform.Find("Selected").gameObject.SetActive(false);
            m_firstTag.transform.Find("UnSelected").gameObject.SetActive(true);
            m_SecondTag.transform.Find("Selected").gameObject.SetActive(true);
            m_SecondTag.transform.Find("UnSelected").gameObject.SetActive(false);
            m_Title.GetComponent<UILabel>().text = StrDictionary.GetClientDictionaryString(2003234);
            for (int i = 0; i < m_Table.transform.childCount - 1; ++i)
            {
                m_Table.transform.Find(i.ToString()).gameObject.SetActive(false);
            }

            for (int i = 0; i < m_GameAgreement2.Length; i++)
            {
                GameObject go;
                if (m_Table.transform.Find(i.ToString()) == null)
                {
                    go = Instantiate(m_Text, m_Table.transform);
                    go.name = i.ToString();
                    go.SetActive(true);

                    go.GetComponent<UILabel>().text = m_GameAgreement2[i];
                    var str = m_GameAgreement2[i];
                    // Lines containing "[url" get a click handler that checks for a link under the
                    // tap.
                    if (str.Contains("[url"))
                    {
                        UIEventListener.Get(go).onClick = OpenUrl;
                    }
                }
                else
                {
                    go = m_Table.transform.Find(i.ToString()).gameObject;
                    go.SetActive(true);
                    go.GetComponent<UILabel>().text = m_GameAgreement2[i];
                }
            }
        }

        // repositionNow asks NGUI's UITable to lay out the rows again, since lines were shown,
        // hidden or added.
        UITable tb = m_Table.GetComponent<UITable>();
        tb.repositionNow = true;

    }

    /// <summary>
    /// Reads the url under the last touch position from the label; the browser is opened only when
    /// the tap lands on a url span.
    /// </summary>
    public void OpenUrl(GameObject go)
    {
        Vector3 point = UICamera.lastWorldPosition;
        string url = go.GetComponent<UILabel>().GetUrlAtPosition(point);
        if (!string.IsNullOrEmpty(url))
        {
            Application.OpenURL("https://hd.lenovomm.com/activity01/privacy/index.html");
        }
    }

    #endregion
    #endregion

    /// <summary>
    /// Editor and custom-account builds get an editable account field; every other build hides the
    /// account selector.
    /// </summary>
    private void SwitchAccountSystem()
    {
        if (EnvUtils.IsUnity_Editor() || EnvUtils.IsCustomAccout())
        {
            if (string.IsNullOrEmpty(PlayerPreferenceData.LastAccount))
            {
                // An empty account is seeded once with the current tick count, so each new install
                // gets a distinct default name that is then kept.
                PlayerPreferenceData.LastAccount = DateTime.Now.Ticks.ToString();
            }
            m_SelectAccountBtn.SetActive(true);
            m_lblAccount.text = PlayerPreferenceData.LastAccount;
            m_lblAccount.parent.GetComponent<UIInput>().value = m_lblAccount.text;
        }
        else
        {
            m_SelectAccountBtn.SetActive(false);
        }

    }
    private void Start()
    {

        SwitchAccountSystem();

        // Appends to the label's existing text, so each call adds to whatever the prefab holds.
        EngineVersionLabel.text += UnityEngine.Application.unityVersion;
        // Hotfix builds put "_v" between channel id and version, others just "_"; for example
        // channel 1001 and version 1.0.3 give "1001_v1.0.3" or "1001_1.0.3".
        if (EnvUtils.IsHotFix())
            ProductVersionLabel.text += ChanConnector.GetChannelId() + "_v" + GfxLogicBrige.Instance.GameVersion;
        else
            ProductVersionLabel.text += ChanConnector.GetChannelId() + "_" + GfxLogicBrige.Instance.GameVersion;
        // Reports the milliseconds since game start to the channel connector.
        ChanConnector.onFinishLoaded((int)((Time.time - GfxLogicBrige.Instance.GameStartTime) * 1000f));
        GameManager.gameManager.m_LoginData.AccData.m_bIsSavedAccount = false;
        InitServerList();
        InitSelectedServerButton();
        InitCommonServerBtn();
        // The placard is added under the separate PopUIRoot at depth 202, outside this UI's
        // hierarchy, so OnDestroy destroys it explicitly.
        GameObject root = GameObject.Find("UI Root/PopUIRoot");
        m_GOPlacard = NGUITools.AddChild(root, m_ResPlaCard, false);
        m_PlacardComponentBase = CheckAndAddComp<PlacardUI>(m_GOPlacard);
        m_GOPlacard.GetComponent<UIPanel>().depth = 202;
        m_GOPlacard.SetActive(false);
        // On YSDK channels that aren't logged in yet, the pre-login panel is shown in place of the
        // normal one.
        if (ChanConnector.IsYSDKChannel() && !ChanConnector.s_IsLogined)
        {
            m_afterYYBSDKLoginPanel.SetActive(false);
            m_beforeYYBSDKLoginPanel.SetActive(true);
        }
        else
        {
            m_afterYYBSDKLoginPanel.SetActive(true);
            m_beforeYYBSDKLoginPanel.SetActive(false);
        }
        InitEffects();
        // Cleared before the sign-in branch, so that the countdown is blocked only where
        // ShowPlacardPanel below really opens the announcement.
        GameManager.gameManager.LoginInfo.m_isOpenedPlacardUI = false;
        // Editor, custom-account and LyQQ builds skip the channel SDK and go straight to
        // SDKLoginSuccess with an empty string.
        if (EnvUtils.IsUnity_Editor() || EnvUtils.IsCustomAccout() || EnvUtils.IsLyQQ())
        {
            SDKLoginSuccess(string.Empty);
        }
        else
        {
            // Without an SDK login the login is started; with one, the account is fetched and the
            // announcement opens when auto-announcement is on.
            if (!ChanConnector.s_IsLogined)
            {
                StartSDKLogin();
            }
            else
            {
                AccountInfo.StartGetAccount();
                if (GfxLogicBrige.Instance.IsAutoGongGao())
                {
                    ShowPlacardPanel();
                }
            }
        }
        //记录当前设备激活
        GameStatics.DeviceActivationMonitor(330);

        // Shows the stored acceptance; FirstDefine in Awake has already set it to true at this
        // point.
        m_ClickSprite.SetActive(PlayerPreferenceData.IsAgreeGameAgreement);

        InitPrivacyAndPolicy();

        #region GameAgreeAgreement TabNum               

        // On the Is_LENOVO_Channel build the extra policy text is appended to the privacy text
        // before it is split into lines.
        if (AndroidVersionAdpt.Is_LENOVO_Channel())
        {
            realPrivacyPolicy = PrivacyPolicy + LenovoPrivacyPolicy;
        }
        else
        {
            realPrivacyPolicy = PrivacyPolicy;
        }
        m_GameAgreement = UserPolicy.Split('\n');
        m_GameAgreement2 = realPrivacyPolicy.Split('\n');
        #endregion

        // The countdown length comes from client config 40101; if it is missing, m_CurTime and
        // m_DefalutTime keep their earlier values.
        Shark.FB_ClientConfig config = FB_ClientConfigProvider.Instance.GetDataById(40101);
        if (config != null)
        {
            m_CurTime = m_DefalutTime = config.Param;
        }

        // A repeating timer that calls CountDown; its id is kept in m_TimerId.
        m_TimerId = CreateAndAddTimer(0, 1, -1, false, CountDown, null, null, null);
    }

    /// <summary>
    /// Ticks the auto-enter countdown only while no blocking panel is open. For example, with a
    /// default of 3 the label shows 3, 2, 1, then 0, and the game is entered. Opening any blocking
    /// panel resets the count to the default and clears the label.
    /// </summary>
    private void CountDown(object o)
    {
        // Blocking states are the announcement flag, the server list, the two prompt panels and
        // the agreement panel. A default of -1 disables the countdown entirely.
        if (m_CurTime > -1 && GameManager.gameManager.LoginInfo.m_isOpenedPlacardUI == false && m_serverMount.activeSelf == false && m_SecondPanel.activeSelf == false && m_FirstPanel.activeSelf == false && m_Panel.activeSelf == false)
        {
            // If the user never accepted, the agreement is accepted on their behalf before
            // entering.
            if (m_CurTime <= 0)
            {
                m_CountDownTimeLab.text = StrDictionary.GetClientDictionaryString(30631, 0);
                if(!PlayerPreferenceData.IsAgreeGameAgreement){SetGameArgeement(true);}
                OnClickEnetrGame();
            }
            else
            {
                m_CountDownTimeLab.text = StrDictionary.GetClientDictionaryString(30631, m_CurTime);
                m_CurTime -= 1;
            }
        }
        else
        {
            // The compare avoids rewriting the label on every tick while a panel stays open.
            if (m_CurTime != m_DefalutTime)
            {
                m_CurTime = m_DefalutTime;
                m_CountDownTimeLab.text = "";
            }
        }
        
    }

    /// <summary>
    /// Starts YSDK login with mode 2; QQBtnOnClick below uses mode 1.
    /// </summary>
    public void WeiXinBtnOnClick()
    {
        ChanConnector.ysdkStartLogin(2);
    }

    public void QQBtnOnClick()
    {
        ChanConnector.ysdkStartLogin(1);
    }

    //点击腾讯账号登陆
    private void StartSDKLogin()
    {
        // The time is recorded even in editor and custom-account builds, where the SDK call itself
        // is skipped.
        fLastSDKLoginTime = Time.time;
        if (!EnvUtils.IsUnity_Editor() && !EnvUtils.IsCustomAccout())
            ChanConnector.StartLogin();
    }
    private void ShowGongGao()
    {

    }

    private void InitEffects()
    {
    }

    #region 进入游戏
    /// <summary>
    /// Shortcut to the main player held by ObjManager.
    /// </summary>
    private Obj_MainPlayer MainPlayer
    {
        get { return ObjManager.GetInstance().MainPlayer; }
    }
    #endregion

    #region 显示公告
    public void ShowPlacardBtnOnClick()
    {
        GameManager.gameManager.SoundManager.PlaySoundEffect(22021, 1.0f);
        ShowPlacardPanel();
    }
    /// <summary>
    /// Sets the flag that pauses CountDown before showing the popup. On iOS TiShen builds the popup
    /// is skipped but the flag is still set, so the countdown stays paused.
    /// </summary>
    private void ShowPlacardPanel()
    {
        GameManager.gameManager.LoginInfo.m_isOpenedPlacardUI = true;
        if(!IsIOSAndTiShen() )
            UIAnimationUtil.AddPopUIAnimation((int)GameLayerMask.LayerMask3DUI, m_GOPlacard);        
    }
    
    #region ccutil相关
    /// <summary>
    /// Releases what this UI created: title data, the placard object under PopUIRoot, atlas bundle
    /// lifetimes and downloaded textures.
    /// </summary>
    public override void OnDestroy()
    {
        if (null != m_SvrTitleCfg)
            m_SvrTitleCfg.Clear();
        m_SvrTitleCfg = null;
        // The placard lives under PopUIRoot, outside this object's hierarchy, so it has to be
        // destroyed by hand.
        UnityEngine.Object.Destroy(m_GOPlacard);

        #region 释放引用
        if (null != m_AtlasDict)
        {
            var atlasEnumerator = m_AtlasDict.GetEnumerator();
            while (atlasEnumerator.MoveNext())
            {
                // Sets each preloaded atlas bundle's child and minimum lifetimes to 1.
                atlasEnumerator.Current.Value.m_ABLoader.bundleInfo.ResetChildLifeTimeAfterPreload(1);
                atlasEnumerator.Current.Value.m_ABLoader.bundleInfo.minLifeTime = 1;
            }
            m_AtlasDict.Clear();
        }
        m_AtlasDict = null;

        // Downloaded textures belong only to this cache, so each is destroyed before the cache is
        // cleared.
        if (null != m_TexDict)
        {
            var texEnumerator = m_TexDict.GetEnumerator();
            while (texEnumerator.MoveNext())
            {
                DestroyObject(texEnumerator.Current.Value);
            }
            m_TexDict.Clear();
        }
        // A null m_TexDict makes any DownCDNTex still running drop its result instead of caching
        // it.
        m_TexDict = null;
        #endregion
    }
    #endregion
    #endregion
}
