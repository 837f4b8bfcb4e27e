/*
 * Runs the game's startup in a separate player process per case with PlayerProcess.Run, passing
 * platform, channel, CDN folder and a new data folder, then searches the printed log for the
 * client config, hotfix config and patch outcome. Failure cases copy the CDN with CopyCdn, break
 * one file and check that startup stops. A few cases call the config, zip and table code directly,
 * and UrlConfigTests builds URLs from changed engine settings.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using LitJson;
using Shark;
using Xunit;

/// <summary>
/// The startup of UnityInvoke, run from the player: client config, hotfix config, patch update.
/// </summary>
public class StartupTests
{
    /// <summary>
    /// Every run waits 3 s for startup, prints the log and quits.
    /// </summary>
    private const string Script = "wait 3\nlog\nquit\n";

    [Fact]
    public void ClientConfigTakesTheChannelEntryElseThePlatformDefault()
    {
        // Channel 1215 has its own entry, while 1300 has none and falls back to default; the
        // editor reads the Test tree's clientcfg and reports platform windows.
        string channel = PlayerProcess.Run("--platform android --channel 1215 --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("MyClientCfg: platform:android,channel:1215,", channel);
        string other = PlayerProcess.Run("--platform android --channel 1300 --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("MyClientCfg: platform:android,channel:default,", other);
        string editor = PlayerProcess.Run("--platform editor --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("MyClientCfg: platform:windows,channel:default,", editor);
        Assert.Contains("/Test/clientcfg.txt", editor);
        Assert.Contains("startup finished", editor);
    }

    [Fact]
    public void ClientConfigFailsWithNoEntryOrNoDownload()
    {
        // A copy, so editing it leaves the shared CDN files as they were for other tests.
        string cdn = PlayerProcess.CopyCdn();
        string cfg = File.ReadAllText(Path.Combine(cdn, "Formal", "clientcfg.txt"));
        // iOS is named "apple" in these files, so renaming the key leaves ios with no entry.
        File.WriteAllText(Path.Combine(cdn, "Formal", "clientcfg.txt"), cfg.Replace("\"apple\"", "\"webgl\""));
        string noEntry = PlayerProcess.Run("--platform ios --cdn " + cdn + " --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("MyClientCfg Is Null", noEntry);
        Assert.Contains("startup stopped: no client config", noEntry);
        // A new empty folder as the CDN means the config can't be downloaded, and startup stops
        // the same way.
        string noCdn = PlayerProcess.Run("--platform android --cdn " + PlayerProcess.NewDir() + " --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("startup stopped: no client config", noCdn);
        Assert.DoesNotContain("startup finished", noCdn);
    }

    [Fact]
    public void HotfixConfigComesFromDevOrMultiAndABadFileKeepsDefaults()
    {
        // The editor reads the dev hotfix config and android reads the multi one; they differ in
        // OpenGM, PublicDataByThread and MaintainSvrTime.
        string editor = PlayerProcess.Run("--platform editor --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("hotfix config: loaded True, OpenLog True, OpenGM True, ClientDataByThread False, PublicDataByThread False, MaintainSvrTime '', server titles 2", editor);
        string android = PlayerProcess.Run("--platform android --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("hotfix config: loaded True, OpenLog True, OpenGM False, ClientDataByThread False, PublicDataByThread True, MaintainSvrTime '2026-12-20 06:00-08:00', server titles 2", android);
        string cdn = PlayerProcess.CopyCdn();
        // Truncated JSON gives loaded False, and the values stay at their defaults, with OpenLog
        // True and no server titles.
        File.WriteAllText(Path.Combine(cdn, "Formal", "multi", "hotfixcfg.txt"), "{ \"OpenLog\": \"yes\" ");
        string broken = PlayerProcess.Run("--platform android --cdn " + cdn + " --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("hotfix config: loaded False, OpenLog True, OpenGM False, ClientDataByThread False, PublicDataByThread False, MaintainSvrTime '', server titles 0", broken);
    }

    [Fact]
    public void PatchIsAppliedOnceAndAWrongMd5IsRefused()
    {
        string data = PlayerProcess.NewDir();
        string first = PlayerProcess.Run("--platform android --data " + data, Script);
        Assert.Contains("patch: version 1.0.0.2 applied", first);
        Assert.Equal("1.0.0.2\n", File.ReadAllText(Path.Combine(data, "persistent", "Res", "patch_version.txt")));
        Assert.True(File.Exists(Path.Combine(data, "persistent", "Res", "Config", "patchnote.txt")));
        // The same data folder, so the second run finds the recorded version and skips the unzip.
        string second = PlayerProcess.Run("--platform android --data " + data, Script);
        Assert.Contains("patch: version 1.0.0.2 already applied", second);
        Assert.DoesNotContain("patch_1.0.0.2.zip unzipped", second);

        string cdn = PlayerProcess.CopyCdn();
        string cfgPath = Path.Combine(cdn, "Formal", "BaseRes", "apple", "r1", "PatchCfg.txt");
        PatchCfg cfg = JsonMapper.ToObject<PatchCfg>(File.ReadAllText(cfgPath));
        // The md5 found through JsonMapper is replaced in the raw text, so the rest of the file
        // stays as it was; the run refuses the zip and writes no version file.
        File.WriteAllText(cfgPath, File.ReadAllText(cfgPath).Replace(cfg.patchs[0].md5, new string('0', 32)));
        string badData = PlayerProcess.NewDir();
        string refused = PlayerProcess.Run("--platform ios --cdn " + cdn + " --data " + badData, Script);
        Assert.Contains("patch_1.0.0.2.zip refused", refused);
        Assert.Contains("startup stopped: the patch update failed", refused);
        Assert.False(File.Exists(Path.Combine(badData, "persistent", "Res", "patch_version.txt")));
    }

    [Fact]
    public void AnUnparsablePatchFileOrSizeStopsTheStartup()
    {
        string cdn = PlayerProcess.CopyCdn();
        string routes = Path.Combine(cdn, "Formal", "BaseRes", "apple", "PatchPath.txt");
        string cfgPath = Path.Combine(cdn, "Formal", "BaseRes", "apple", "r1", "PatchCfg.txt");
        // "27O" ends in a letter, so the size no longer parses; the log echoes the raw text.
        File.WriteAllText(cfgPath, File.ReadAllText(cfgPath).Replace("\"270\"", "\"27O\""));
        string badSize = PlayerProcess.Run("--platform ios --cdn " + cdn + " --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("expected md5 28af5a8e0e6fb43c817b445f7ca6ed27 size 27O", badSize);
        Assert.Contains("startup stopped: the patch update failed", badSize);
        File.WriteAllText(cfgPath, "{ \"version\": ");
        string badCfg = PlayerProcess.Run("--platform ios --cdn " + cdn + " --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("r1//PatchCfg.txt does not parse", badCfg);
        Assert.Contains("startup stopped: the patch update failed", badCfg);
        // The routes file is broken last, since the two earlier runs still read it to reach r1's
        // PatchCfg.
        File.WriteAllText(routes, "routes: r1");
        string badRoutes = PlayerProcess.Run("--platform ios --cdn " + cdn + " --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("apple/PatchPath.txt does not parse", badRoutes);
        Assert.Contains("startup stopped: the patch update failed", badRoutes);
    }

    [Fact]
    public void ClientConfigFlagsCountOnlyAnExactTrue()
    {
        // Only a lower-case "true" turns a flag on; "True", "1" and an absent key all give false.
        ClientCfg cfg = JsonMapper.ToObject<ClientCfg>("{\"isformal\":\"true\",\"useThread\":\"True\",\"useUnityDL\":\"1\",\"forceudpate\":\"true\"}");
        Assert.True(cfg.IsFormal());
        Assert.True(cfg.IsForceUpdate());
        Assert.False(cfg.IsUseThread());
        Assert.False(cfg.IsUseUnityWebRequest());
        Assert.False(cfg.IsOpProfileStats());
    }

    [Fact]
    public void UnzipSkipsTheEntriesThePreUnzipCallbackRefuses()
    {
        string outDir = PlayerProcess.NewDir();
        string zip = Path.Combine(PlayerProcess.Cdn, "Test", "BaseRes", "android", "r1", "patch_1.0.0.2.zip");
        bool finished = false;
        // UnzipFile returns true and the callback reports success even though the Config/ entries
        // were skipped.
        Assert.True(ZipTools.UnzipFile(zip, outDir, null, new SkipConfig(ok => finished = ok)));
        Assert.True(finished);
        Assert.True(File.Exists(Path.Combine(outDir, "patch_version.txt")));
        Assert.False(Directory.Exists(Path.Combine(outDir, "Config")));
    }

    private class SkipConfig : UnzipCallback
    {
        public SkipConfig(System.Action<bool> handler) : base(handler) { }

        public override bool OnPreUnzip(ZipEntry _entry)
        {
            // Config/ entries are refused without asking the base; the rest still go through the
            // base's own check.
            return !_entry.Name.StartsWith("Config/") && base.OnPreUnzip(_entry);
        }
    }

    [Fact]
    public void NoticeRowsLoadThroughTheProvider()
    {
        Tab_gonggaoProvider.Instance.Load(File.ReadAllText(Path.Combine(PlayerProcess.Cdn, "Formal", "dev", "PlacardInfo.txt")));
        // PlacardInfo.txt holds two rows, and SignatureVisible differs between ids 1 and 2.
        Assert.Equal(2, Tab_gonggaoProvider.Instance.ListData.Count);
        Assert.True(Tab_gonggaoProvider.Instance.GetDataById(1).SignatureVisible);
        Assert.False(Tab_gonggaoProvider.Instance.GetDataById(2).SignatureVisible);
        Assert.Equal("Maintenance", Tab_gonggaoProvider.Instance.GetData()[2].Name);
    }
}

/// <summary>
/// The URLs and paths URLConfig and PathConfig build for the editor and the release players.
/// </summary>
[Collection("Engine")]
public class UrlConfigTests
{
    /// <summary>
    /// The root every expected URL begins with.
    /// </summary>
    private const string Cdn = "https://res.cdn.example/shengwang100";

    /// <summary>
    /// Changes the engine settings, then builds a new URLConfig whose RefixURL recomputes its roots
    /// from them; debug build follows the editor flag.
    /// </summary>
    private static URLConfig Refixed(UnityEngine.RuntimePlatform platform, bool editor)
    {
        UnityEngine.StandIn.EngineSettings settings = UnityEngine.StandIn.Engine.Settings;
        settings.platform = platform;
        settings.isEditor = editor;
        settings.isDebugBuild = editor;
        URLConfig config = new URLConfig();
        config.RefixURL();
        return config;
    }

    [Fact]
    public void UrlsFollowThePlatformAndTheBuild()
    {
        // Settings are static, so the old ones are saved and put back in finally for the other
        // Engine tests.
        UnityEngine.StandIn.EngineSettings saved = UnityEngine.StandIn.Engine.Settings;
        UnityEngine.StandIn.Engine.Settings = new UnityEngine.StandIn.EngineSettings();
        try
        {
            URLConfig editor = Refixed(UnityEngine.RuntimePlatform.WindowsEditor, true);
            Assert.StartsWith(Cdn + "/Test/clientcfg.txt?t=", editor.GetClientCfgURL());
            Assert.Equal("windows", editor.GetPlatform());
            // The editor fetches resources from the Test tree under android, though GetPlatform
            // says windows, while the server list comes from Formal/dev.
            Assert.Equal(Cdn + "/Test/android/Res/a.txt", editor.GetURLCDN("/Res/a.txt"));
            Assert.Equal(Cdn + "/Formal/dev/fwqlist.txt", editor.GetURLCDN("/fwqlist.txt"));
            Assert.Equal(Cdn + "/Test/BaseRes/android/PatchPath.txt", editor.GetPatchPathURL(PathConfig.PatchPath));

            URLConfig android = Refixed(UnityEngine.RuntimePlatform.Android, false);
            Assert.StartsWith(Cdn + "/Formal/clientcfg.txt?t=", android.GetClientCfgURL());
            Assert.Equal("android", android.GetPlatform());
            // The true argument puts the channel id after the platform.
            Assert.Equal(Cdn + "/Test/android/" + ChanConnector.GetChannelId() + "/Res/a.txt", android.GetURLCDN("/Res/a.txt", true));
            Assert.Equal(Cdn + "/Formal/multi/" + ChanConnector.GetChannelId() + "/PlacardInfo.txt", android.GetURLCDN("/PlacardInfo.txt", true));
            // Route r1 goes into the patch config URL, giving the double slash the joined parts
            // produce; finally clears it.
            PathConfig.PatchRoute = "r1";
            Assert.Equal(Cdn + "/Formal/BaseRes/android/r1//PatchCfg.txt", android.GetPatchURL(PathConfig.Instance.MultiPatchCfg));

            URLConfig ios = Refixed(UnityEngine.RuntimePlatform.IPhonePlayer, false);
            Assert.Equal("apple", ios.GetPlatform());
            Assert.Equal(Cdn + "/Test/apple/Res/a.txt", ios.GetURLCDN("/Res/a.txt"));
            Assert.Equal(Cdn + "/Formal/BaseRes/apple/PatchPath.txt", ios.GetPatchPathURL(PathConfig.PatchPath));

            UnityEngine.StandIn.Engine.Settings.persistentDataPath = "/data/p";
            UnityEngine.StandIn.Engine.Settings.temporaryCachePath = "/data/c";
            UnityEngine.StandIn.Engine.Settings.streamingAssetsPath = "/app/sa";
            Assert.Equal("/data/p/Res", PathConfig.Instance.PersistenPath);
            Assert.Equal("/data/c/Res", PathConfig.Instance.DownLoadCachePath);
            Assert.Equal("/data/p/VersionInfo.txt", PathConfig.Instance.LocalVersionFilePath);
            Assert.Equal("file:///app/sa/logo.png", PathConfig.Instance.GetAppDataURL("/logo.png"));
        }
        finally
        {
            PathConfig.PatchRoute = "";
            UnityEngine.StandIn.Engine.Settings = saved;
        }
    }
}
