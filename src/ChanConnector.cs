/// <summary>
/// The game's wrapper of the channel SDK.
/// </summary>
public static class ChanConnector
{
    public static string GetChannelId()
    {
        return ChannelSdk.ChannelId;
    }

    /// <summary>
    /// The 9S web channel is the web build.
    /// </summary>
    public static bool Is9SWeb()
    {
        return EnvUtils.IsUNITY_WEBGL();
    }

    /// <summary>Whether the channel SDK's login is done; cleared on logout.</summary>
    public static bool s_IsLogined = false;

    public static void OnBackToLoginEnd()
    {
        LogModule.DebugLog("ChanConnector: back to login");
    }

    /// <summary>Leaves the game through the channel; the channel stand-in confirms at once and the game quits.</summary>
    public static void ExitGame()
    {
        LogModule.DebugLog("ChanConnector: exit game");
        if (GameManager.gameManager != null) GameManager.gameManager.QuitApp();
        else UnityEngine.Application.Quit();
    }
}
