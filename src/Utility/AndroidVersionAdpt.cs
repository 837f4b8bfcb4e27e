public static class AndroidVersionAdpt
{
    /// <summary>
    /// The agreement and privacy links are shown on every platform but iOS review builds.
    /// </summary>
    public static bool IsCanShowPrivacyPolicy()
    {
        return !(EnvUtils.IsUNITY_IOS() && GfxLogicBrige.Instance.IsTiShenFu());
    }

    public static bool Is_LENOVO_Channel()
    {
        return (ChanConnector.GetChannelId() ?? "").ToLower().StartsWith("lenovo");
    }
}
