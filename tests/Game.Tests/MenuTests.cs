using System;
using Xunit;

/// <summary>
/// The main screen's menus, played from the player against the server stand-in: the
/// top-left and top-right game menus, the activity bar and its gates, folding, drop-down groups.
/// </summary>
public class MenuTests : IDisposable
{
    private const string Main = "UI Root/BaseUIRoot/NewMainUIControl/";
    private const string Left = Main + "TopLeft/Tween/TopLeftMenu/GameMenu/";
    private const string Right = Main + "TopRight/Tween/TopRightMenu/GameMenu/";
    private const string Bar = Main + "TopRight/Tween/TopRightMenu/ActivityMenu/";
    private const string Change = "click " + Left + "Role\nwait 3\n";

    public void Dispose() { PlayerProcess.RemoveDirs(); }

    /// <summary>
    /// Enters with a role, runs the commands (after "before" changed the server's configuration,
    /// "entered" ran on the server once the player entered, and "during" changes it when the script
    /// clicks Change: the top-left Role item, whose "new" badge is cleared); the server's lines are in log.
    /// </summary>
    private static string Play(string commands, out string log, string[] before = null, string[] during = null, string[] entered = null)
    {
        ScriptedServerLog serverLog = new ScriptedServerLog();
        serverLog.Triggers["recv CG_CancelNewIcon_Ask"] = during ?? new string[0];
        if (entered != null) serverLog.Triggers["send GC_ServerConfig"] = entered;
        return serverLog.PlayInTheGame("menus", "菜单", 1009, commands, out log, before ?? new string[0]);
    }

    [Fact]
    public void TheThreeMenusShowTheirItemsWithIconsNamesEffectsAndNewBadges()
    {
        string log;
        string output = Play("dump " + Left + "Role\ndump " + Left + "KaiFuRank\ndump " + Right + "FuLi\ndump " + Right + "Fold\ndump " + Bar + "MenuRoot\n", out log);
        Assert.Contains("  QiPao (0,-60,0) sprite=qipao\n    Label label=\"新功能开启了\"", output);   // the hint bubble (ParamList[2])
        Assert.Contains("Role (-58,0,0)\n  ShrinkRoot\n    Shrink [inactive] sprite=menu_arrow\n  OpenTween\n    Icon sprite=icon_role\n    Name (0,-30,0) sprite=IconName_L1", output);
        Assert.Contains("  New (-20,22,0) sprite=new_tag", output);          // function 701's flag 402 from the server
        Assert.Contains("KaiFuRank (-174,0,0)\n  ShrinkRoot\n    Shrink [inactive] sprite=menu_arrow\n  OpenTween\n    Icon sprite=\n", output); // id 18: the animated icon replaces the sprite
        Assert.Contains("      WS_UI_tbani_KFHD_01", output);
        Assert.Contains("FuLi (-58,0,0)\n  ShrinkRoot\n    Shrink [inactive] sprite=menu_arrow\n  OpenTween\n    Icon sprite=icon_fuli", output);
        Assert.Contains("Fold\n  ShrinkRoot\n    Shrink sprite=menu_arrow\n  OpenTween\n    Icon sprite=\n    Name (0,-30,0) sprite=\n    EffectIcon [inactive]", output);
        Assert.Contains("  Activity1000\n    Icon sprite=ac_activity\n    Name (0,-30,0) label=\"Activity\"", output);
        // Switched by the server's config: the treasure hunt asks for its data when it first shows.
        Assert.Contains("Activity1600", output);
        Assert.Contains("recv CG_OpenSearchAncientSealUI_Ask {\"ActivityId\":1600}", log);
        Assert.Matches("Activity30 \\(-80,0,0\\)\n    Icon sprite=ac_worldboss\n    Name \\(0,-30,0\\) label=\"WorldBoss\"\n    Time \\(0,-44,0\\) label=\"\\d\\d:\\d\\d:\\d\\d\"", output);
    }

    [Fact]
    public void ActivityGatesByWindow()
    {
        string log;
        // The daily deal's window skips each day's first minute: a run then takes the server's clock past it.
        string[] before = DateTime.Now.TimeOfDay < TimeSpan.FromMinutes(2) ? new[] { "time +2m" } : null;
        string output = Play("dump " + Bar + "MenuRoot\n" + Change + "dump " + Bar + "MenuRoot\n", out log,
            before, new[] { "cfg YunGouStartTime -1h", "cfg JuBaoPenEndTime -1m" });
        string[] dumps = output.Split(new[] { "MenuRoot\n" }, StringSplitOptions.None);
        // Open windows: pet-exp critical, merged-server exp, treasure bowl, chong-ji gift; closed: YunGou (later), card rank (past).
        Assert.Contains("Activity1001", dumps[1]);
        Assert.Contains("Activity1013", dumps[1]);
        Assert.Contains("Activity2400", dumps[1]);
        Assert.Contains("Activity3310", dumps[1]);
        Assert.Contains("Activity2803", dumps[1]);   // group 23's open activity (ActivityTimeManager)
        Assert.Contains("Activity2200", dumps[1]);   // the daily deal, each day from the server's eighth day
        Assert.DoesNotContain("Activity1002", dumps[1]);
        Assert.DoesNotContain("Activity1301", dumps[1]);
        // The server opened YunGou and closed the treasure bowl's window: the bar follows at once.
        Assert.Contains("Activity1002", dumps[2]);
        Assert.DoesNotContain("Activity2400", dumps[2]);
    }

    [Fact]
    public void ActivityGatesByFunctionBit()
    {
        string log;
        string output = Play("dump " + Bar + "MenuRoot\n" + Change + "dump " + Bar + "MenuRoot\n", out log,
            new[] { "funcbit 512 0", "cfg CardRankActivityContinueTime +1d" }, new[] { "funcbit 512 1", "funcbit 524 1" });
        string[] dumps = output.Split(new[] { "MenuRoot\n" }, StringSplitOptions.None);
        // Level reward (bit 512) and card rank (bit 524) have open windows but their functions are not open yet.
        Assert.DoesNotContain("Activity1062", dumps[1]);
        Assert.DoesNotContain("Activity1301", dumps[1]);
        // The server opens both functions: the buttons come.
        Assert.Contains("Activity1062", dumps[2]);
        Assert.Contains("Activity1301", dumps[2]);
    }

    [Fact]
    public void FunctionBit57FromTheServerBringsTheFullMainScreenLayout()
    {
        string log;
        string output = Play("dump " + Main + "Center\n" + Change + "dump " + Main + "Center\n", out log, null, new[] { "funcbit 57 1" });
        Assert.StartsWith("Center (0,-10000,0)\n", output);   // the novice layout parks the centre
        Assert.Contains("\nCenter\n  CollectItemUI", output);
    }

    [Fact]
    public void ActivityGatesByMissionData()
    {
        string log;
        string output = Play("dump " + Bar + "MenuRoot\n" + Change + "dump " + Bar + "MenuRoot\n", out log,
            new[] { "mdata 1901 0" }, new[] { "mdata 1901 1" });
        string[] dumps = output.Split(new[] { "MenuRoot\n" }, StringSplitOptions.None);
        Assert.DoesNotContain("Activity1062", dumps[1]);   // no level-compensate row for data 0
        Assert.Contains("Activity1062", dumps[2]);
    }

    [Fact]
    public void ABroadcastPutsItsActivityOnTheBarHighlighted()
    {
        string log;
        // A later check of the bar (a config change, as the minute's check) keeps the announced activity and its highlight.
        string output = Play("dump " + Bar + "MenuRoot\n" + Change + "dump " + Bar + "MenuRoot\n", out log, null, new[] { "preview 1", "cfg YunGouEndTime +3d" });
        string[] dumps = output.Split(new[] { "MenuRoot\n" }, StringSplitOptions.None);
        Assert.DoesNotContain("Activity1701", dumps[1]);
        Assert.Contains("send GC_ServerConfig", log.Substring(log.IndexOf("send GC_LimitActivityBroadcast")));
        Assert.Matches("Activity1701 \\(-?\\d+,-?\\d+,0\\)\n    Icon sprite=ac_previewboss\n    Name \\(0,-30,0\\) label=\"PreviewBoss\"\n    Time \\(0,-44,0\\) label=\"\"\n    RedPoint \\[inactive\\] \\(24,24,0\\) sprite=red_point\n    Highlight sprite=activity_highlight", dumps[2]);
    }

    [Fact]
    public void AButtonWhoseWindowClosedRecyclesItself()
    {
        string log;
        string output = Play("dump " + Bar + "MenuRoot\n" + Change + "dump " + Bar + "MenuRoot\n", out log,
            new[] { "cfg YunGouStartTime -1h" }, new[] { "cfg YunGouEndTime -1m" });
        string[] dumps = output.Split(new[] { "MenuRoot\n" }, StringSplitOptions.None);
        Assert.Contains("Activity1002 (-240,0,0)", dumps[1]);
        Assert.DoesNotContain("Activity1002", dumps[2]);      // its gate only adds it: the button recycles itself
        Assert.Contains("Activity1013 (-240,0,0)", dumps[2]);
    }

    [Fact]
    public void TheServerOpensAndClosesTheGatesThatReadItsActivityData()
    {
        string[] ids = { "1100", "1061", "1200", "1014", "1015", "3304", "3305", "2901", "3309" };
        string log;
        string output = Play("wait 1\ndump " + Bar + "MenuRoot\n" + Change + "dump " + Bar + "MenuRoot\n", out log, null,
            new[] { "part TaiGuRelicEndTime -1m", "part LingYuanGouData [{\"state\":1}]", "part QianKunDuoBaoData {\"ActContinueTime\":\"+1d\",\"DuoBaoData\":{\"RewList\":[1,2,3]}}",
                "part Seal false", "part RechargeGiftTime -8d", "cfg NewRechargeActivities [{\"BaseId\":3304,\"Start\":\"-1h\",\"End\":\"-1m\"}]", "cfg ClosedActivityIds [2901]", "cfg StarCraftEndTime -1m" },
            new[] { "part TaiGuRelicEndTime +1d", "part TaiGuRelicData [{\"TabId\":1,\"ItemValidTime\":\"+1d\"}]", "part LingYuanGouData [{\"state\":0}]",
                "part QianKunDuoBaoData {\"ActContinueTime\":\"+1d\"}", "part Seal true", "part RechargeGiftTime now",
                "cfg NewRechargeActivities [{\"BaseId\":3304,\"Start\":\"-1h\",\"End\":\"+1d\"},{\"BaseId\":3305,\"Start\":\"-1h\",\"End\":\"+1d\"}]",
                "cfg JuBaoPen {\"Start\":\"-1h\",\"End\":\"+1d\"}", "cfg IsShenYuOpen 1", "cfg StarCraftStartTime -1h", "cfg StarCraftEndTime +1d" });
        string[] dumps = output.Split(new[] { "MenuRoot\n" }, StringSplitOptions.None);
        foreach (string id in ids) Assert.Contains("Activity" + id + " (", dumps[1]);
        foreach (string id in ids) Assert.DoesNotContain("Activity" + id, dumps[2]);
    }

    [Fact]
    public void TheTopRightMenuHasTheUpItemAndFuLiCarriesTheLevelGiftBubble()
    {
        string log;
        string output = Play("dump " + Right + "FuLi/QiPao\ndump " + Right + "Up\nclick " + Right + "Up\nwait 0.5\n", out log);
        Assert.Contains("QiPao (0,-60,0) sprite=qipao\n  Label label=\"等级礼包可领取\"", output);   // gifts of levels 30-100 not taken at 120
        Assert.Contains("Up (-464,0,0)\n  ShrinkRoot", output);
        Assert.Contains("UIManager: no UI 615 in FB_UIInfo", output);     // badges are due: the tip of their list
    }

    [Fact]
    public void TheTopRightFoldButtonFoldsTheMenuAndTheActivityBarAndUnfoldsThem()
    {
        string log;
        string output = Play("dump " + Bar + "MenuRoot/Activity1013/RedPoint\nclick " + Right + "Fold\nwait 1\ndump " + Right + "FuLi\ndump " + Bar + "MenuRoot/Activity1001\ndump " + Bar + "MenuRoot/Activity1000\n"
            + "dump " + Right + "Fold/RedPoint\nclick " + Right + "Fold\nwait 1\ndump " + Right + "FuLi\ndump " + Bar + "MenuRoot/Activity1001\ndump " + Right + "Fold/RedPoint\n", out log);
        Assert.StartsWith("RedPoint (24,24,0) sprite=red_point\n", output);     // the merge activity's function is new
        Assert.Contains("\nRedPoint (22,22,0) sprite=red_point\n", output);     // folded: the fold button carries it
        Assert.Contains("\nRedPoint [inactive] (22,22,0) sprite=red_point\n", output);   // unfolded: hidden again
        Assert.Contains("FuLi [inactive] (2,0,0)", output);
        Assert.Contains("Activity1001 [inactive]", output);
        Assert.Contains("Activity1000\n  Icon sprite=ac_activity", output);   // IsStillShow stays
        Assert.Contains("FuLi (-58,0,0)\n  ShrinkRoot", output);
        Assert.Contains("Activity1001 (-160,0,0)\n  Icon", output);
    }

    [Fact]
    public void TheTopLeftFoldButtonFoldsItsItemsAndAClickedItemOpensItsScreenAndClearsNew()
    {
        string log;
        string output = Play("click " + Left + "Role\nwait 0.5\ndump " + Left + "Role/New\ndump " + Left + "Skill\nlog\nclick " + Left + "LeftFold\nwait 1\ndump " + Left + "Skill\ndump " + Left + "LeftFold/RedPoint\n"
            + "click " + Left + "LeftFold\nwait 1\ndump " + Left + "Skill\ndump " + Left + "LeftFold/RedPoint\n", out log, null, new[] { "mflag 404 1" });
        Assert.Contains("UIManager: no UI 630 in FB_UIInfo", output);
        Assert.Contains("recv CG_CancelNewIcon_Ask {\"MFId\":402}", log);
        Assert.Contains("New [inactive]", output);
        // Skill's function became new (the server set flag 404): its first-show tween and effect play.
        Assert.Contains("  FirstOpenIcon\n    EffectIcon [inactive]\n    Icon sprite=icon_skill\n", output);
        Assert.Contains("  WS_UI_GNKQ_01\n", output);
        Assert.Contains("Skill [inactive]", output);
        Assert.Contains("\nRedPoint (22,22,0) sprite=red_point\n", output);           // folded over a new function: the fold button's dot
        Assert.Contains("Skill (-116,0,0)\n  ShrinkRoot", output);
        Assert.Contains("\nRedPoint [inactive] (22,22,0) sprite=red_point\n", output);
    }

    [Fact]
    public void TopRightItemsOpenTheirScreensByType()
    {
        string log;
        string output = Play("click " + Right + "FuLi\nclick " + Right + "Shop\nclick " + Right + "MonthCard\nclick " + Bar + "MenuRoot/Activity1001\nlog\n", out log);
        Assert.Contains("UIManager: no UI 604 in FB_UIInfo", output);     // Type 0: its ParamList[0]
        Assert.Contains("UIManager: UI 607 has no view UI/Popular/PopularMainUI", output);
        Assert.Contains("UIManager: no UI 614 in FB_UIInfo", output);     // Type 3: the month card
        Assert.Contains("UIManager: no UI 642 in FB_UIInfo", output);     // an activity button: its screen
    }

    [Fact]
    public void ThePvpItemOffersToWalkToTheArenaNpcWhenItIsFar()
    {
        string log;
        string output = Play("click " + Right + "Pvp\nwait 0.5\ndump UI Root/MessageUIRoot/MessageBoxUI\nclick UI Root/MessageUIRoot/MessageBoxUI/OKButton\nwait 0.5\nlog\n", out log);
        Assert.Contains("Title label=\"竞技场\"\n  Content label=\"是否前往竞技场NPC？\"", output);
        Assert.Contains("AutoSearch: to (80, 90) of scene 1", output);   // OK walks to the NPC
    }

    [Fact]
    public void ADropDownRootShowsItsMembersAndClosesOnASecondClickOrAClickOutside()
    {
        string log;
        string output = Play("click " + Bar + "MenuRoot/Activity8000\nwait 1\ndump " + Bar + "DropPanel\nclick " + Bar + "MenuRoot/Activity8000\nwait 1\ndump " + Bar + "DropPanel\n"
            + "click " + Bar + "MenuRoot/Activity8000\nwait 1\ntouch down 5 5\ntouch up 5 5\nwait 1\ndump " + Bar + "DropPanel\n", out log);
        Assert.Contains("DropList", output);
        Assert.Contains("CardTreasureHunt", output);
        string[] dumps = output.Split(new[] { "DropPanel (" }, StringSplitOptions.None);
        Assert.Contains("DropGrid\n      CardTreasureHunt\n", dumps[1]);   // the group's live member, not on the bar
        Assert.DoesNotContain("DropList [inactive]", dumps[1]);
        Assert.Contains("DropList [inactive]", dumps[2]);
        Assert.Contains("DropList [inactive]", dumps[3]);
    }
}
