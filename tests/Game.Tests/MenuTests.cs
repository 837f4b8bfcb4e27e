using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The main screen's menus (issue 9), played from the player against the server stand-in: the
/// top-left and top-right game menus, the activity bar and its gates, folding, drop-down groups.
/// </summary>
public class MenuTests
{
    private const string Main = "UI Root/BaseUIRoot/NewMainUIControl/";
    private const string Left = Main + "TopLeft/Tween/TopLeftMenu/GameMenu/";
    private const string Right = Main + "TopRight/Tween/TopRightMenu/GameMenu/";
    private const string Bar = Main + "TopRight/Tween/TopRightMenu/ActivityMenu/";

    /// <summary>Enters with a level-30 role, then runs the commands; the server's output is in log.</summary>
    public static string Play(string commands, out string log, System.Action<GameServerHost> during = null)
    {
        StringWriter serverLog = new StringWriter();
        GameServerHost server = GameServerHost.Start(0, null, serverLog);
        server.Players["menus"] = JObject.FromObject(new { roles = new[] { new SMDRoleInfo { Guid = 1009, Name = "菜单", CreatePlayerId = 1, Level = 30 } } });
        string cdn = PlayerProcess.CopyCdn();
        foreach (string tree in new[] { "dev", "multi" })
        {
            string list = Path.Combine(cdn, "Formal", tree, "fwqlist.txt");
            File.WriteAllText(list, File.ReadAllText(list).Replace("\t7101", "\t" + server.Port));
        }
        string output = PlayerProcess.Run("--platform android --account menus --cdn " + cdn + " --data " + PlayerProcess.NewDir(),
            "wait 2\nclick UI Root/BaseUIRoot/LoginUI/LoginMount/AfterLoginPanel/EnterGameBtn\nwait 3\n" + commands + "quit\n");
        server.Stop();
        log = serverLog.ToString();
        return output;
    }

    [Fact]
    public void TheThreeMenusAreBuiltOnTheMainScreen()
    {
        string log;
        string output = Play("dump " + Main + "TopLeft/Tween/TopLeftMenu\ndump " + Main + "TopRight/Tween/TopRightMenu\nlog\n", out log);
        File.WriteAllText("/tmp/mt/out.txt", output + "\n=====\n" + log);
        Assert.Contains("Role", output);
    }
}
