/*
 * Builds the download addresses the client fetches from one CDN root: server lists, notices,
 * maintenance notes, patch files, client config and asset-bundle paths. A single shared instance
 * holds a platform prefix that starts as /Test and gains a platform segment when RefixURL runs.
 * GetURLCDN uses that prefix for relative paths, except the four fixed text files, which are
 * routed through GetURLWithoutPlatform instead. Several getters read paths from
 * ClientCfg.MyClientCfg at call time, so they depend on that config being populated, and most
 * text-file URLs are passed through DownloadHelper.AddTimestampToUrl.
 */
using System;

public class URLConfig
{
    // 底线的文件URL
    private string m_ServerListURL          = "/fwqlist.txt";
    private string m_SvrUrlForTishen        = "/fwqlist_tishen.txt";
    private string m_NoticesURL             = "/PlacardInfo.txt";
    private string m_MaintainInfoURL        = "/BaffleNoticeInfo.txt";
    private string m_AppDownloadCfg         = "/downloadCfg.txt";
    

    // --------------------------------------------

    //资源配置地址
    private const string m_CDNURL_1         = "https://res.cdn.example/shengwang100";

    /// <summary>
    /// Returns the same constant root that CDN_ORGIN exposes.
    /// </summary>
    public string GetCDNURL()
    {
        return m_CDNURL_1;
    }
    /// <summary>
    /// Created during type initialization, so the constructor has already set the prefix to /Test
    /// before any member is used.
    /// </summary>
    private static readonly URLConfig m_sInstance    = new URLConfig();

    public static URLConfig Instance { get { return m_sInstance; } }
    public string NoticesURL { get { return m_NoticesURL; } }
    public string SvrLstURL { get { return m_ServerListURL; } }
    public string MaintainInfoURL { get { return m_MaintainInfoURL; } }
    public string AppDownloadCfg { get { return m_AppDownloadCfg; } }
    public string SvrUrlForTishen { get { return m_SvrUrlForTishen; } }
   

    /// <summary>
    /// The empty initializer is always overwritten by the constructor.
    /// </summary>
    private string m_prefixPlatform         = "";  // 平台前缀
    
    public URLConfig()
    {

        m_prefixPlatform = "/Test";
    }

    /// <summary>
    /// Appends to the current prefix rather than replacing it: after the constructor, a Windows
    /// build gets /Test/windows, and a second call would append another segment. iOS is checked
    /// first, then Windows, then the web channel, and everything else falls back to /android.
    /// </summary>
    public void RefixURL()
    {
        if (EnvUtils.IsUNITY_IOS() || EnvUtils.IsUNITY_IPHONE())
        {
            m_prefixPlatform    += "/apple";
        }
        else
        {
            if (EnvUtils.IsUNITY_STANDALONE_WIN())
            {
                m_prefixPlatform += "/windows";
            }
            else if (ChanConnector.Is9SWeb())
            {
                m_prefixPlatform += "/webtg";
            }
            else
            {
                m_prefixPlatform += "/android";
            }
        }
    }
    public string GetSpecialQudao()
    {
        string special = "";
        // The channel id is fetched again for each comparison; any of the eight listed ids selects
        // /yyb, and every other id, including an empty one, gives /android.
        if (ChanConnector.GetChannelId().Equals("1215") || ChanConnector.GetChannelId().Equals("1219") || ChanConnector.GetChannelId().Equals("1216")
            || ChanConnector.GetChannelId().Equals("1217") || ChanConnector.GetChannelId().Equals("1212") || ChanConnector.GetChannelId().Equals("1221")
            || ChanConnector.GetChannelId().Equals("1218") || ChanConnector.GetChannelId().Equals("1210"))
        {
            special = "/yyb";
        }
        else
        {
            special = "/android";
        }
        return special;
    }  
    //二区服列表
    public string GetSecServerListURL()
    {

        string url = "";
        // This checks the instance prefix, so the result depends on whether RefixURL has already
        // run; with only /Test set, the else branch is taken.
        if (m_prefixPlatform.Contains("android"))
        {
            url = "https://res.cdn.example/shengwang100/Formal/yyb" + m_ServerListURL;
        }
        else
        {
            url = "https://res.cdn.example/shengwang100/Formal/android" + m_ServerListURL;
        }
        return url;
    }

    //星魂服列表
    public string GetXingHunServerListURL()
    {
        // The Test folder is fixed here and does not follow the development or editor build flags.
        return "https://res.cdn.example/shengwang100/Test/xinghun" + m_ServerListURL;
    }

    public string GetTiShenSvrURL(string version)
    {
        // Returns a relative path with no CDN root, e.g. version 1.2 gives
        // /1.2/fwqlist_tishen.txt.
        return "/" + version + SvrUrlForTishen;
    }

    private bool IsUrlWithPlatform(string strURL)
    {
        // Matches by prefix against the four fixed file paths; the tishen list path is not among
        // them.
        return (strURL.StartsWith(Instance.MaintainInfoURL)
             || strURL.StartsWith(Instance.AppDownloadCfg)
             || strURL.StartsWith(Instance.NoticesURL)
             || strURL.StartsWith(Instance.SvrLstURL));
    }

    // 服务器区列表
    private string GetURLWithoutPlatform(string strURL, bool widthChannel)
    {
        // With a channel, the id becomes its own folder, e.g. channel 1215 and /PlacardInfo.txt in
        // a release build give the root plus /Formal/multi/1215/PlacardInfo.txt.
        if (widthChannel)
        {
            if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
            {
                return "https://res.cdn.example/shengwang100/Formal/dev/" + ChanConnector.GetChannelId() + strURL;
            }
            else
            {
                return "https://res.cdn.example/shengwang100/Formal/multi/" + ChanConnector.GetChannelId() + strURL;
            }
        }
        else
        {
            // Development and editor builds both read from dev; every other build reads from
            // multi.
            if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
            {
                return "https://res.cdn.example/shengwang100/Formal/dev" + strURL;
            }
            else
            {
                return "https://res.cdn.example/shengwang100/Formal/multi" + strURL;
            }
        }
    }
    /// <summary>
    /// 热更版本的ab和资源配置下载路径
    /// </summary>
    public string GetPatchURL(string strURL)
    {
        // Every non-iOS platform, Windows included, maps to android here; a release Android build
        // yields root/Formal/BaseRes/android/<PatchRoute>/<strURL>.
        string platform = "";
        if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
        {
            platform += "/Test";
        }
        else
        {
            platform += "/Formal";
        }
        platform += "/BaseRes";
        if (EnvUtils.IsUNITY_IPHONE() || EnvUtils.IsUNITY_IOS())
        {
            platform += "/apple";
        }
        else
        {
            platform += "/android";
        }
        return m_CDNURL_1 + platform + "/" + PathConfig.PatchRoute + "/" + strURL;
    }
    /// <summary>
    /// 热更pathcfg路径
    /// </summary>
    public string GetPatchPathURL(string strURL)
    {
        // Same folder choice as GetPatchURL, but without the PatchRoute segment.
        string platform = "";
        if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
        {
            platform += "/Test";
        }
        else
        {
            platform += "/Formal";
        }
        platform += "/BaseRes";
        if (EnvUtils.IsUNITY_IPHONE() || EnvUtils.IsUNITY_IOS())
        {
            platform += "/apple";
        }
        else
        {
            platform += "/android";
        }
        return m_CDNURL_1 + platform + "/" + strURL;
    }

    /// <summary>
    /// The four fixed files skip the platform prefix entirely; any other path gets the prefix, plus
    /// a channel folder when requested, e.g. root/Test/android/&lt;channel&gt;/x.txt.
    /// </summary>
    public string GetURLCDN(string strURL, bool widthChannel = false)
    {
        if (IsUrlWithPlatform(strURL))
        {
            return GetURLWithoutPlatform(strURL, widthChannel);
        }
        else if(widthChannel)
        {
            return m_CDNURL_1 + m_prefixPlatform + "/" + ChanConnector.GetChannelId() + strURL;
        }
        else
        {
            return m_CDNURL_1 + m_prefixPlatform + strURL;
        }
    }

    // 客户端配置文件地址
    public static string CDN_ORGIN { get { return m_CDNURL_1; } }

    public string GetClientCfgURL()
    {
        // Unlike the getters below, this one does not read ClientCfg, so it can be built before
        // that config exists.
        if (EnvUtils.IsDEVELOPMENT_BUILD() || EnvUtils.IsUnity_Editor())
        {
            return DownloadHelper.AddTimestampToUrl(CDN_ORGIN + "/Test/clientcfg.txt");
        }

        return DownloadHelper.AddTimestampToUrl(CDN_ORGIN + "/Formal/clientcfg.txt");
    }

    public string GetFwqlistURL()
    {
        // Joins the CDN root to a relative path taken from the loaded client config; the notice
        // and maintain getters below follow the same pattern.
        return DownloadHelper.AddTimestampToUrl(CDN_ORGIN + "/" + ClientCfg.MyClientCfg.fwqlist);
    }

    public string GetNoticeURL()
    {
        return DownloadHelper.AddTimestampToUrl(CDN_ORGIN + "/" + ClientCfg.MyClientCfg.notice);
    }

    public string GetMaintainURL()
    {
        return DownloadHelper.AddTimestampToUrl(CDN_ORGIN + "/" + ClientCfg.MyClientCfg.maintain);
    }

    public string GetCDNResRoot()
    {
        // Returned without a timestamp; GetCDNABPath appends /Res/ to it.
        return CDN_ORGIN + "/" + ClientCfg.MyClientCfg.respath;
    }

    public string GetCDNResCfg()
    {
        return CDN_ORGIN + "/" + ClientCfg.MyClientCfg.rescfg;
    }

    public string GetCDNABPath()
    {
        return GetCDNResRoot() + "/Res/";
    }

    // The version info url in CDN
    public string GetVersionInfoURL()
    {
        // Only the development-build flag selects the debug file; the editor alone does not,
        // unlike the other getters.
        if (EnvUtils.IsDEVELOPMENT_BUILD())
            return DownloadHelper.AddTimestampToUrl(GetCDNResRoot() + "/VersionInfoDebug.txt");
        else return DownloadHelper.AddTimestampToUrl(GetCDNResRoot() + "/VersionInfo.txt");
    }

    public string GetDebFileNameWhiVer(string resVer)
    {
        // For resVer 1.0.3 this gives dep_1.0.3.all; the Replace collapses a double slash only if
        // resVer contains one.
        return ("dep_" + resVer + ".all").Replace("//", "/");
    }

    public string GetDepFileURLWithVersion(string resVer)
    {
        // The timestamp is added to the file name alone, which is then appended to the
        // asset-bundle path.
        return GetCDNABPath() + DownloadHelper.AddTimestampToUrl(GetDebFileNameWhiVer(resVer));
    }

    public string GetPlatform()
    {

        // The branches are tested in order and the first match wins; when none match, the default
        // windows is kept. Apple is chosen only through IsUNITY_IOS here.
        string platform = "windows";
        if (EnvUtils.IsUNITY_STANDALONE_WIN() || EnvUtils.IsUNITY_STANDALONE())
        {
             platform = "windows";
        }
        else if (EnvUtils.IsUNITY_WEBGL())
        {
            platform = "webgl";
        }
        else if (EnvUtils.IsUNITY_ANDROID())
        {
            platform = "android";
        }
        else if (EnvUtils.IsUNITY_IOS())
        {
            platform = "apple";
        }
        return platform;
    }
    

    public string GetChannel()
    {
        return ChanConnector.GetChannelId();
    }
}
