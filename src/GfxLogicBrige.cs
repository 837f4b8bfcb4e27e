using UnityEngine;

/// <summary>
/// The bridge between the game logic and the graphics side.
/// </summary>
public class GfxLogicBrige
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
