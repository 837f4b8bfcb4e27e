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
    private const string Script = "wait 3\nlog\nquit\n";

    [Fact]
    public void ClientConfigTakesTheChannelEntryElseThePlatformDefault()
    {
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
        string cdn = PlayerProcess.CopyCdn();
        string cfg = File.ReadAllText(Path.Combine(cdn, "Formal", "clientcfg.txt"));
        File.WriteAllText(Path.Combine(cdn, "Formal", "clientcfg.txt"), cfg.Replace("\"apple\"", "\"webgl\""));
        string noEntry = PlayerProcess.Run("--platform ios --cdn " + cdn + " --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("MyClientCfg Is Null", noEntry);
        Assert.Contains("startup stopped: no client config", noEntry);
        string noCdn = PlayerProcess.Run("--platform android --cdn " + PlayerProcess.NewDir() + " --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("startup stopped: no client config", noCdn);
        Assert.DoesNotContain("startup finished", noCdn);
    }

    [Fact]
    public void HotfixConfigComesFromDevOrMultiAndABadFileKeepsDefaults()
    {
        string editor = PlayerProcess.Run("--platform editor --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("hotfix config: loaded True, OpenLog True, OpenGM True, ClientDataByThread False, PublicDataByThread False, MaintainSvrTime '', server titles 2", editor);
        string android = PlayerProcess.Run("--platform android --data " + PlayerProcess.NewDir(), Script);
        Assert.Contains("hotfix config: loaded True, OpenLog True, OpenGM False, ClientDataByThread False, PublicDataByThread True, MaintainSvrTime '2026-12-20 06:00-08:00', server titles 2", android);
        string cdn = PlayerProcess.CopyCdn();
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
        string second = PlayerProcess.Run("--platform android --data " + data, Script);
        Assert.Contains("patch: version 1.0.0.2 already applied", second);
        Assert.DoesNotContain("patch_1.0.0.2.zip unzipped", second);

        string cdn = PlayerProcess.CopyCdn();
        string cfgPath = Path.Combine(cdn, "Formal", "BaseRes", "apple", "r1", "PatchCfg.txt");
        PatchCfg cfg = JsonMapper.ToObject<PatchCfg>(File.ReadAllText(cfgPath));
        File.WriteAllText(cfgPath, File.ReadAllText(cfgPath).Replace(cfg.patchs[0].md5, new string('0', 32)));
        string badData = PlayerProcess.NewDir();
        string refused = PlayerProcess.Run("--platform ios --cdn " + cdn + " --data " + badData, Script);
        Assert.Contains("patch_1.0.0.2.zip refused", refused);
        Assert.Contains("startup stopped: the patch update failed", refused);
        Assert.False(File.Exists(Path.Combine(badData, "persistent", "Res", "patch_version.txt")));
    }

    [Fact]
    public void ClientConfigFlagsCountOnlyAnExactTrue()
    {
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
            return !_entry.Name.StartsWith("Config/") && base.OnPreUnzip(_entry);
        }
    }

    [Fact]
    public void NoticeRowsLoadThroughTheProvider()
    {
        Tab_gonggaoProvider.Instance.Load(File.ReadAllText(Path.Combine(PlayerProcess.Cdn, "Formal", "dev", "PlacardInfo.txt")));
        Assert.Equal(2, Tab_gonggaoProvider.Instance.ListData.Count);
        Assert.True(Tab_gonggaoProvider.Instance.GetDataById(1).SignatureVisible);
        Assert.False(Tab_gonggaoProvider.Instance.GetDataById(2).SignatureVisible);
        Assert.Equal("Maintenance", Tab_gonggaoProvider.Instance.GetData()[2].Name);
    }
}
