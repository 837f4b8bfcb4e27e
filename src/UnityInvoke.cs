using UnityEngine;

/// <summary>
/// The game's start component, on the root GameObject of the first scene and kept across scenes.
/// Its Start runs the client's startup: URL prefix, hotfix config, client config, patch update.
/// </summary>
public class UnityInvoke : MonoBehaviour
{
    public static UnityInvoke Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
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
    }
}
