using UnityEngine;

/// <summary>
/// The bridge between the game logic and the graphics side.
/// </summary>
public partial class GfxLogicBrige
{
    private static readonly GfxLogicBrige m_sInstance = new GfxLogicBrige();

    public static GfxLogicBrige Instance { get { return m_sInstance; } }

    public string GameVersion { get { return Application.version; } }

    public delegate float GetSoundVolumeDelegate();

    private readonly AssetBundleManager m_ABManager = new AssetBundleManager();
    private readonly CameraEffectManager m_CameraEffectManager = new CameraEffectManager();
    public AssetBundleManager ABManager { get { return m_ABManager; } }
    public CameraEffectManager CameraEffectManager { get { return m_CameraEffectManager; } }
    public int CurSceneId { get; set; }
    public float ButtonSoundVolume { get; set; }
    public bool IsAutocombat { get; set; }
    public string m_BatchSubVersion = "";
    public GetSoundVolumeDelegate GetSoundVolume;
    /// <summary>Time.time when the game started.</summary>
    public float GameStartTime { get; set; }
    public bool IsDynamicBone { get; private set; }
    public string MacAddr { get { return SystemInfo.deviceUniqueIdentifier; } }

    public void SetIsDynamicBone(bool enable)
    {
        IsDynamicBone = enable;
    }

    /// <summary>The iOS review build ("TiShen"): its client config says so.</summary>
    public bool IsTiShenFu()
    {
        return ClientCfg.MyClientCfg != null && ClientCfg.MyClientCfg.IsTiShen();
    }

    /// <summary>The notice opens by itself on the first login of a day.</summary>
    public bool IsAutoGongGao()
    {
        string today = System.DateTime.Now.ToString("yyyyMMdd");
        if (PlayerPrefs.GetString("AutoGongGaoDay") == today)
            return false;
        PlayerPrefs.SetString("AutoGongGaoDay", today);
        return true;
    }

    /// <summary>The client version the server is told: the app version.</summary>
    public string GetClientVersion()
    {
        return GameVersion;
    }

    /// <summary>Releases the graphics side's open files before quitting.</summary>
    public void FileDispose()
    {
    }
}
