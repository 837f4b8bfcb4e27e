/*
 * Plays the login flow end to end in a separate player process against a GameServerHost. Each test
 * starts the host on port 0, plays a command script through TestServer.Play or PlayerProcess.Run,
 * stops the host and then asserts on the player's printed output or on the host's packet log.
 * Scripts address widgets by full scene path, built from the Login, Panel and Create prefixes.
 * Dumps print a widget tree with positions, sprites, labels and an [inactive] mark. Hosts are
 * stopped before the asserts, so a failing assert still leaves the port free, and Dispose removes
 * the data directories that PlayerProcess.NewDir made.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The login screen, the server list, the notice, create role and enter game, played from the player
/// against the server stand-in on a port the test picks (written into a copy of the CDN's server lists).
/// </summary>
public class LoginTests : System.IDisposable
{
    /// <summary>
    /// Ends with a slash so child names can be appended directly; Panel and Create follow the same
    /// rule.
    /// </summary>
    private const string Login = "UI Root/BaseUIRoot/LoginUI/";
    private const string Panel = Login + "LoginMount/AfterLoginPanel/";
    private const string Create = "UI Root/BaseUIRoot/CreateRoleUI/";

    public void Dispose() { PlayerProcess.RemoveDirs(); }

    /// <summary>
    /// Types the account into the account field, presses enter and waits 2 seconds for the login
    /// answer. The path is quoted here, unlike after click, because the typed text follows it on
    /// the same line.
    /// </summary>
    private static string EnterAs(string account)
    {
        return "input \"" + Panel + "AccountInput\" " + account + "\nclick " + Panel + "EnterGameBtn\nwait 2\n";
    }

    [Fact]
    public void LoginScreenShowsVersionsAgreementAndACountdownThatStopsWhileAPanelIsOpen()
    {
        // No players are seeded, and the host's log goes to a StringWriter that nothing reads.
        GameServerHost server = GameServerHost.Start(0, null, new StringWriter());
        // The countdown is dumped once before the privacy panel opens and once while it is open.
        // The agreement is then ticked before the enter click, which brings up FirstPanel.
        string output = TestServer.Play(server, "--platform editor", "dump " + Login + "BottomRight\ndump " + Panel + "CountDownLabel\n"
            + "click " + Login + "LoginMount/AgreementLabel/PrivacyBtn\nwait 1\ndump " + Login + "AgreementPanel\ndump " + Panel + "CountDownLabel\n"
            + "click " + Login + "AgreementPanel/CloseBtn\nclick " + Login + "LoginMount/AgreementLabel/AgreeBtn\nclick " + Panel + "EnterGameBtn\n"
            + "dump " + Login + "FirstPanel\nclick " + Login + "FirstPanel/OkBtn\ndump " + Login + "LoginMount/AgreementLabel/AgreeBtn\n");
        server.Stop();
        Assert.Contains("ProductVersion label=\"Version 1001_v1.0.0\"", output);
        // Only the number of seconds may vary, so the countdown is matched with a pattern.
        Assert.Matches("CountDownLabel label=\"\\d+秒后自动进入游戏\"", output);
        Assert.Contains("Title label=\"隐私政策\"", output);
        Assert.Contains("label=\"3. 您可以在游戏设置中申请注销账号并删除个人信息。\"", output);
        // While the agreement panel is open, the countdown label is empty.
        Assert.Contains("CountDownLabel label=\"\"", output);
        Assert.Contains("FirstPanel\n  Content", output);
        // After AgreeBtn was clicked, its dump shows the check-mark sprite.
        Assert.Contains("AgreeBtn\n  Check sprite=check_mark", output);
    }

    [Fact]
    public void TheIntroVideoFromAndroidsStreamingAssetsReplacesTheBackground()
    {
        // The data directory mimics a player's Data folder, and only the file's path matters to
        // the expected result.
        string data = PlayerProcess.NewDir();
        Directory.CreateDirectory(Path.Combine(data, "Data", "StreamingAssets"));
        File.WriteAllText(Path.Combine(data, "Data", "StreamingAssets", "start02.mp4"), "video");
        // Running on android makes the player look in StreamingAssets; quit ends the run once the
        // login screen has been dumped.
        string output = PlayerProcess.Run("--platform android --data " + data, "wait 2\ndump UI Root/BaseUIRoot/LoginUI\nquit\n");
        Assert.Contains("LoginUI\n  bg [inactive]\n", output);
    }

    [Fact]
    public void ServerListSwitchesRangesAndThePickedServerShowsWithItsTitle()
    {
        GameServerHost server = GameServerHost.Start(0, null, new StringWriter());
        // Server 12 in range 11-20 is picked and entered, which is refused with the maintenance
        // tip. The list is then reopened to pick server 2 in range 1-10, so the final dumps show
        // the second choice.
        string output = TestServer.Play(server, "--platform editor", "click " + Panel + "SelectedServerBtn\ndump " + Login + "ServerMount\n"
            + "click " + Login + "ServerMount/BtnScrollView/Grid/Range_11\nclick " + Login + "ServerMount/ServerListPanel/ScrollView/Grid/Server_12\n"
            + "click " + Panel + "EnterGameBtn\nclick " + Panel + "SelectedServerBtn\n"
            + "click " + Login + "ServerMount/BtnScrollView/Grid/Range_1\nclick " + Login + "ServerMount/ServerListPanel/ScrollView/Grid/Server_2\n"
            + "dump " + Panel + "SelectedServerBtn\ndump " + Login + "ServerMount\n");
        server.Stop();
        // The two range buttons sit at different heights: 11-20 at y -60 above 1-10 at y -120.
        Assert.Contains("Range_11 (0,-60,0)\n        Label label=\"11-20\"", output);
        Assert.Contains("Range_1 (0,-120,0)\n        Label label=\"1-10\"", output);
        // The picked server's name, state sprite and title sprite all appear under SelectedServer,
        // with the title offset 120 to the right.
        Assert.Contains("SelectedServer\n    Name label=\"白虎\"\n    State sprite=svr_state_new\n    Title (120,0,0) sprite=title_hot", output);
        // Picking a server closes the list.
        Assert.Contains("ServerMount [inactive]", output);
        Assert.Contains("tip: 服务器维护中，请稍后再试", output);
    }

    [Fact]
    public void NoticeShowsBothNoticesAndCloses()
    {
        GameServerHost server = GameServerHost.Start(0, null, new StringWriter());
        string output = TestServer.Play(server, "--platform editor", "click " + Login + "LoginMount/NoticeBtn\ndump UI Root/PopUIRoot\n"
            + "click UI Root/PopUIRoot/PlacardRes/CloseBtn\ndump UI Root/PopUIRoot\n");
        server.Stop();
        Assert.Contains("Name label=\"Server opening\"", output);
        Assert.Contains("Content label=\"The servers are down for maintenance on Tuesday from 06:00 to 08:00.\"", output);
        Assert.Contains("SignatureName [inactive] label=\"The operations team\"", output);
        // After CloseBtn the placard stays in the tree but is inactive.
        Assert.Contains("PopUIRoot\n  PlacardRes [inactive]", output);
    }

    [Fact]
    public void ChannelLoginAnswersWithThePlayersAccountForQQAndTheUserCentre()
    {
        GameServerHost server = GameServerHost.Start(0, null, new StringWriter());
        // The channel and account come from the command line, and QQBtn is only expected on the
        // before-login panel of the ysdk channel. Both runs use the same host.
        string ysdk = TestServer.Play(server, "--platform android --channel ysdk --account qq1", "dump " + Login + "LoginMount/BeforeLoginPanel\n"
            + "click " + Login + "LoginMount/BeforeLoginPanel/QQBtn\nlog\n");
        string ixvivex = TestServer.Play(server, "--platform android --channel ixvivex --account iv1", "click " + Login + "LoginMount/UserCenterBtn\nlog\n");
        server.Stop();
        Assert.Contains("BeforeLoginPanel\n  QQBtn", ysdk);
        Assert.Contains("ChanConnector: QQ login as qq1", ysdk);
        Assert.Contains("ChanConnector: user centre of iv1", ixvivex);
    }

    [Fact]
    public void CreateRoleRefusesBadAndTakenNamesThenEntersTheGame()
    {
        StringWriter log = new StringWriter();
        GameServerHost server = GameServerHost.Start(0, null, log);
        // Seeds another account with a role named 王无忌 so that name already counts as taken when
        // newbie tries it. Players is keyed by account and holds a roles array.
        server.Players["other"] = JObject.FromObject(new { roles = new[] { new SMDRoleInfo { Guid = 1001, Name = "王无忌", CreatePlayerId = 3, Level = 1 } } });
        // The script first toggles the blood choice both ways and switches to female. It then
        // tries three names that must be refused (all digits, a bracket, the taken name) before a
        // valid one enters the game.
        string output = TestServer.Play(server, "--platform editor", EnterAs("newbie") + "click " + Create + "Left/7\nwait 1\ndump " + Create + "TopRight\nclick " + Create + "Left/5\nwait 1\n"
            + "click " + Create + "Left/5/UnBlood\nwait 1\ndump " + Create + "Left/5\nclick " + Create + "Left/5/Blood/BloodIcon\nwait 1\ndump " + Create + "Left/5\n"
            + "click " + Create + "Left2/FemaleBtn\nwait 1\n"
            + "dump " + Create + "RoleModel\ninput \"" + Create + "Bottom/NameInput\" 12345\nclick " + Create + "Bottom/EnterBtn\n"
            + "input \"" + Create + "Bottom/NameInput\" 李[逍遥\nclick " + Create + "Bottom/EnterBtn\n"
            + "input \"" + Create + "Bottom/NameInput\" 王无忌\nclick " + Create + "Bottom/EnterBtn\nwait 1\ndump " + Create + "Bottom/NameInput\n"
            + "input \"" + Create + "Bottom/NameInput\" 新角色\nclick " + Create + "Bottom/EnterBtn\nwait 2\ndump\n");
        server.Stop();
        Assert.Contains("TopRight\n  Logo [inactive]", output);
        Assert.Contains("  Blood\n    BloodIcon sprite=blood_awaken\n  UnBlood [inactive]", output);
        // The search starts after the first dump of Left/5, so this checks the second dump, taken
        // after BloodIcon was clicked.
        Assert.Contains("  Blood [inactive]\n  UnBlood sprite=blood_normal\n", output.Substring(output.IndexOf("BloodIcon sprite=blood_awaken")));
        // After FemaleBtn the role model shown is Role_6.
        Assert.Contains("RoleModel\n  Role_6", output);
        Assert.Contains("tip: 名字不能全为数字", output);
        Assert.Contains("tip: 名字含有不能使用的字符", output);
        Assert.Contains("tip: 名字已被使用，请换一个", output);
        // After the taken name is refused, the dumped field no longer holds it.
        Assert.DoesNotContain("NameInput sprite=input_bg input=\"王无忌\"", output);
        Assert.Contains("enter game: 新角色 in scene 1", output);
        // The new role is placed at (20,0,30) in scene 1.
        Assert.Contains("\nMainPlayer (20,0,30)", output);
        // The host's log shows it answered the create with Result 1.
        Assert.Contains("send GC_CreateRole {\"Result\":1", log.ToString());
    }

    [Fact]
    public void BackKeyOnCreateRoleReturnsToTheLoginScreen()
    {
        GameServerHost server = GameServerHost.Start(0, null, new StringWriter());
        // Escape is pressed while CreateRoleUI is on top; UI 90 is the id these tests expect for
        // that screen.
        string output = TestServer.Play(server, "--platform editor", EnterAs("backer") + "dump UI Root/BaseUIRoot\nkey Escape\nwait 1\ndump UI Root/BaseUIRoot\n");
        server.Stop();
        Assert.Contains("BaseUIRoot\n  CreateRoleUI\n", output);
        Assert.Contains("BaseUIRoot\n  LoginUI\n", output);
        Assert.Contains("UIManager: closed UI 90", output);
    }

    [Fact]
    public void TheDaysNoticeOnTheSecondLoginScreenStopsTheCountdown()
    {
        GameServerHost server = GameServerHost.Start(0, null, new StringWriter());
        // Enter, then Escape, brings back the login screen, where the day's notice opens and
        // empties the countdown.
        string output = TestServer.Play(server, "--platform android --account noticed", "click " + Panel + "EnterGameBtn\nwait 2\nkey Escape\nwait 2\n"
            + "dump UI Root/PopUIRoot\ndump " + Panel + "CountDownLabel\n");
        server.Stop();
        Assert.Contains("PopUIRoot\n  PlacardRes\n", output);
        Assert.Contains("CountDownLabel label=\"\"", output);
    }

    [Fact]
    public void ACreateRoleTryStoppedByMaintenanceLeavesTheNextEnterAPlainOne()
    {
        GameServerHost server = GameServerHost.Start(0, null, new StringWriter());
        // The veteran has a role, so a plain enter needs no create-role screen.
        server.Players["veteran"] = JObject.FromObject(new { roles = new[] { new SMDRoleInfo { Guid = 1005, Name = "老玩家", CreatePlayerId = 1, Level = 30 } } });
        // The first try uses CreateRoleBtn on a server under maintenance; the second is a plain
        // enter on server 1.
        string output = TestServer.Play(server, "--platform android --account veteran", "click " + Panel + "SelectedServerBtn\n"
            + "click " + Login + "ServerMount/BtnScrollView/Grid/Range_11\nclick " + Login + "ServerMount/ServerListPanel/ScrollView/Grid/Server_12\n"
            + "click " + Panel + "CreateRoleBtn\nclick " + Panel + "SelectedServerBtn\n"
            + "click " + Login + "ServerMount/BtnScrollView/Grid/Range_1\nclick " + Login + "ServerMount/ServerListPanel/ScrollView/Grid/Server_1\n"
            + "click " + Panel + "EnterGameBtn\nwait 2\n");
        server.Stop();
        Assert.Contains("tip: 服务器维护中，请稍后再试", output);
        // The trailing bracket matches only the log line of an opened UI 90. The refused try
        // therefore must not have opened the create-role screen, and the later enter must not have
        // either.
        Assert.DoesNotContain("opened UI 90 (", output);
        Assert.Contains("enter game: 老玩家 in scene 1", output);
    }

    [Fact]
    public void LosingTheServerInTheGameGoesBackToLoginWhereANewLoginEnters()
    {
        // Both the first host and its restart load the same players, so the second login finds the
        // same role.
        string players = TestServer.PlayersWithOneRole();
        StringWriter log = new StringWriter();
        GameServerHost server = GameServerHost.Start(0, players, log);
        GameServerHost again = null;
        System.Func<bool> entered = () => { lock (log) return log.ToString().Contains("recv CG_EnterGame"); };
        Task restart = Task.Run(() =>                                 // the server stops once the role has entered, and starts again
        {
            // Polls every 10 ms for up to 2000 tries, about 20 seconds. If the enter request never
            // shows, it goes on anyway.
            for (int i = 0; i < 2000 && !entered(); i++) Thread.Sleep(10);
            // Gives the enter-game answer half a second to reach the player before the connection
            // drops.
            Thread.Sleep(500);
            // The port is read before Stop so the new host listens where the player connects.
            int port = server.Port;
            server.Stop();
            again = GameServerHost.Start(port, players, log);
        });
        // The first wait spans the drop. The dump must show the login screen, and the second enter
        // goes to the restarted host.
        string output = TestServer.Play(server, "--platform android --account acc", "click " + Panel + "EnterGameBtn\nwait 3\ndump UI Root/BaseUIRoot\n"
            + "click " + Panel + "EnterGameBtn\nwait 2\n");
        // Waits for the restart so that again is set before it is stopped.
        restart.Wait();
        again.Stop();
        Assert.Contains("NetworkSystem: connection lost", output);
        Assert.Contains("BaseUIRoot\n  LoginUI\n", output);
        // Splitting on the phrase gives one more piece than it has occurrences; for example, two
        // entries give three pieces. The role therefore entered once before the drop and once
        // after.
        Assert.Equal(2, output.Split("enter game: 英雄 in scene 1").Length - 1);
    }

    [Fact]
    public void AnAccountWithARoleEntersStraightAwayAndTheServerPrintsThePackets()
    {
        StringWriter log = new StringWriter();
        GameServerHost server = GameServerHost.Start(0, null, log);
        server.Players["veteran"] = JObject.FromObject(new { roles = new[] { new SMDRoleInfo { Guid = 1005, Name = "老玩家", CreatePlayerId = 1, Level = 30 } } });
        // A single enter click goes straight to the loaded scene, with no create-role screen.
        string output = TestServer.Play(server, "--platform android --account veteran", "click " + Panel + "EnterGameBtn\nwait 2\ndump\n");
        server.Stop();
        Assert.DoesNotContain("opened UI 90", output);
        Assert.Contains("LoadingWindow: scene Scene1 loaded", output);
        Assert.Contains("\nMainPlayer (20,0,30)", output);
        // The host's log records each received packet with its JSON body, which shows the login,
        // sync and enter requests in that order of the flow.
        Assert.Contains("recv CG_Login {\"Account\":\"veteran\"", log.ToString());
        Assert.Contains("recv CG_SynchronizeInformation", log.ToString());
        Assert.Contains("recv CG_EnterGame {\"Guid\":1005}", log.ToString());
    }
}
