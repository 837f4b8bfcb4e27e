using Games.GlobeDefine;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene changes: GameManager's BeforeChangeScene, the engine's scene load, then RunningScene and
/// OnSceneLoadEnd. The login scene asks for the login screen (UI 31).
/// </summary>
public static class LoadingWindow
{
    private static int m_LoadingScene = -1;
    private static bool m_Hooked;

    public static string SceneName(GameDefine_Globe.SCENE_DEFINE scene)
    {
        return scene == GameDefine_Globe.SCENE_DEFINE.SCENE_LOGIN ? "Login" : "Scene" + (int)scene;
    }

    /// <summary>The loading screen's background, loaded ahead (after create role, before the first scene).</summary>
    public static Texture BgTex { get; private set; }

    public static void PrelaodBgTex()
    {
        if (BgTex == null) BgTex = Resources.Load<Texture>("Texture/LoadingBg");
    }

    public static void LoadScene(GameDefine_Globe.SCENE_DEFINE scene)
    {
        if (!m_Hooked)
        {
            m_Hooked = true;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        if (GameManager.gameManager != null) GameManager.gameManager.BeforeChangeScene();
        m_LoadingScene = (int)scene;
        LogModule.DebugLog("LoadingWindow: loading scene " + SceneName(scene));
        SceneManager.LoadScene(SceneName(scene));
    }

    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (m_LoadingScene < 0) return;
        int id = m_LoadingScene;
        m_LoadingScene = -1;
        GameManager gm = GameManager.gameManager;
        if (gm == null) return;
        gm.RunningScene = id;
        gm.OnSceneLoadEnd();
        LogModule.DebugLog("LoadingWindow: scene " + scene.name + " loaded");
        if (id == (int)GameDefine_Globe.SCENE_DEFINE.SCENE_LOGIN) UIManager.ShowUI(UIInfo.LoginUI);
        else SceneWorld.Enter();
    }
}
