/*
 * Drives UpAndRedPointManager and WeatherManager through the shared GameManager, which the
 * constructor sets up fresh for every test and Dispose undoes. Red-point tests change player data,
 * mission data slots or function bits. They then call Tick so the manager's once-a-second check
 * runs, and read its dot list, badge list and the two event counters. Server tests connect the
 * client to a local GameServerHost, push changes with its typed commands and poll until they
 * arrive. Weather tests fetch the private WeatherManager, move the server clock to chosen seconds
 * of the day/night cycle and read the global shader values it writes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Games.LogicObj;
using Newtonsoft.Json.Linq;
using Shark;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Red points and weather: UpAndRedPointManager's dots and badges as the player's data
/// changes (grouped by the data they read), and WeatherManager's shader values, story gate, timed
/// cycle, "weather off" preference and cutscene override in the game scene (1).
/// </summary>
[Collection("Engine")]
public class RedPointWeatherTests : IDisposable
{
    /// <summary>
    /// Null unless a test calls Enter; Dispose stops it only when set.
    /// </summary>
    private GameServerHost m_Server;
    private readonly StringWriter m_ServerLog = new StringWriter();
    private int m_BottomMenuEvents, m_BadgeEvents;

    public RedPointWeatherTests()
    {
        // Resetting then booting gives each test a new engine; the Engine collection keeps these
        // tests from running in parallel, since they share this static state.
        Engine.Reset();
        Engine.Boot();
        new GameManager().Awake();
        Singleton<ObjManager>.Instance.MainPlayer = new Obj_MainPlayer();
        // Scene 1 is the row the weather code reads its shader values from.
        GameManager.gameManager.RunningScene = 1;
        GameManager.gameManager.PlayerDataPool.CurSceneClassId = 1;
        // The preference is static, so each test starts with weather on, and Dispose sets it back
        // for the next test.
        PlayerPreferenceData.ShutWeatherMgr = false;
        // DateTime ticks are 100 ns, so dividing by 10000 gives the milliseconds SetServerTime
        // takes here; the server clock starts at local now.
        ServerTimeHelper.SetServerTime(DateTime.Now.Ticks / 10000);
        // Each handler only counts its event; tests compare a count before and after a change.
        CEventManager.Instance.RegisterEvent(EEventType.Event_UpdateBottomMenuRedPoint, OnBottomMenu);
        CEventManager.Instance.RegisterEvent(EEventType.Event_UpdateActivityMenuRedPoint, OnBadge);
    }

    public void Dispose()
    {
        // CEventManager.Instance outlives the test, so without this it would keep calling into a
        // disposed instance and count events from later tests.
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_UpdateBottomMenuRedPoint, OnBottomMenu);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_UpdateActivityMenuRedPoint, OnBadge);
        PlayerPreferenceData.ShutWeatherMgr = false;
        // Drops any connection a server test opened before the server behind it is stopped.
        NetworkSystem.Instance.Reset(true);
        if (m_Server != null) m_Server.Stop();
        PlayerProcess.RemoveDirs();
    }

    private void OnBottomMenu() { m_BottomMenuEvents++; }
    private void OnBadge() { m_BadgeEvents++; }

    private static PlayerData Data { get { return GameManager.gameManager.PlayerDataPool; } }
    private static UpAndRedPointManager Red { get { return GameManager.gameManager.UpAndRedPointManager; } }
    private static MissionContainer Missions { get { return GameManager.gameManager.MissionManager.Missions; } }

    /// <summary>Update checks once a second: one second of game time, then an Update.</summary>
    private static void Tick()
    {
        // The extra 0.05 s keeps the elapsed time past the full second, so the check is due when
        // Update runs.
        Engine.RunFor(1.05f);
        Red.Update();
    }

    private static WeatherManager Weather
    {
        // The manager sits only in a private field, so it is read by reflection; if the field is
        // renamed, GetField returns null and every weather test fails with a
        // NullReferenceException.
        get { return (WeatherManager)typeof(GameManager).GetField("m_WeatherManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameManager.gameManager); }
    }

    private static void AcceptMainMission(int id)
    {
        // The keys are copied so the loop is not enumerating MissionDict while missions are
        // deleted; afterwards the given id is the only held mission, which is how the weather
        // tests pick the main mission.
        foreach (int held in new List<int>(Missions.MissionDict.Keys)) GameManager.gameManager.MissionManager.DelMission(held);
        GameManager.gameManager.MissionManager.AddMission(new SMDMissionUnit { MissionId = id });
    }

    /// <summary>Server time at second t of the 560 s day/night cycle.</summary>
    private static void SetCycleSecond(double t)
    {
        // 560 * 1000 s is exactly 1000 whole cycles, so relative to the base only t moves the
        // position in the cycle; seconds times 1e7 are 100-ns ticks, e.g. t = 430 adds 560430 *
        // 1e7 ticks.
        long ticks = 636786493000000000L + (long)((560 * 1000 + t) * 1e7);
        ServerTimeHelper.SetServerTime(ticks / 10000);
    }

    // ---- red points: the bottom menu's dots read a function bit and the feature's data

    [Fact]
    public void BottomMenuDotsFollowTheirDataOnceTheFunctionIsOpen()
    {
        // The flags alone must not light dots while function bits 601 and 605 are closed; opening
        // them lights both and raises the bottom-menu event, and a cleared flag shows only after
        // the next full second.
        Data.RedPointFlags.GuiZeLingYu = true;
        Data.RedPointFlags.LongHun = true;
        Tick();
        Assert.Empty(Red.OtherRedPointList);                      // functions 601 and 605 closed: nothing
        BitOperator.SetBitFlag(Data.FunctionOpen, 601, true);
        BitOperator.SetBitFlag(Data.FunctionOpen, 605, true);
        int events = m_BottomMenuEvents;
        Tick();
        Assert.True(Red.HasOtherRedPoint(ETopLeftRedPointType.Type_MaiDianGZLY));
        Assert.True(Red.HasOtherRedPoint(ETopLeftRedPointType.Type_LongHun));
        Assert.True(m_BottomMenuEvents > events);
        Data.RedPointFlags.LongHun = false;
        Red.Update();                                             // within the second: not checked yet
        Assert.True(Red.HasOtherRedPoint(ETopLeftRedPointType.Type_LongHun));
        Tick();
        Assert.False(Red.HasOtherRedPoint(ETopLeftRedPointType.Type_LongHun));
        Assert.True(Red.HasOtherRedPoint(ETopLeftRedPointType.Type_MaiDianGZLY));
    }

    /// <summary>
    /// The dot shows when the class's unlocked pieces reach the tier above Suits[0].SuitID: from
    /// -1, the class's hair makes two pieces and reaches 1201; once SuitID is 1201, two pieces fall
    /// short of 1202.
    /// </summary>
    [Fact]
    public void CollectSuitDotWhenTheUnlockedPiecesReachTheNextTier()
    {
        BitOperator.SetBitFlag(Data.FunctionOpen, 595, true);
        Data.AttrData.MenPai = 20;                                // class index 1: hair 30021, weapon 30023
        Data.CollectSuitData.Suits.Add(new CollectSuitUnit { BaseID = 12, SuitID = -1 });
        Data.CollectSuitData.UnlockedItems.AddRange(new[] { 30001, 30011 });
        Tick();
        Assert.False(Red.HasOtherRedPoint(ETopLeftRedPointType.Type_CollectSuit));   // 30011 is the other class's hair
        Data.CollectSuitData.UnlockedItems.Add(30021);
        Tick();
        Assert.True(Red.HasOtherRedPoint(ETopLeftRedPointType.Type_CollectSuit));    // 2 pieces reach tier 1201
        Data.CollectSuitData.Suits[0].SuitID = 1201;
        Tick();
        Assert.False(Red.HasOtherRedPoint(ETopLeftRedPointType.Type_CollectSuit));   // tier 1202 needs 4
    }

    // ---- red points: the badges that read mission data slots

    [Fact]
    public void RechargeBadgesReadPurchaseAndClaimedSlots()
    {
        // Slots 2802 and 2803 are read as bit masks, so 2 | 4 sets bits 1 and 2; the change clears
        // both badges, and the badge event fires exactly once for it and not on a Tick that leaves
        // the list as it was.
        Missions.SetMissionDataById(4201, 1);                     // ChongJi pack 42001 bought, bit 1 of 2803 clear
        Missions.SetMissionDataById(470, 600);                    // recharge total reaches tier 701 (300), not 702
        Missions.SetMissionDataById(2802, 2);                     // tier 700 claimed
        Tick();
        Assert.Contains(EUpRedPointType.ChongJiGift, Red.UpAndRedPointList);
        Assert.Contains(EUpRedPointType.NewFirstRecharge, Red.UpAndRedPointList);
        int events = m_BadgeEvents;
        Missions.SetMissionDataById(2803, 2);
        Missions.SetMissionDataById(2802, 2 | 4);
        Tick();
        Assert.DoesNotContain(EUpRedPointType.ChongJiGift, Red.UpAndRedPointList);
        Assert.DoesNotContain(EUpRedPointType.NewFirstRecharge, Red.UpAndRedPointList);
        Assert.Equal(events + 1, m_BadgeEvents);
        Tick();
        Assert.Equal(events + 1, m_BadgeEvents);                  // unchanged list: no event
    }

    /// <summary>
    /// The three badges read different sources: the fund's start time in ServerCfg with slot 2704,
    /// the level with slots 1017 and 1018 for the investment tasks, and VipHaoliData's current
    /// stage. Taking task 3 (bit 8) and the stage reward clears the last two.
    /// </summary>
    [Fact]
    public void FundInvestAndVipBadges()
    {
        GameManager.gameManager.ServerCfg.BaiWanJiJieStartTime = DateTime.Now.AddDays(-2).AddHours(-1);
        Missions.SetMissionDataById(2704, 1);                     // day 2's reward waits
        Data.AttrData.Level = 110;
        Missions.SetMissionDataById(1017, 3);
        Missions.SetMissionDataById(1018, 2 | 4);                 // tasks 1 and 2 taken, 3 not
        Data.VipHaoliData = new VipHaoliData { CurrentStage = 1 };
        Data.VipHaoliData.Stages.Add(new VipHaoliStage());        // no tasks, stage reward not taken
        Tick();
        Assert.Contains(EUpRedPointType.BaiWanJiJie, Red.UpAndRedPointList);
        Assert.Contains(EUpRedPointType.YuanBaoInvest, Red.UpAndRedPointList);
        Assert.Contains(EUpRedPointType.VipHaoLi, Red.UpAndRedPointList);
        Missions.SetMissionDataById(1018, 2 | 4 | 8);
        Data.VipHaoliData.Stages[0].Reward = true;
        Tick();
        Assert.DoesNotContain(EUpRedPointType.YuanBaoInvest, Red.UpAndRedPointList);
        Assert.DoesNotContain(EUpRedPointType.VipHaoLi, Red.UpAndRedPointList);
        Assert.True(Red.CheckYuanBaoTouZiAllTaken());
    }

    /// <summary>Connected to the server stand-in as account "acc", whose role enters the game.</summary>
    private NetworkSystem Enter()
    {
        // Kept in m_Server so Dispose stops the server even when an assertion fails.
        m_Server = TestServer.Enter(m_ServerLog);
        return NetworkSystem.Instance;
    }

    [Fact]
    public void ServerChangesAnItemCountOrASlotAndTheDotsFollow()
    {
        NetworkSystem net = Enter();
        // Until calls net.Tick every 5 ms and fails after 5 s; it ends once the enter-game data
        // has filled the festival shop and the direct-purchase list.
        TestServer.Until(() => { net.Tick(); return Data.FestivalShopInfo6.Count > 0 && GameManager.gameManager.ServerCfg.DirectPurchaseActivities.Count > 0; });
        Tick();
        Assert.True(Red.HasOtherRedPoint(ETopLeftRedPointType.Type_MaiDianGZLY));     // bit 601 and the flag from the server
        Assert.DoesNotContain(EUpRedPointType.XinWuDuiHuan, Red.UpAndRedPointList);   // no exchange items yet
        Assert.DoesNotContain(EUpRedPointType.NewFirstRecharge, Red.UpAndRedPointList);  // a new account: nothing recharged
        // "md" sets a mission data slot, "item" a backpack count and "flag" a red-point flag; each
        // change reaches the client over the socket, so the test waits for it before Tick.
        m_Server.CommandRedPay("md 470 600");
        TestServer.Until(() => { net.Tick(); return Missions.GetMissionDataById(470) == 600; });
        Tick();
        Assert.Contains(EUpRedPointType.NewFirstRecharge, Red.UpAndRedPointList);     // 600 reaches tier 700

        m_Server.CommandRedPay("item 20001 5");
        TestServer.Until(() => { net.Tick(); return Data.BackPack.GetItemCountByDataId(20001) == 5; });
        Tick();
        Assert.Contains(EUpRedPointType.XinWuDuiHuan, Red.UpAndRedPointList);
        m_Server.CommandRedPay("md 2460 2");                                           // both purchases used
        m_Server.CommandRedPay("flag GuiZeLingYu 0");
        // One wait covers both commands: the condition needs both changes to have arrived.
        TestServer.Until(() => { net.Tick(); return Missions.GetMissionDataById(2460) == 2 && !Data.RedPointFlags.GuiZeLingYu; });
        Tick();
        Assert.DoesNotContain(EUpRedPointType.XinWuDuiHuan, Red.UpAndRedPointList);
        Assert.False(Red.HasOtherRedPoint(ETopLeftRedPointType.Type_MaiDianGZLY));
    }

    // ---- weather

    [Fact]
    public void TheServersClockComesAtEnterGameAndItsTimeCommandMovesIt()
    {
        // With the clock at 0 the first wait passes only once the server's time has arrived; both
        // waits allow one minute of difference from the local clock.
        ServerTimeHelper.SetServerTime(0);
        NetworkSystem net = Enter();
        TestServer.Until(() => { net.Tick(); return Math.Abs(ServerTimeHelper.CurServerTime - DateTime.Now.Ticks / 10000) < 60000; });
        // CommandTime returns whether the command was taken; "+3h" moves the server's clock three
        // hours ahead, and the client follows.
        Assert.True(m_Server.CommandTime("time +3h"));
        TestServer.Until(() => { net.Tick(); return Math.Abs(ServerTimeHelper.CurServerTime - DateTime.Now.AddHours(3).Ticks / 10000) < 60000; });
    }

    [Fact]
    public void SceneShaderValuesComeFromTheScenesRow()
    {
        // Init reads scene 1's row and, with the preference off, enables WEATHER_ON.
        Weather.Init();
        Assert.True(Shader.IsKeywordEnabled("WEATHER_ON"));
        Assert.Equal(1.2f, Shader.GetGlobalFloat("_FirstDiffusePower"));
        Assert.Equal(0.9f, Shader.GetGlobalFloat("_SecondFinalPower"));              // its own column, not SecondShadowFactor
        Assert.Equal(new Vector4(0.3f, -1f, 0.5f, 0f), Shader.GetGlobalVector("_FakeLightDir"));
        Assert.Equal(FittingTool.ConvetIntToColor(0x303850), Shader.GetGlobalColor("_AmbientPBRNight"));
        Assert.NotEqual(Shader.GetGlobalColor("_LightColDay"), Shader.GetGlobalColor("_LightColNight"));
        // No main mission is held, so the scene is day and fog takes the noon colour, 200/255,
        // 220/255 and 240/255 per channel.
        Assert.Equal(new Color(200 / 255f, 220 / 255f, 240 / 255f, 1f), Shader.GetGlobalColor("_FogColor"));  // day: noon fog
    }

    [Fact]
    public void MainMissionGatesDayNightAndTheTimedCycle()
    {
        Weather.Init();
        // _Factor is the day/night blend: 0 for day, 1 for night.
        Assert.Equal(0f, Shader.GetGlobalFloat("_Factor"));                          // no main mission: day
        AcceptMainMission(66);                                                       // fades to night over 5 s
        Engine.RunFor(2.5f);
        // 2.5 s into the 5 s fade puts the blend near 0.5; the range leaves room for frame steps.
        Assert.InRange(Shader.GetGlobalFloat("_Factor"), 0.4f, 0.6f);
        Engine.RunFor(3f);
        Assert.True(Shader.GetGlobalFloat("_Factor") > 0.95f);
        Weather.Init();                                                              // entering the scene: night at once
        Assert.Equal(1f, Shader.GetGlobalFloat("_Factor"));
        // With mission 78 the server clock's position in the 560 s cycle picks the blend, and each
        // SetCycleSecond needs a FixedUpdate before the shader values change.
        AcceptMainMission(78);                                                       // from here the cycle runs
        SetCycleSecond(100);
        Weather.FixedUpdate();
        Assert.Equal(0f, Shader.GetGlobalFloat("_Factor"));                          // day
        SetCycleSecond(430);
        Weather.FixedUpdate();
        Assert.InRange(Shader.GetGlobalFloat("_Factor"), 0.74f, 0.76f);              // dusk ramp
        Assert.Equal(FittingTool.ConvetIntToColor(0xF0B478), Shader.GetGlobalColor("_FogColor"));   // morning to night
        Assert.Equal(FittingTool.ConvetIntToColor(0x283C64), Shader.GetGlobalColor("_FogColor2"));
        // At second 430 the fog mixes the morning and night colours about half each.
        Assert.InRange(Shader.GetGlobalFloat("_FogColorFactor"), 0.48f, 0.52f);
        SetCycleSecond(500);
        Weather.FixedUpdate();
        Assert.Equal(1f, Shader.GetGlobalFloat("_Factor"));                          // night
    }

    [Fact]
    public void WeatherOffPreferenceHoldsDayUntilTurnedBackOn()
    {
        AcceptMainMission(78);
        Weather.Init();
        PlayerPreferenceData.ShutWeatherMgr = true;
        // Firing the event switches the keywords at once, without waiting for FixedUpdate.
        CEventManager.Instance.FireEvent(EEventType.Event_SelectShutWeatherMgr);
        Assert.True(Shader.IsKeywordEnabled("WEATHER_OFF"));
        Assert.False(Shader.IsKeywordEnabled("WEATHER_ON"));
        SetCycleSecond(500);
        Weather.FixedUpdate();
        // Even at night second 500 the blend stays at day while weather is off.
        Assert.Equal(0f, Shader.GetGlobalFloat("_Factor"));
        PlayerPreferenceData.ShutWeatherMgr = false;
        CEventManager.Instance.FireEvent(EEventType.Event_SelectShutWeatherMgr);
        // Once weather is back on, one FixedUpdate restores the cycle's night.
        Weather.FixedUpdate();
        Assert.True(Shader.IsKeywordEnabled("WEATHER_ON"));
        Assert.Equal(1f, Shader.GetGlobalFloat("_Factor"));
    }

    [Fact]
    public void TheMissionSyncKeepsTheWeatherOffPreference()
    {
        PlayerPreferenceData.ShutWeatherMgr = true;
        Weather.Init();
        // The sync goes through its packet handler; though it brings main mission 66, the off
        // preference keeps day and the morning fog.
        GC_MissionSyncHandler.Execute(new GC_MissionSync { Missions = new SMDMission { Missions = { new SMDMissionUnit { MissionId = 66, State = 1 } } } });
        Assert.True(Shader.IsKeywordEnabled("WEATHER_OFF"));
        Assert.Equal(0f, Shader.GetGlobalFloat("_Factor"));                          // no night
        Assert.Equal(FittingTool.ConvetIntToColor(0xF0B478), Shader.GetGlobalColor("_FogColor"));   // morning fog
    }

    [Fact]
    public void CutsceneHoldsNightThenBlendsToDay()
    {
        AcceptMainMission(78);
        Weather.Init();
        SetCycleSecond(100);
        CEventManager.Instance.FireEvent(EEventType.Event_SpecialBeginWeatherToMOV);
        Assert.Equal(1f, Shader.GetGlobalFloat("_Factor"));
        // 270 frames make 9 s, so one frame is 1/30 s; the override starts at full night and has
        // blended about halfway to day by then.
        for (int i = 0; i < 270; i++) { Engine.RunFrame(); Weather.FixedUpdate(); }    // 9 s
        Assert.InRange(Shader.GetGlobalFloat("_Factor"), 0.45f, 0.55f);
        // 240 more frames make 17 s in all, past the 16 s override.
        for (int i = 0; i < 240; i++) { Engine.RunFrame(); Weather.FixedUpdate(); }    // past 16 s: ended
        Assert.Equal(0f, Shader.GetGlobalFloat("_Factor"));
        SetCycleSecond(500);                                                         // a cutscene at night
        Weather.FixedUpdate();
        // Begin then final at once ends the override, and the next FixedUpdate takes the cycle's
        // value again.
        CEventManager.Instance.FireEvent(EEventType.Event_SpecialBeginWeatherToMOV);
        CEventManager.Instance.FireEvent(EEventType.Event_SpecialFinalWeatherToMOV);
        Weather.FixedUpdate();
        Assert.Equal(1f, Shader.GetGlobalFloat("_Factor"));                          // the cycle's night again
    }

    [Fact]
    public void InTheGameAHeldMission66MakesTheSceneNightInTheDump()
    {
        // Copies the server's missions file with mission 66 as the only starting mission and
        // points the static MissionsFile at it; finally restores it because other tests read the
        // same static.
        JObject defs = JObject.Parse(File.ReadAllText(GameServerHost.MissionsFile));
        defs["Start"]["Missions"] = JArray.Parse("[{\"MissionId\": 66, \"State\": 1, \"Param\": [0,0,0,0,0,0]}]");
        string file = Path.Combine(PlayerProcess.NewDir(), "Missions.json");
        File.WriteAllText(file, defs.ToString());
        string old = GameServerHost.MissionsFile;
        GameServerHost.MissionsFile = file;
        try
        {
            string log;
            // The game runs as a separate player on account "weather" with role guid 1011; "wait
            // 1" then "dump" prints the lighting state, which the assertions search as text.
            string output = new ScriptedServerLog().PlayInTheGame("weather", "天气", 1011, "wait 1\ndump\n", out log);
            Assert.Contains("lighting: keywords WEATHER_ON", output);
            Assert.Contains("  _Factor = 1\n", output);
            Assert.Contains("  _SecondFinalPower = 0.9\n", output);
            // The FogColor2 colour 0x283C64 asserted above, printed per channel over 255: 40/255 =
            // 0.157, 60/255 = 0.235, 100/255 = 0.392.
            Assert.Contains("  _FogColor2 = rgba(0.157,0.235,0.392,1)\n", output);
        }
        finally { GameServerHost.MissionsFile = old; }
    }
}
