using Games.GlobeDefine;
using UnityEngine;

/// <summary>
/// The game's start component, on the root GameObject of the first scene and kept across scenes.
/// Its Start runs the client's startup: URL prefix, hotfix config, client config, patch update.
/// </summary>
public class UnityInvoke : MonoBehaviour
{
    public static UnityInvoke Instance;

    private GameManager m_GameManager;
    private bool m_GameStarted;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        m_GameManager = new GameManager();
        m_GameManager.Awake();
    }

    void Start()
    {
        URLConfig.Instance.RefixURL();
        HotfixCfgMgr.Instance.GetHotfixCfgFromCDN();
        ClientCfg.GetClientCfg(OnClientCfg);
    }

    private void OnClientCfg(bool ok)
    {
        if (!ok)
        {
            LogModule.ErrorLog("### startup stopped: no client config for this platform");
            return;
        }
        new PatchUpdater().StartUpdate(OnPatchFinished);
    }

    private void OnPatchFinished(bool ok)
    {
        if (!ok)
        {
            LogModule.ErrorLog("### startup stopped: the patch update failed");
            return;
        }
        HotfixCfgMgr hotfix = HotfixCfgMgr.Instance;
        SvrTitle[] titles = hotfix.GetSvrTitles();
        Debug.Log("startup finished; hotfix config: loaded " + hotfix.IsInit() + ", OpenLog " + hotfix.IsOpenLog() + ", OpenGM " + hotfix.IsOpenGM()
            + ", ClientDataByThread " + hotfix.IsLoadClientDataByThread() + ", PublicDataByThread " + hotfix.IsLoadPublicDataByThread()
            + ", MaintainSvrTime '" + hotfix.GetMainSvrTime() + "', server titles " + (titles == null ? 0 : titles.Length));
        StartGame();
    }

    /// <summary>
    /// After the startup: the tables are read, the managers initialised, the game initialised once,
    /// and the login scene loaded (which asks for the login screen). GameManager is ticked from then on.
    /// </summary>
    private void StartGame()
    {
        GameManager.IsFinishReadTables = true;
        m_GameManager.InitManagerScript();
        m_GameManager.InitAfterLoadPublicTxt();
        if (GlobeVar.s_FirstInitGame)
        {
            m_GameManager.InitGame(gameObject);
            GlobeVar.s_FirstInitGame = false;
        }
        m_GameStarted = true;
        LoadingWindow.LoadScene(GameDefine_Globe.SCENE_DEFINE.SCENE_LOGIN);
    }

    void Update()
    {
        if (!m_GameStarted) return;
        m_GameManager.UIUpdate();
        m_GameManager.ObjUpdate();
    }

    void LateUpdate()
    {
        if (m_GameStarted) m_GameManager.LateUpdate();
    }

    void OnApplicationPause(bool paused)
    {
        m_GameManager.OnApplicationPause(paused);
    }

    void OnApplicationQuit()
    {
        m_GameManager.OnApplicationQuit();
    }
}
