using System;
using System.Collections.Generic;
using Games.LogicObj;
using Shark;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// First recharge and flash sale: the screens in this process with their data set as the
/// server sets it, payment through the SDK stand-in (answers "not paid"), and one run of the player
/// against the server stand-in from the openers on the main screen.
/// </summary>
[Collection("Engine")]
public class RechargeTests : IDisposable
{
    /// <summary>
    /// Hierarchy prefix of pop-up windows; tip windows sit under TipUIRoot instead.
    /// </summary>
    private const string Pop = "UI Root/PopUIRoot/";

    /// <summary>
    /// xUnit builds a new instance for each test, so this full reset runs before every one; the
    /// Engine collection keeps these tests from running alongside other classes in that collection
    /// on the shared statics.
    /// </summary>
    public RechargeTests()
    {
        Engine.Reset();
        Engine.Boot();
        new GameManager().Awake();
        GameManager.gameManager.SoundManager = new SoundManager();       // made when the game starts (UnityInvoke)
        // ServerID 1010 is what the pay order reports as RoleGuid in the ChongJi test.
        Singleton<ObjManager>.Instance.MainPlayer = new Obj_MainPlayer { ServerID = 1010 };
        GameManager.gameManager.PlayerDataPool.AttrData.MenPai = 10;
        GameManager.gameManager.PlayerDataPool.AttrData.Level = 120;
        // Server time is given in milliseconds: ticks are 100 ns, so dividing by 10000 turns them
        // into ms.
        ServerTimeHelper.SetServerTime(DateTime.Now.Ticks / 10000);
        UIManager.ClearAllCacheUI();
        // Clearing orders lets tests check Orders[0] and a single order without leftovers from
        // earlier tests.
        PaySdk.Orders.Clear();
    }

    /// <summary>
    /// Removes temporary folders made through PlayerProcess during the test.
    /// </summary>
    public void Dispose() { PlayerProcess.RemoveDirs(); }

    private static MissionContainer Missions { get { return GameManager.gameManager.MissionManager.Missions; } }
    private static GameObject Find(string path) { return GameObject.Find(path); }
    private static string Label(string path) { return Find(path).GetComponent<UILabel>().text; }
    /// <summary>
    /// False both when the object is missing and when it or any parent is inactive.
    /// </summary>
    private static bool Active(string path) { GameObject go = Find(path); return go != null && go.activeInHierarchy; }
    /// <summary>
    /// Runs the button's onClick delegates directly instead of sending a touch.
    /// </summary>
    private static void Click(string path) { EventDelegate.Execute(Find(path).GetComponent<UIButton>().onClick); }

    /// <summary>The flash sale the server runs: kind 21, FB_IapGift2.IapId 2801, ending in hours.</summary>
    private static void RunFlashSale(double hours)
    {
        ServerConfig cfg = GameManager.gameManager.ServerCfg;
        cfg.DirectPurchaseActivities.Clear();
        // The server config list and the activity time manager get the same window, started an
        // hour ago, so checks reading either one see the sale running.
        cfg.DirectPurchaseActivities.Add(new DirectPurchaseActivity { Kind = 21, ActivityId = 2801, StartTime = DateTime.Now.AddHours(-1).Ticks, EndTime = DateTime.Now.AddHours(hours).Ticks });
        GameManager.gameManager.PlayerDataPool.ActivityTimeManager.SetActivityTimes(new List<SMDActivityTime> { new SMDActivityTime { Group = 21, ABId = 2801, StartTime = DateTime.Now.AddHours(-1).Ticks, EndTime = DateTime.Now.AddHours(hours).Ticks } });
    }

    /// <summary>
    /// Day number for a daily refresh; daily mission values pack it as day * 100 + count, so with
    /// Today = 20000 one purchase today is 2000001.
    /// </summary>
    private static int Today { get { return TimeCheckHelp.CheckRefreshTime(0, ERefreshType.DAY); } }

    [Fact]
    public void AServerConfigKeepsTheRunningFlashSale()
    {
        RunFlashSale(5);
        // A config packet that lists only sale 2803 must add it while leaving 2801 open.
        GC_ServerConfigHandler.Execute(new GC_ServerConfig { ActivityTimes = { new SMDActivityTime { Group = 23, ABId = 2803, StartTime = DateTime.Now.AddHours(-1).Ticks, EndTime = DateTime.Now.AddDays(1).Ticks } } });
        Assert.True(ActivityUtils.IsXianshiActOopen(2801, 21));
        Assert.True(ActivityUtils.IsXianshiActOopen(2803, 23));
    }

    [Fact]
    public void FlashSaleBoughtCheckAndPurchaseLimit()
    {
        XianShiMiaoShaData data = GameManager.gameManager.PlayerDataPool.XianShiMiaoShaData;
        Assert.True(data.IsBought());                                  // no sale running: treated as bought (hidden)
        RunFlashSale(5);
        Assert.False(data.IsBought());
        Missions.SetMissionDataById(4211, (Today - 1) * 100 + 1);      // bought yesterday: the daily limit is reset
        Assert.False(data.IsBought());
        Missions.SetMissionDataById(4211, Today * 100 + 1);            // bought today: limit 1 reached
        Assert.True(data.IsBought());
        FB_IapGiftReward2 lifetime = new FB_IapGiftReward2();
        lifetime.Load("1\t4\t2\t\t");                                // refresh type 4: a lifetime count, limit 2
        // With the lifetime row the value is a plain count: 1 is under the limit of 2, and 2
        // reaches it.
        Missions.SetMissionDataById(4211, 1);
        // This overload is given the reward row and RMB row 42101 explicitly.
        Assert.False(data.IsBought(lifetime, FB_RMBProvider.Instance.GetDataById(42101)));
        Missions.SetMissionDataById(4211, 2);
        Assert.True(data.IsBought(lifetime, FB_RMBProvider.Instance.GetDataById(42101)));
    }

    [Fact]
    public void FlashSaleWindowShowsTheGiftPaysAndTurnsOffOnTheBoughtEvent()
    {
        RunFlashSale(5);
        GameManager.gameManager.PlayerDataPool.XianShiMiaoShaData.ShowXianShiMiaoShaUI();
        string ui = Pop + "XianShiMiaoShaUI/";
        // An active fifth slot shows the gift has at least five rewards.
        Assert.True(Active(ui + "Items/Item4"));
        Assert.Equal("烈焰之魂", Label(ui + "Items/Item0/Name"));
        Assert.Equal("quality_5", Find(ui + "Items/Item0/Quality").GetComponent<UISprite>().spriteName);
        Assert.Equal("¥6", Label(ui + "Price"));
        Assert.False(Active(ui + "HasBuy"));
        // The sale ends five hours after RunFlashSale, so after 1.1 s of timers the countdown
        // reads 4 hours 59 minutes and some seconds.
        Engine.RunFor(1.1f);
        Assert.StartsWith("4时59分", Label(ui + "LeftTime"));

        Click(ui + "BuyBtn");                                          // the SDK answers "not paid": nothing changes
        Assert.Single(PaySdk.Orders);
        Assert.Equal(42101, PaySdk.Orders[0].RmbId);
        Assert.Equal("1", PaySdk.Orders[0].CostYuanbao);                // a shop pack costs one order
        Assert.True(Find(ui + "BuyBtn").GetComponent<UIButton>().isEnabled);
        // The purchase counter is untouched by the order; the test later sets it the way the
        // server would.
        Assert.Equal(0, Missions.GetMissionDataById(4211));

        // The bought event for RMB id 42101 disables the button even though the counter is still
        // 0.
        CEventManager.Instance.FireEvent<int>(EEventType.Event_UpdateRechargeFirstBuyFlag, 42101);
        Assert.False(Find(ui + "BuyBtn").GetComponent<UIButton>().isEnabled);
        Click(ui + "CloseBtn");
        Assert.Null(UIManager.GetUIByUIInfo(816));
        Engine.RunFrame();

        Missions.SetMissionDataById(4211, Today * 100 + 1);            // the server counted the purchase
        // Reopening with today's count at the limit of 1 swaps BuyBtn for the HasBuy mark.
        UIManager.ShowUI(816);
        Assert.True(Active(ui + "HasBuy"));
        Assert.False(Active(ui + "BuyBtn"));
    }

    [Fact]
    public void ChongJiPackWindowCountsDownAndPaysThenCloses()
    {
        // Start time is Unix seconds 90 minutes ahead; after 0.2 s the label shows 1:29 and some
        // seconds left.
        Missions.SetMissionDataById((int)EMissionDataId.MDI_StartChongJiTime, (int)(DateTime.Now.AddMinutes(90) - new DateTime(1970, 1, 1)).TotalSeconds);
        GameObject fake = new GameObject("FakeObjRoot");                  // the game scene's model camera (SceneWorld)
        fake.AddComponent<Camera>();
        GameManager.gameManager.ActiveScene.FakeObjRoot = fake;
        // UI 817 is this panel, as the close check below confirms.
        UIManager.ShowUI(817);
        string ui = Pop + "XianShiMiaoSha2Panel/";
        Assert.Equal(3, Find(ui + "ScrollView/Grid").transform.childCount);
        Assert.Equal("升星石", Find(ui + "ScrollView/Grid").transform.GetChild(2).Find("Name").GetComponent<UILabel>().text);
        Assert.Equal("¥30 购买", Label(ui + "BuyBtn/Label"));
        Engine.RunFor(0.2f);
        Assert.Matches(@"^1:29:\d\d\.\d\d后开启冲级豪礼$", Label(ui + "Time"));
        PaySdk.AnswerNextOrderPaidForTest();                           // even "paid" grants nothing in the client
        Click(ui + "BuyBtn");
        // The order carries the 30 yuan price shown on the button and the main player's ServerID
        // 1010 as text.
        Assert.Equal(30, PaySdk.Orders[0].PriceYuan);
        Assert.Equal("1010", PaySdk.Orders[0].RoleGuid);
        Assert.Null(UIManager.GetUIByUIInfo(817));
        Assert.Equal(0, Missions.GetMissionDataById(4201));
        Assert.Equal(0, GameManager.gameManager.PlayerDataPool.BackPack.GetItemCountByDataId(109500001));
    }

    [Fact]
    public void FirstRechargeTipShowsModelAndPowerShrinksAwayOrOpensTheWindow()
    {
        UIManager.ShowUI(UIInfo.RechargeTip);
        string ui = "UI Root/TipUIRoot/FirstRechargeTip/Panel/";
        // The model node is named after its id, so finding it shows model 510000 was placed under
        // Model.
        Assert.NotNull(Find(ui + "Model/Model_510000"));
        Assert.Equal("52000", Find(ui + "CombatRoot").transform.GetChild(0).GetComponent<UILabel>().text);
        Assert.NotNull(Find(ui + "Effect/RechargeTipEffect"));
        Engine.RunFor(4f);                                             // the shrink tween ends: the tip closes
        Assert.Null(UIManager.GetUIByUIInfo(UIInfo.RechargeTip));
        UIManager.ShowUI(UIInfo.RechargeTip);
        // The button closes the tip and opens the first-recharge window in its place.
        Click(ui + "RechargeBtn");
        Assert.Null(UIManager.GetUIByUIInfo(UIInfo.RechargeTip));
        Assert.NotNull(UIManager.GetUIByUIInfo(UIInfo.NewFirstRechargePanel));
    }

    [Fact]
    public void TipRechargeAsksForYuanbaoOrForAVipLevel()
    {
        UIManager.ShowUI(UIInfo.TipRecharge);
        string ui = Pop + "TipRecharge/";
        // Opened with no arguments, the tip shows the recharge panel and hides the VIP one.
        Assert.True(Active(ui + "RechargePanel"));
        Assert.False(Active(ui + "VipPanel"));
        // The event with true changes the description to the bound-yuanbao text.
        CEventManager.Instance.FireEvent<bool>(EEventType.Event_SetRechargeTipsLabel, true);
        Assert.Equal("绑定元宝不足，是否前往充值？", Label(ui + "RechargePanel/Desc"));
        UIManager.CloseUI(UIInfo.TipRecharge);

        // Passing OnOpenUI with a text and level 6 switches to the VIP panel; the text comes back
        // wrapped in NGUI colour tags.
        UIManager.ShowUI(UIInfo.TipRecharge, TipRecharge.OnOpenUI, "需要VIP6", 6);
        Assert.True(Active(ui + "VipPanel"));
        Assert.Equal("[ffe27a]需要VIP6[-]", Label(ui + "VipPanel/VipDesc"));
        Assert.Equal("6", Label(ui + "VipPanel/VipLevel"));
        Click(ui + "VipPanel/GoToVipBtn");
        Assert.Null(UIManager.GetUIByUIInfo(UIInfo.TipRecharge));
        Assert.Equal(6, VipUILogic.jumpTargetVipLv);
    }

    [Fact]
    public void FirstRechargeWindowTabsRedDotsCachedTabAndTierButtons()
    {
        Missions.SetMissionDataById(470, 600);                         // tiers 700 and 701 reached, 702 not
        Missions.SetMissionDataById(2802, 2);                          // 700 claimed
        // Caching index 2 for this UI makes it open on Tab2, which the first check confirms.
        UIManager.AddCacheUIInfoToUI(UIInfo.NewFirstRechargePanel, 2);
        UIManager.ShowUI(UIInfo.NewFirstRechargePanel);
        string ui = Pop + "NewFirstRechargeMainPanel/";
        Engine.RunFrame();
        Assert.True(Active(ui + "RightTabs/Tab2/Selected"));            // the cached tab
        Assert.True(Active(ui + "MainPanel/NewFirstRechargeRoot2/PayBtn"));
        Assert.Equal("NewFirstWorld3", Find(ui + "MainPanel/NewFirstRechargeRoot2/Sprite2").GetComponent<UISprite>().spriteName);
        // Red dots follow the data above: tier 700 is claimed, 701 reached but unclaimed, 702 not
        // reached, so of the three tabs only Tab1 shows one.
        Assert.False(Active(ui + "RightTabs/Tab0/RedPoint"));
        Assert.True(Active(ui + "RightTabs/Tab1/RedPoint"));
        Assert.False(Active(ui + "RightTabs/Tab2/RedPoint"));

        Click(ui + "RightTabs/Tab1");
        Engine.RunFrame();
        string page = ui + "MainPanel/NewFirstRechargeRoot1/";
        Assert.False(Active(ui + "MainPanel/NewFirstRechargeRoot2"));
        Assert.True(Active(page + "GetBtn/RedPoint"));
        Assert.Equal("技能书·裂空", Find(page + "Grid").transform.GetChild(0).Find("Name").GetComponent<UILabel>().text);  // class 1's gift first
        Assert.NotNull(Find(page + "Model/Model_520701"));
        Assert.Equal("150000", Label(page + "Combat/Label"));
        Click(ui + "RightTabs/Tab0");
        Engine.RunFrame();
        // Tab0's page shows HasGot because 2802 marks tier 700 claimed.
        Assert.True(Active(ui + "MainPanel/NewFirstRechargeRoot0/HasGot"));
    }

    [Fact]
    public void ARefusedClaimTipsThatTheRewardCannotBeClaimed()
    {
        // Result 1 is a refusal; the client answers it with a tip line in the engine log.
        GC_RewardType_RetHandler.Execute(new GC_RewardType_Ret { Type = 16, nParam1 = 2, Result = 1 });
        Assert.Contains("tip: 未达到领取条件", Engine.LogLines);
    }

    // ---- the game with the server stand-in

    /// <summary>Plays the commands; the server starts unpaid, and "paid" (its md commands) runs once the player entered.</summary>
    private static string Play(string commands, out string log, params string[] paid)
    {
        ScriptedServerLog serverLog = new ScriptedServerLog();
        // Triggers are keyed by a server log line; here sending the red-point sync starts the paid
        // commands.
        serverLog.Triggers["send GC_SyncRedPointData"] = paid;
        return serverLog.PlayInTheGame("redpay", "充值", 1010, "wait 1\n" + commands, out log);
    }

    [Fact]
    public void InTheGameTheOpenersOpenTheScreensAPaymentGrantsNothingAndAClaimTurnsThePage()
    {
        const string Main = "UI Root/BaseUIRoot/NewMainUIControl/", Menu = Main + "TopRight/Tween/TopRightMenu/";
        const string First = "UI Root/PopUIRoot/NewFirstRechargeMainPanel/";
        string log;
        // The single paid command sets mission data 470 to 600, the value the in-process tab test
        // uses, so tier 701 can be claimed in the game.
        string output = Play("wait 1\ndump " + Main + "Left/Tween/XianShiMiaoSha2UI\n"
            + "click " + Menu + "ActivityMenu/MenuRoot/Activity3310\nwait 1\ndump UI Root/PopUIRoot\n"
            + "click UI Root/PopUIRoot/XianShiMiaoSha2Panel/BuyBtn\nwait 1\ndump UI Root/PopUIRoot\n"
            + "click " + Menu + "GameMenu/ShouChong\nwait 1\nclick " + First + "RightTabs/Tab1\nwait 1\ndump " + First + "MainPanel\n"
            + "click " + First + "MainPanel/NewFirstRechargeRoot1/GetBtn\nwait 1\ndump " + First + "MainPanel/NewFirstRechargeRoot1\n"
            + "click " + First + "Title/CloseBtn\nclick " + Menu + "ActivityMenu/MenuRoot/Activity2801\nwait 1\ndump UI Root/PopUIRoot/XianShiMiaoShaUI\n"
            + "click UI Root/PopUIRoot/XianShiMiaoShaUI/BuyBtn\nwait 1\nlog\n", out log, "md 470 600");
        // Splitting on the PopUIRoot header separates the two dumps of UI Root/PopUIRoot: dumps[1]
        // is taken with the ChongJi panel open, dumps[2] after its buy, and dumps[0] holds
        // everything before.
        string[] dumps = output.Split(new[] { "\nPopUIRoot\n" }, StringSplitOptions.None);
        Assert.Matches(@"Root\n(.*\n)*    Time label=""\[ff5d6b\]29:\d\d\.\d\d""\n(.*\n)*    RedPoint sprite=redpoint", output);   // the left entry before ChongJi begins
        Assert.Contains("  XianShiMiaoSha2Panel\n", dumps[1]);
        Assert.Contains("后开启冲级豪礼", dumps[1]);
        Assert.Contains("label=\"¥30 购买\"", dumps[1]);
        Assert.Contains("Pay: order 42001 not paid", output);
        Assert.DoesNotContain("XianShiMiaoSha2Panel", dumps[2].Split('\n')[0] + dumps[2].Split('\n')[1]);   // closed after paying
        Assert.Matches(@"NewFirstRechargeRoot1\n(.*\n)*?    GetBtn\n      Label label=""领取""\n      RedPoint", output);
        Assert.Contains("recv CG_RewardType {\"Type\":16,\"nParam1\":2}", log);
        // Result 0 here accepts the claim, unlike the Result 1 refusal tested above.
        Assert.Contains("send GC_RewardType_Ret {\"Type\":16,\"nParam1\":2,\"Result\":0}", log);
        Assert.Contains("{\"ItemId\":109300001,\"Count\":2,", log);     // the class gift the page shows first (class 1's), one more
        // Before the claim GetBtn sits four spaces deep in the MainPanel dump with its red point;
        // after it, the Root1 dump shows it inactive two deep next to HasGot.
        Assert.Matches(@"NewFirstRechargeRoot1\n(.*\n)*?  GetBtn \[inactive\]\n  HasGot sprite=yilingqu", output);
        Assert.Matches(@"XianShiMiaoShaUI\n(.*\n)*  LeftTime label=""4时59分\d+秒""\n  Price label=""¥6""", output);   // UI 816 from the flash-sale button
        // The ChongJi pack ordered 42001 and the flash sale 42101, the same id the in-process
        // flash-sale test saw.
        Assert.Contains("Pay: order 42101 not paid", output);
    }
}
