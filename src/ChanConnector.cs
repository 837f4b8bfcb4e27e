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
}
