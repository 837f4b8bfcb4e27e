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

    /// <summary>The Tencent YSDK channel: QQ or WeChat sign-in.</summary>
    public static bool IsYSDKChannel()
    {
        return GetChannelId() == "ysdk";
    }

    /// <summary>The IxviVex channels, which have a user centre.</summary>
    public static bool IsIxviVexAnyChannel()
    {
        return (GetChannelId() ?? "").StartsWith("ixvivex");
    }

    /// <summary>
    /// Signs in with the channel SDK, which answers at once with the player's account. YSDK waits
    /// for the player's choice of QQ or WeChat.
    /// </summary>
    public static void StartLogin()
    {
        if (IsYSDKChannel())
            LogModule.DebugLog("ChanConnector: YSDK login waits for QQ or WeChat");
        else
            OnLogin("channel");
    }

    /// <summary>YSDK sign-in: 1 QQ, 2 WeChat.</summary>
    public static void ysdkStartLogin(int type)
    {
        OnLogin(type == 1 ? "QQ" : "WeChat");
    }

    private static void OnLogin(string way)
    {
        LogModule.DebugLog("ChanConnector: " + way + " login as " + ChannelSdk.Account);
        s_IsLogined = !string.IsNullOrEmpty(ChannelSdk.Account);
        if (s_IsLogined)
            AccountInfo.StartGetAccount();
    }

    /// <summary>The signed-in account.</summary>
    public static string GetAccount()
    {
        return s_IsLogined ? ChannelSdk.Account : "";
    }

    public static void ShowUserCenter()
    {
        LogModule.DebugLog("ChanConnector: user centre of " + GetAccount());
    }

    /// <summary>Channel analytics: the login screen took ms to load.</summary>
    public static void onFinishLoaded(int ms)
    {
        LogModule.DebugLog("ChanConnector: loaded in " + ms + " ms");
    }

    /// <summary>Channel analytics: the create-role screen opened.</summary>
    public static void RoleCreatePageEvent()
    {
        LogModule.DebugLog("ChanConnector: create-role page");
    }

    public static void OnBackToLoginEnd()
    {
        LogModule.DebugLog("ChanConnector: back to login");
    }

    /// <summary>Leaves the game through the channel; the channel confirms at once and the game quits.</summary>
    public static void ExitGame()
    {
        LogModule.DebugLog("ChanConnector: exit game");
        if (GameManager.gameManager != null) GameManager.gameManager.QuitApp();
        else UnityEngine.Application.Quit();
    }

    /// <summary>A YSDK feature page (the forum, "bbs"); only logged.</summary>
    public static void YSDKPerformFeature(string feature)
    {
        LogModule.DebugLog("ChanConnector: YSDK feature " + feature);
    }

    public static void LaunchOppoForum()
    {
        LogModule.DebugLog("ChanConnector: Oppo forum");
    }
}
