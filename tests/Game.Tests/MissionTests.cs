/*
 * Drives the client's mission code through xUnit facts in two ways. Most tests push server
 * messages into the client with TestServer.Deliver and then check MissionManager state, NPC board
 * marks, tracker labels and the recorded events. The tests that call Enter instead connect to a
 * GameServerHost, wait for its mission sync, steer it with text commands and read the effects back
 * from the server log. Each test starts from a constructor that rebuilds the engine, puts the main
 * player at (20, 0, 30) at level 120 in scene 1, and records mission events into m_Events; Dispose
 * resets the network, stops any server and removes player directories. Frames only advances the
 * engine, while Tick, Until and Served also pump the network so replies arrive. MissionPlayerTests
 * runs a whole scripted session against a fresh server and checks the dumped UI text and the
 * server's log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Games.Item;
using Games.LogicObj;
using Shark;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Missions: the server's mission list mirrored, queries, tracker text, rewards,
/// and the flows after accept and submit, against the server stand-in; text
/// rules, can-accept branches and click branches grouped.
/// </summary>
[Collection("Engine")]
public class MissionTests : IDisposable
{
    /// <summary>
    /// Set only by Enter. It stays null in tests that feed messages through Deliver, which is why
    /// Dispose checks it before stopping.
    /// </summary>
    private GameServerHost m_Server;
    /// <summary>
    /// The server host writes its send and recv lines here. Tests search it for exact message text
    /// such as "recv CG_MissionComplete ...", so the wording of those lines is part of what is
    /// checked.
    /// </summary>
    private readonly StringWriter m_ServerLog = new StringWriter();
    /// <summary>
    /// Gets one entry per raised mission event, in the order raised. J15 clears it and compares the
    /// exact sequence, so order matters.
    /// </summary>
    private readonly List<string> m_Events = new List<string>();
    /// <summary>
    /// The main player created in the constructor. Tests read its position, movement, auto combat
    /// and selected target after walking.
    /// </summary>
    private readonly Obj_MainPlayer m_Player;

    public MissionTests()
    {
        // Reset runs before Boot so each test starts from a freshly booted engine rather than
        // objects left by the previous test. The Engine collection keeps these tests from running
        // at the same time.
        Engine.Reset();
        Engine.Boot();
        new GameManager().Awake();
        Game.AutoSearch = new AutoSearch();
        GameObject go = new GameObject("MainPlayer");
        UnityEngine.Object.DontDestroyOnLoad(go);
        // The start position matters to the walking tests: J4, J6 and J9 measure where the player
        // ends up after several seconds of frames.
        go.transform.position = new Vector3(20, 0, 30);
        m_Player = ComponentFactory.Inst.CheckAndCreateComponent<Obj_MainPlayer>(go);
        // Registers the object as the main player, the one that mission path search, walking and
        // auto combat act on in the later tests.
        Singleton<ObjManager>.Instance.MainPlayer = m_Player;
        // Level 120 clears the level gates the can-accept tests rely on, for example the 10 that
        // daily 101 needs. It stays under mission 4's target of 130 in J12.
        Data.AttrData.Level = 120;
        Game.RunningScene = 1;
        // The collect tests look up scene group points by name, for example "GroupPoint_3001_1",
        // so they are prepared before any mission is synced.
        Game.GroupPointsManager.InitSceneGroupPoints();
        // In C# 5 and later the foreach variable is a fresh copy per iteration. Each lambda
        // therefore records its own event name rather than the last one.
        foreach (EEventType e in new[] { EEventType.Event_UpdateMissionShortcut, EEventType.Event_UpdateMissionList })
            CEventManager.Instance.RegisterEvent(e, () => m_Events.Add(e.ToString()));
        // Events with an int payload are recorded as "name id", for example "Event_MissionComplete
        // 2", so tests can tell which mission raised them.
        foreach (EEventType e in new[] { EEventType.Event_UpdateMissionParam, EEventType.Event_MissionComplete })
            CEventManager.Instance.RegisterEvent<int>(e, id => m_Events.Add(e + " " + id));
    }

    public void Dispose()
    {
        // The network is reset first. The server exists only when the test called Enter.
        NetworkSystem.Instance.Reset(true);
        if (m_Server != null) m_Server.Stop();
        // Deletes the directories PlayerProcess handed out, such as the one holding players.json
        // in MissionPlayerTests.
        PlayerProcess.RemoveDirs();
    }

    /// <summary>
    /// These properties read through GameManager.gameManager on every access. When J1 assigns a new
    /// MissionManager, Missions returns the new one at once.
    /// </summary>
    private static GameManager Game { get { return GameManager.gameManager; } }
    private static PlayerData Data { get { return Game.PlayerDataPool; } }
    private static MissionManager Missions { get { return Game.MissionManager; } }

    /// <summary>
    /// Builds a server mission unit whose Param list is filled from index 0. In these tests index 3
    /// holds progress and index 5 the target, so Unit(101, ACCEPTED, 0, 0, 0, 2, 0, 5) shows as 2/5
    /// on the tracker.
    /// </summary>
    private static SMDMissionUnit Unit(int id, EMission_State state, params int[] param)
    {
        SMDMissionUnit u = new SMDMissionUnit { MissionId = id, State = (int)state };
        u.Param.AddRange(param);
        return u;
    }

    /// <summary>The server's missions at enter game: daily 101 under way (0 of 5 wolves), main 1 done.</summary>
    private static void Sync(params SMDMissionUnit[] units)
    {
        SMDMission m = new SMDMission();
        m.Missions.AddRange(units);
        // Every sync lists mission 1 as committed. That is why IsMissionHaveDone(1) holds in each
        // test that calls Sync, even with no units passed.
        m.Committed.Add(1);
        // A single round record for sub id 1, at round 1 of its section, which
        // GetRoundInSection(1) reads back in J1.
        m.Rounds.Add(new SMDMissionRound { SubId = 1, RoundInSection = 1 });
        // The asserts right after each Deliver read the result without running frames, so delivery
        // takes effect within the call.
        TestServer.Deliver(new GC_MissionSync { Missions = m });
    }

    /// <summary>
    /// Steps the engine in 1/30-second frames without touching the network. Frames(0.1f) runs about
    /// three frames, and Walk's default of 4 seconds runs about 120.
    /// </summary>
    private static void Frames(float seconds) { for (float t = 0; t < seconds; t += 1f / 30) Engine.RunFrame(1f / 30); }

    /// <summary>
    /// Runs frames until the condition holds, sleeping 2 ms between frames. Once 8000 ms have
    /// passed it fails with "timed out", so a condition that never comes true costs eight seconds
    /// instead of hanging the run.
    /// </summary>
    private static void Until(Func<bool> done)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done()) { Assert.True(watch.ElapsedMilliseconds < 8000, "timed out"); Engine.RunFrame(1f / 30); Thread.Sleep(2); }
    }

    private static MissionCSStage Tracker()
    {
        // The tracker is built on a fresh GameObject. The short run of frames lets it lay out its
        // Grid rows before any label is read.
        GameObject go = new GameObject("MissionShortCut");
        MissionCSStage stage = ComponentFactory.Inst.CheckAndCreateComponent<MissionCSStage>(go);
        Frames(0.1f);
        return stage;
    }

    private static string Label(MissionCSStage stage, int id, string name)
    {
        // Rows are named "Mission_<id>" under Grid, with child labels such as Title, Text and
        // Hint. Null comes back when the row or child is absent, which the server test uses to
        // show that mission 101 left the tracker.
        Transform t = stage.gameObject.transform.Find("Grid/Mission_" + id + "/" + name);
        return t != null ? t.GetComponent<UILabel>().text : null;
    }

    /// <summary>
    /// Looks up the scene NPC by its role base id, for example 1001 and 1002 as the test comments
    /// use them. The cast expects an Obj_NPC.
    /// </summary>
    private static Obj_NPC Npc(int roleId) { return (Obj_NPC)Singleton<ObjManager>.Instance.FindObjCharacterInSceneByRoleBaseId(roleId); }

    /// <summary>Connected to the server stand-in, logged in and entered: the server's missions have come.</summary>
    private void Enter()
    {
        // The server writes to m_ServerLog. The wait below pumps the network until the sync the
        // server sends on entering has filled the client's MissionCache.
        m_Server = TestServer.Enter(m_ServerLog);
        Until(() => { NetworkSystem.Instance.Tick(); return Missions.MissionCache != null; });
        // Set again after the wait so the later checks run at level 120, whatever entering
        // assigned.
        Data.AttrData.Level = 120;
    }

    /// <summary>
    /// Works like Frames but also ticks the network and sleeps 10 ms per frame, giving the server
    /// time to answer. Tick(0.3f) is about nine frames.
    /// </summary>
    private void Tick(float seconds) { for (float t = 0; t < seconds; t += 1f / 30) { NetworkSystem.Instance.Tick(); Engine.RunFrame(1f / 30); Thread.Sleep(10); } }

    /// <summary>
    /// Reads the writer under a lock on itself, because the server host holding the same writer may
    /// be writing while a test reads.
    /// </summary>
    private string ServerLog() { lock (m_ServerLog) return m_ServerLog.ToString(); }

    [Fact]
    public void J1_SyncMirrorsTheServersMissionsAndSeedsTheMainMission()
    {
        Sync(Unit(101, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 0, 0, 5), Unit(2, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 1, 0, 3));
        // Ordering the keys makes the check independent of dictionary order.
        Assert.Equal(new[] { 2, 101 }, Missions.Missions.MissionDict.Keys.OrderBy(k => k));
        // Param[5] keeps the target 3 passed in the unit; the sync does not change it.
        Assert.Equal(3, Missions.GetMissionUnit(2).Param[5]);
        Assert.True(Missions.IsMissionHaveDone(1));
        // With main mission 2 held, the manager and GfxLogicBrige both report 2 as the current
        // main mission.
        Assert.Equal(2, Missions.CurMainMissionId);
        Assert.Equal(2, GfxLogicBrige.Instance.CurMainMissionId);
        Assert.Equal(1, MissionRoundManager.Instance.GetRoundInSection(1));
        Assert.Equal("...", Npc(1002).MissionBoard);                  // the smith waits for the wolves
        Assert.Contains("Event_UpdateMissionShortcut", m_Events);

        Game.MissionManager = new MissionManager();                   // nothing held: the main mission before the next acceptable one
        Sync();
        Assert.Equal(1, Missions.CurMainMissionId);
    }

    [Fact]
    public void J1_AddParamStateCommitAndDelFollowTheServer()
    {
        // An empty sync still commits mission 1, so mission 2 is next on the main line when it is
        // added.
        Sync();
        TestServer.Deliver(new GC_MissionAdd { Mission = Unit(2, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 0, 0, 3) });
        Assert.Equal(2, Missions.CurMainMissionId);
        // EMPI_CurProcess lands at param index 3, which GetMissionParam(2, 3) reads back as 2. The
        // change raises the param event carrying the mission id.
        TestServer.Deliver(new GC_MissionParam { MissionId = 2, Index = (int)EMission_Param_Index.EMPI_CurProcess, Value = 2 });
        Assert.Equal(2, Missions.Missions.GetMissionParam(2, 3));
        Assert.Contains("Event_UpdateMissionParam 2", m_Events);
        // Finishing the mission moves the smith's board from "..." to "?" and raises the complete
        // event for mission 2.
        TestServer.Deliver(new GC_MissionState { MissionId = 2, State = (int)EMission_State.E_STATE_FINISH });
        Assert.Equal(EMission_State.E_STATE_FINISH, Missions.GetMissionState(2));
        Assert.Contains("Event_MissionComplete 2", m_Events);
        Assert.Equal("?", Npc(1002).MissionBoard);
        // Del is followed by Commit, as in the other submit flows here. Only after the commit is 2
        // counted as done and mission 3 offered.
        TestServer.Deliver(new GC_MissionDel { MissionId = 2 });
        TestServer.Deliver(new GC_MissionCommit { MissionId = 2, Committed = true });
        Assert.False(Missions.IsHaveMission(2));
        Assert.True(Missions.IsMissionHaveDone(2));
        Assert.Equal("!", Npc(1002).MissionBoard);                    // the smith now offers mission 3
        TestServer.Deliver(new GC_MissionAdd { Mission = Unit(3, EMission_State.E_STATE_ACCEPTED) });
        Assert.NotNull(GameObject.Find("GroupPoint_3001_1"));         // the herbs show while collecting
        // Del followed by Abandon removes the collect mission's group point again.
        TestServer.Deliver(new GC_MissionDel { MissionId = 3 });
        TestServer.Deliver(new GC_MissionAbandon { MissionId = 3 });
        Assert.Null(GameObject.Find("GroupPoint_3001_1"));
    }

    [Fact]
    public void J10_NpcMissionListsMarksAndTheCanAcceptBranches()
    {
        // Daily 101 is finished at 5 of 5, so it stays held and out of the chief's list.
        Sync(Unit(101, EMission_State.E_STATE_FINISH, 0, 0, 0, 5, 0, 5));
        List<MissionUnit> chief = Missions.GetNpcMissionList(Npc(1001));
        Assert.Empty(chief);                                          // 1 done, 4 waits on 3, 101 held, 102-104 unmet
        // The list comes from a pool and goes back with Recycle, so it must not be read after this
        // line.
        MyListPool<MissionUnit>.Recycle(chief);
        List<MissionUnit> smith = Missions.GetNpcMissionList(Npc(1002));
        Assert.Equal(new[] { 2 }, smith.Select(u => u.MissionId));
        Assert.Equal(EMission_State.E_STATE_CAN_ACCEPT, smith[0].State);
        Assert.True(Missions.IsHaveMissionAccepted(Npc(1002)));
        // Only the smith offers mission 2; asking the chief for it fails.
        Assert.True(Missions.IsNpcMissionCanAccepted(Npc(1002), 2));
        Assert.False(Missions.IsNpcMissionCanAccepted(Npc(1001), 2));
        // For mission 2 the submit NPC is 1002 and the target is 2001, the same id J8 later finds
        // among the monster ids of the search.
        Assert.Equal(1002, Missions.GetMissionCompletedNpcId(new MissionUnit(2), FB_MissionBaseProvider.Instance.GetDataById(2)));
        Assert.Equal(2001, Missions.GetMissionTargetNpcId(new MissionUnit(2), FB_MissionBaseProvider.Instance.GetDataById(2)));

        Assert.False(Missions.CanAcceptMission(1));                   // done, not repeatable
        Assert.False(Missions.CanAcceptMission(3));                   // pre-mission 2 not done
        Assert.False(Missions.CanAcceptMission(101));                 // held
        Assert.False(Missions.CanAcceptMission(999));                 // no such mission
        Data.AttrData.Level = 5;
        // Level 5 is far below 120, yet main mission 2 still passes.
        Assert.True(Missions.CanAcceptMission(2));                    // main missions ignore the level
        // A held mission never passes, so daily 101 is dropped first; at level 5 it then fails on
        // the level alone.
        TestServer.Deliver(new GC_MissionDel { MissionId = 101 });
        Assert.False(Missions.CanAcceptMission(101));                 // level 10 needed
        Data.AttrData.Level = 120;
        Assert.True(Missions.CanAcceptMission(101));
        Assert.False(Missions.CanAcceptMission(103));                 // 5 of item 109100001 needed
        // SetItems replaces the backpack contents, giving exactly the five items 103 asks for.
        Data.BackPack.SetItems(new List<SMDItem> { new SMDItem { ItemId = 109100001, Count = 5 } });
        Assert.True(Missions.CanAcceptMission(103));
        Assert.False(Missions.CanAcceptMission(102));                 // limit 3058: job level 6
        Assert.False(Missions.CanAcceptMission(104));                 // limit 3062: job level 7
        // Job level 6 opens 102 but not 104; raising it to 7 opens 104 as well.
        Data.ChangeJobLevel = 6;
        Assert.True(Missions.CanAcceptMission(102));
        Assert.False(Missions.CanAcceptMission(104));
        Data.ChangeJobLevel = 7;
        Assert.True(Missions.CanAcceptMission(104));
    }

    [Fact]
    public void J11_GeneralQueries()
    {
        // Daily 101 carries EMRT_RoundEnd at param index 1. That makes it the last round of
        // section 1 and a mission that completes by itself.
        Sync(Unit(101, EMission_State.E_STATE_ACCEPTED, 0, (int)EMission_Round_Type.EMRT_RoundEnd), Unit(2, EMission_State.E_STATE_ACCEPTED));
        Assert.True(Missions.IsHaveMission(2));
        Assert.False(Missions.IsHaveMission(-1));
        // The count is 2, one for each synced unit.
        Assert.Equal(2, Missions.GetCurrentMissionCount());
        Assert.Equal(0, Missions.GetMissionType(2));
        // An unknown id yields -1 for its type rather than failing.
        Assert.Equal(-1, Missions.GetMissionType(999));
        Assert.Equal(new[] { 2 }, Missions.GetMissionsByType(EMission_Type.EMT_Mission).Select(u => u.MissionId));
        // Assert.Same checks that the round lookup returns the very unit object held for 101.
        Assert.Same(Missions.GetMissionUnit(101), Missions.GetRoundMission(1));
        Assert.True(Missions.IsLastRoundMission(101));
        Assert.False(Missions.IsMainMissionLimitAutoSearch());         // level 120 is past the limit
        Assert.True(Missions.IsMissionCanClick(2, true));
        Assert.False(Missions.IsInDimesionMission());
        Assert.False(MissionManager.IsMissionNeedFilter(2));
        // Mission 2 is not filtered by default but is filtered in a copy scene.
        Assert.True(MissionManager.IsMissionNeedFilter(2, Games.GlobeDefine.GameDefine_Globe.SCENE_TYPE.SCENETYPE_COPYSCENE));
        Assert.True(Missions.IsMissionAutoComplete(Missions.GetMissionUnit(101)));
        Assert.False(Missions.IsMissionAutoComplete(Missions.GetMissionUnit(2)));
        Assert.True(Missions.IsCanAutoMissionGJ());
        Assert.True(MissionManager.GetMissionBranchSort(102, 101) > 0); // the higher minimum level first
        // Type 0, the type mission 2 reports, sorts with weight 3.
        Assert.Equal(3, MissionManager.GetMissionTypeSort(0));
        // No mission is tied to area 1 in scene 1, so -1 comes back, and no mission waits on
        // entering an area.
        Assert.Equal(-1, Missions.GetMissionByArea(1, 1));
        Assert.Empty(Missions.GetMissionsEnterArea());
    }

    [Fact]
    public void J12_TrackerTextRules()
    {
        // Mission 1 carries 2 at param index 7, which the P07 suffix in its follow text reads.
        Sync(Unit(101, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 2, 0, 5), Unit(1, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 0, 0, 0, 0, 2));
        Assert.Equal("找铁匠谈谈", MissionManager.RegexMissionString(1));                       // #FROLEP07: scene NPC 2's name
        // The progress part "2/5" is built from params 3 and 5 and colored [53c7ff].
        Assert.Equal("击杀野狼([53c7ff]2/5[-])", Missions.GetMissionFollowFormatTxt(Missions.GetMissionUnit(101)));
        TestServer.Deliver(new GC_MissionAdd { Mission = Unit(3, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 0, 0, 2) });
        // A combat value of 999999 is one short of 1000000, so the condition shows red. At exactly
        // 1000000 it turns green.
        Data.AttrData.CombatValue = 999999;
        Assert.Equal("采集草药(0/2)[FF5D6B]战力达到100万[-]", MissionManager.RegexMissionString(3));   // #C100#CEND: red below 1000000
        Data.AttrData.CombatValue = 1000000;
        Assert.Equal("采集草药(0/2)[5FFFB9]战力达到100万[-]", MissionManager.RegexMissionString(3));
        TestServer.Deliver(new GC_MissionState { MissionId = 3, State = (int)EMission_State.E_STATE_FINISH });
        Assert.StartsWith("[5FFFB9]采集草药([53c7ff]1/2[-])", Missions.GetMissionFollowFormatTxt(Missions.GetMissionUnit(3)));  // finished: param 0 reads 1
        Assert.Equal("采集草药([-])", MissionManager.RegexStringWithoutColor(MissionManager.RegexStringClearParam("采集草药([53c7ff]1/2[-])")));
        Assert.Equal("击杀野狼(2/5)", Missions.GetChatMissionFollowFormatTxt(101).Replace("[53c7ff]", "").Replace("[-]", ""));
        FB_MissionDictionary dict = FB_MissionDictionaryProvider.Instance.GetDataById(1);
        string follow = dict.FollowText;
        // The dictionary row is shared by every test through its provider, so the finally restores
        // FollowText for the tests that follow.
        try
        {
            // Param 8 holds an item id, so #FITEMP08 resolves to that item's name.
            Missions.Missions.SetMissionParam(1, 8, 109100001);
            dict.FollowText = "交给#FROLEP07#FITEMP08";                                       // #FITEM: an item's name
            Assert.Equal("交给铁匠烈焰之魂", MissionManager.RegexMissionString(1));
            Missions.Missions.SetMissionParam(1, 8, 5002);
            dict.FollowText = "#FDICTP08";                                                      // #FDICT: a client string
            Assert.Equal("战力达到{0}万", MissionManager.RegexMissionString(1));
            // 1234567 splits into base-1000 groups 567 (index 00), 234 (01) and 1 (02), so
            // "#FKM01P08/#FKM00P08" gives "234/567".
            Missions.Missions.SetMissionParam(1, 8, 1234567);
            dict.FollowText = "#FKM01P08/#FKM00P08";                                            // #FKMnn: a base-1000 group
            Assert.Equal("234/567", MissionManager.RegexMissionString(1));
        }
        finally { dict.FollowText = follow; }

        MissionCSStage stage = Tracker();
        // Main titles use [f5de98] and daily titles [ffffff] around the type tag and the mission
        // name.
        Assert.Equal("[f5de98][主线]初入村庄[-]", Label(stage, 1, "Title"));
        Assert.Equal("[ffffff][日常]日常任务[-]", Label(stage, 101, "Title"));
        Assert.Equal("击杀野狼([53c7ff]2/5[-])", Label(stage, 101, "Text"));
        // The tracker needs frames to rewrite its labels after the param change, so Frames runs
        // before the label is read again.
        TestServer.Deliver(new GC_MissionParam { MissionId = 101, Index = 3, Value = 4 });
        Frames(0.1f);
        Assert.Equal("击杀野狼([53c7ff]4/5[-])", Label(stage, 101, "Text"));

        // The state goes back to accepted first; then the round type and finish are set directly
        // on the mission list. Finishing the last round swaps the progress text for the round
        // reward line.
        TestServer.Deliver(new GC_MissionState { MissionId = 101, State = (int)EMission_State.E_STATE_ACCEPTED });
        Missions.Missions.SetMissionParam(101, (int)EMission_Param_Index.EMPI_MissionType, (int)EMission_Round_Type.EMRT_RoundEnd);
        Missions.Missions.SetMissionState(101, (int)EMission_State.E_STATE_FINISH);
        Assert.Equal("[5FFFB9]探索完成，领取本轮奖励", Missions.GetMissionFollowFormatTxt(Missions.GetMissionUnit(101)));

        // Mission 4's target of 130 is above level 120, so the main line stalls and daily 101
        // carries the daily hint string id.
        TestServer.Deliver(new GC_MissionAdd { Mission = Unit(4, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 0, 0, 130) });
        Missions.SetRichangDirty();                                   // the main line waits on a level: the daily hint
        Assert.Equal((int)EStringTable.EST_RICHANG_MISSSION_HINT, Missions.GetMissionUnit(101).CommonTipStrId);
        // Once 4 is removed the main line is free again. Mission 1 then carries the unlocked hint,
        // which the tracker shows after a few frames.
        TestServer.Deliver(new GC_MissionDel { MissionId = 4 });
        Missions.SetMainMissionDirty();                               // a main mission not waiting: the unlocked hint
        Assert.Equal((int)EStringTable.EST_UNLOCK_MAIN_MISSION_HINT, Missions.GetMissionUnit(1).CommonTipStrId);
        Frames(0.1f);
        Assert.Equal("主线任务已解锁，快去继续主线吧", Label(stage, 1, "Hint"));
    }

    [Fact]
    public void J13_RewardsAndDailyFormulas()
    {
        Sync();
        // Sect 10 picks the first of the sect-dependent items in mission 1's reward.
        Data.AttrData.MenPai = 10;
        List<IdAndCount> plain = Missions.GetMissionBonus(FB_MissionBaseProvider.Instance.GetDataById(1));
        Assert.Equal(new[] { "1:1000", "2:500", "109100001:1", "109100002:2" }, plain.Select(i => i.Id + ":" + i.Count));   // sect 10: the first sect item
        List<IdAndCount> daily = Missions.GetMissionBonus(FB_MissionBaseProvider.Instance.GetDataById(101));   // round 3 of the section, level 120
        // The comparison also checks order: ids 1, 2 and 3 come before the item.
        Assert.Equal(new[] { "1:22000", "2:6500", "3:1", "109100002:1" }, daily.Select(i => i.Id + ":" + i.Count));
        Data.ArtifactData.ArtifactList.Add(new SMDArtifactUnit { Id = (int)EArtifactId.BTZJ_212 });
        // Owning artifact BTZJ_212 raises entry 2 by 30%: 6500 × 1.3 = 8450.
        Assert.Equal(8450, Missions.GetMissionBonus(FB_MissionBaseProvider.Instance.GetDataById(101)).First(i => i.Id == 2).Count);   // +30%
        FB_MissionBase row = FB_MissionBaseProvider.Instance.GetDataById(101);
        // The row is shared, so its SubId is switched to Passion only inside the try and put back
        // to Daily in the finally.
        row.SubId = (int)EMission_Round_Id.EMRI_Passion;
        try { Assert.Equal(new[] { "2:1000000", "102111001:2" }, Missions.GetMissionBonus(row).Select(i => i.Id + ":" + i.Count)); }   // passion: fixed
        finally { row.SubId = (int)EMission_Round_Id.EMRI_Daily; }
        Assert.Equal(193, Missions.GetRiChangMoney(10, 1));     // float sums: 192.00001 rounds up
        Assert.Equal(2304, Missions.GetRiChangExp(10, 1));
    }

    [Fact]
    public void J14_MissionSceneEffects()
    {
        // Option 1 creates effect 7 as "MissionSceneEffect_7" under the scene's MissionSceneEffect
        // node.
        Missions.MissionSceneEffectOpt(7, 1);
        GameObject effect = GameObject.Find("MissionSceneEffect/MissionSceneEffect_7");
        Assert.NotNull(effect);
        Missions.AddEffect(7);                                        // replayed, not created twice
        Assert.Equal(1, Game.ActiveScene.MissionSceneEffect.transform.childCount);
        // Removal is checked only after a few frames have run.
        Missions.MissionSceneEffectOpt(7, (int)EMission_Main_102_Cpt.M102_Cpt_Close);
        Frames(0.1f);
        Assert.Null(GameObject.Find("MissionSceneEffect/MissionSceneEffect_7"));
    }

    [Fact]
    public void J15_LevelItemAndSceneHooks()
    {
        Sync();
        // Each hook is tested by clearing the smith's board first, so only a fresh recomputation
        // can write "!" back.
        Npc(1002).MissionBoard = "";
        Missions.OnLevelUp();
        Assert.Equal("!", Npc(1002).MissionBoard);
        m_Events.Clear();
        // Changing scene raises the shortcut update and then the list update, in that order.
        Missions.OnChangeScene();
        Assert.Equal(new[] { "Event_UpdateMissionShortcut", "Event_UpdateMissionList" }, m_Events);
        Npc(1002).MissionBoard = "";
        Missions.OnItemChange();
        Assert.Equal("!", Npc(1002).MissionBoard);
    }

    [Fact]
    public void Server_SendsTheMissionsAtEnterGameAndItsCommandsMoveTheTracker()
    {
        Enter();
        // The server logs "send GC_MissionSync" when it pushes the missions on entering.
        Assert.Contains("send GC_MissionSync", ServerLog());
        MissionCSStage stage = Tracker();
        Assert.Equal("击杀野狼([53c7ff]0/5[-])", Label(stage, 101, "Text"));
        // Mission 1, not yet accepted, shows its accept line in white.
        Assert.Equal("[ffffff]找村长接取[-]", Label(stage, 1, "Text"));
        // "mission param 101 3 3" sets param index 3 of 101 to 3, which the tracker shows as 3/5
        // once the network delivers it.
        Assert.True(m_Server.CommandMission("mission param 101 3 3"));
        Until(() => { NetworkSystem.Instance.Tick(); return Missions.Missions.GetMissionParam(101, 3) == 3; });
        Assert.Equal("击杀野狼([53c7ff]3/5[-])", Label(stage, 101, "Text"));
        Assert.True(m_Server.CommandMission("mission state 101 2"));   // finished: the daily mission submits itself
        Until(() => { NetworkSystem.Instance.Tick(); return Missions.IsMissionHaveDone(101); });
        Frames(0.1f);
        // The client answers the finish by sending CG_MissionComplete for 101, which the server
        // logs as received.
        Assert.Contains("recv CG_MissionComplete {\"missionId\":101", ServerLog());
        Assert.Null(Label(stage, 101, "Text"));
    }

    [Fact]
    public void Server_ItemCommandTakingTheItemsAMissionNeedsMovesTheNpcMark()
    {
        Enter();
        // Job level 5 is one under the 6 that J10 shows 102 needs.
        Data.ChangeJobLevel = 5;                                      // below 102's job level: of the chief's missions only 103 is offered
        Assert.True(m_Server.CommandMission("mission add 1 1"));      // the chief's own mission held: he offers 103 (5 of item 109100001)
        Until(() => { NetworkSystem.Instance.Tick(); return Missions.IsHaveMission(1); });
        Assert.Equal("!", Npc(1001).MissionBoard);
        // The command leaves 3 of item 109100001 in the bag, two short of the 5 that mission 103
        // needs. The chief then has nothing to offer, and his board clears.
        Assert.True(m_Server.CommandRedPay("item 109100001 3"));
        Until(() => { NetworkSystem.Instance.Tick(); return Data.BackPack.GetItemCountByDataId(109100001) == 3; });
        Assert.Equal("", Npc(1001).MissionBoard);
    }

    /// <summary>
    /// Searches every engine log line for a substring. Tips and missing-UI notices are checked this
    /// way.
    /// </summary>
    private static bool Logged(string text) { return Engine.LogLines.Any(l => l.Contains(text)); }

    private static void Walk(float seconds = 4f) { Frames(seconds); }

    /// <summary>
    /// Reads up to four option slots of the NPC dialog, in slot order, keeping only active ones. It
    /// returns an empty list when the dialog is not open.
    /// </summary>
    private static List<string> DialogOptions()
    {
        GameObject ui = UIManager.GetUIByUIInfo(UIInfo.NpcDialogUI);
        if (ui == null) return new List<string>();
        return Enumerable.Range(0, 4).Select(i => ui.transform.Find("Options/Option" + i)).Where(t => t.gameObject.activeSelf)
            .Select(t => t.Find("Label").GetComponent<UILabel>().text).ToList();
    }

    /// <summary>
    /// Pumps the network until the server log holds the text, then ticks 0.3 seconds more so the
    /// client can handle the reply that the log line announces.
    /// </summary>
    private void Served(string text) { Until(() => { NetworkSystem.Instance.Tick(); return ServerLog().Contains(text); }); Tick(0.3f); }

    [Fact]
    public void J2_RequestsGoOutAndTheirCallbacksFireOnceOnTheAnswer()
    {
        Enter();
        List<string> fired = new List<string>();
        // Each request takes a callback. The lists checked below show each callback fires once, in
        // the order the answers come.
        Missions.Mission_Accept(1, id => fired.Add("accept " + id));
        Served("send GC_MissionState {\"MissionId\":1,\"State\":2");
        // This round accept goes out with the invalid mission value. Its callback is missing from
        // the list checked two lines below.
        Missions.Mission_Accept((int)ConstantConfig.EMission_Round.EN_Invalid_Mission_Value, id => fired.Add("round " + id), (int)EMission_Round_Id.EMRI_Daily);
        Missions.Mission_Submit(1, id => fired.Add("submit " + id));
        Served("send GC_MissionCommit {\"MissionId\":1");
        Assert.Equal(new[] { "accept 1", "submit 1" }, fired);
        Missions.Mission_Abandon(101, id => fired.Add("abandon " + id));
        Served("send GC_MissionAbandon {\"MissionId\":101");
        // A second round accept, with -1, gets mission 101 added, and only then does a "round"
        // callback fire.
        Missions.Mission_Accept(-1, id => fired.Add("round " + id), (int)EMission_Round_Id.EMRI_Daily);
        Served("send GC_MissionAdd {\"Mission\":{\"MissionId\":101");
        Assert.Equal(new[] { "accept 1", "submit 1", "abandon 101", "round 101" }, fired);   // the round's first ask is answered as held, then the key fires once
        // Submitting mission 82 makes the client send CG_PlayJump_Ask, which the wait below looks
        // for.
        Missions.Mission_Submit(82);
        Served("recv CG_PlayJump_Ask");
        // The first round request went out with mission -1, round 1 and selectNum 1.
        Assert.Contains("recv CG_MissionAccept {\"missionId\":-1,\"roundId\":1,\"selectNum\":1}", ServerLog());
    }

    [Fact]
    public void J3_PaidSkipOfTheDailyRound()
    {
        Enter();
        // Mission 2 has no skip cost.
        Missions.MissionSkip(2);                                      // no cost: nothing
        Missions.MissionSkip(101);                                    // too little yuanbao: the tip
        Assert.True(Logged("tip: 元宝不足，无法快速完成"));
        // 30 yuanbao covers the 10 that the box then asks for.
        Assert.True(m_Server.CommandMission("money yb 30"));
        Until(() => { NetworkSystem.Instance.Tick(); return Data.Money.GetMoney_YuanBao() == 30; });
        Missions.MissionSkip(101);
        GameObject box = UIManager.GetUIByUIInfo(UIInfo.MissionOptionBox);
        Assert.Equal("是否花费10元宝快速完成本环任务？", box.transform.Find("Content").GetComponent<UILabel>().text);
        // Ticking the check box before OK sets DailyMissionSkipOption, so the next skip sends at
        // once without the box.
        box.transform.Find("Check").GetComponent<UIToggle>().value = true;
        NGUIStandIn.Click(box.transform.Find("OKButton").gameObject);
        Served("send GC_MissionCommit {\"MissionId\":101");
        Assert.True(Missions.DailyMissionSkipOption);                 // "don't ask again"
        Assert.True(Missions.IsMissionHaveDone(101));
        // With a null callback only the server log confirms the add.
        Missions.Mission_Accept(101, null, (int)EMission_Round_Id.EMRI_Daily);
        Served("send GC_MissionAdd {\"Mission\":{\"MissionId\":101");
        Missions.MissionSkip(101);                                    // no box this time
        Assert.Null(UIManager.GetUIByUIInfo(UIInfo.MissionOptionBox));
        Served("recv CG_MissionSkip");
        Assert.Contains("send GC_SyncPlayerState {\"Attr\"", ServerLog());
        // 30 less two skips of 10 leaves 10.
        Until(() => { NetworkSystem.Instance.Tick(); return Data.Money.GetMoney_YuanBao() == 10; });
    }

    [Fact]
    public void J4_AfterAcceptTheTrackerRefreshesGroupPointsShowAndThePlayerWalksOn()
    {
        // Mission 2 finished and committed opens the way for mission 3.
        Sync(Unit(2, EMission_State.E_STATE_FINISH));
        TestServer.Deliver(new GC_MissionDel { MissionId = 2 });
        TestServer.Deliver(new GC_MissionCommit { MissionId = 2, Committed = true });
        m_Events.Clear();
        TestServer.Deliver(new GC_MissionAdd { Mission = Unit(3, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 0, 0, 2) });
        Assert.Contains("Event_UpdateMissionShortcut", m_Events);
        Assert.NotNull(GameObject.Find("GroupPoint_3001_1"));
        // Accepting 3 records a guide change of the accept-mission type with value 3.
        Assert.Contains(new KeyValuePair<Games.GlobeDefine.GameDefine_Globe.EGuideActiveType, int>(Games.GlobeDefine.GameDefine_Globe.EGuideActiveType.GuideActive_AcceptMission, 3), Game.GuideManager.LimitChanges);
        Assert.True(m_Player.IsMoving);                               // on to the herbs
        Walk();
        Assert.True(Vector3.Distance(m_Player.transform.position, new Vector3(30, 0, 45)) < 1f);   // the collect arrival walked on to a herb
        TestServer.Deliver(new GC_MissionAdd { Mission = Unit(77, EMission_State.E_STATE_ACCEPTED) });
        // Accepting 77 sets the camera distance to 14; accepting 78 puts back the marked distance.
        Assert.Equal(14f, CameraLogic.Instance.Distance);
        TestServer.Deliver(new GC_MissionAdd { Mission = Unit(78, EMission_State.E_STATE_ACCEPTED) });
        Assert.Equal(CameraLogic.Instance.MarkedDistance, CameraLogic.Instance.Distance);
    }

    [Fact]
    public void J5_AfterSubmitTheNextMissionsDialogOpensAndFunctionTipsForMissions74And104()
    {
        Sync(Unit(2, EMission_State.E_STATE_FINISH));
        TestServer.Deliver(new GC_MissionDel { MissionId = 2 });
        // ShowDialogue makes the client open the next NPC's dialog after the commit.
        TestServer.Deliver(new GC_MissionCommit { MissionId = 2, Committed = true, ShowDialogue = true });
        Assert.Equal(new[] { "[接受] 采集草药" }, DialogOptions());  // the smith hands out mission 3
        // Exactly one complete-mission guide change is recorded, for mission 2.
        Assert.Equal(new[] { 2 }, Game.GuideManager.LimitChanges.Where(l => l.Key == Games.GlobeDefine.GameDefine_Globe.EGuideActiveType.GuideActive_CompleteMission).Select(l => l.Value));
        TestServer.Deliver(new GC_MissionAdd { Mission = Unit(3, EMission_State.E_STATE_FINISH) });
        TestServer.Deliver(new GC_MissionDel { MissionId = 3 });
        TestServer.Deliver(new GC_MissionCommit { MissionId = 3, Committed = true, ShowDialogue = true });
        GameObject done = UIManager.GetUIByUIInfo(UIInfo.MissionComplete);              // mission 3 has the complete screen
        Assert.Equal("采集草药", done.transform.Find("Name").GetComponent<UILabel>().text);
        // The complete screen lists each reward as name x count, separated by spaces.
        Assert.Equal("经验x3000 绑定银两x1000 烈焰之魂x1", done.transform.Find("Reward").GetComponent<UILabel>().text);
        Assert.Equal(new[] { "[接受] 勤加修炼", "[接受] 日常任务" }, DialogOptions());   // and the chief hands out mission 4 (and the daily round)
        List<int> funcs = new List<int>();
        // The listener is registered just before FunctionOpen, so only these two calls are
        // recorded.
        CEventManager.Instance.RegisterEvent<FB_FunctionBase>(EEventType.Event_OpenFuncInit, f => funcs.Add(f.ID));
        Missions.FunctionOpen(74);
        Missions.FunctionOpen(104);
        // Mission 74 opens function 10 and mission 104 opens function 17, both by FB_FunctionBase
        // ID.
        Assert.Equal(new[] { 10, 17 }, funcs);
    }

    [Fact]
    public void J6_CanCompleteWalksToTheSubmitNpcOrSubmitsByItself()
    {
        Enter();
        // No callback is passed; the wait on the server log confirms the add.
        Missions.Mission_Accept(2);
        Served("send GC_MissionAdd {\"Mission\":{\"MissionId\":2");
        Assert.True(m_Server.CommandMission("mission state 2 2"));
        Served("send GC_MissionState {\"MissionId\":2,\"State\":2");
        // Five seconds of frames bring the player within 2.01 of (36, 0, 30), where the dialog
        // opens with the single complete option.
        Walk(5f);
        Assert.True(Vector3.Distance(m_Player.transform.position, new Vector3(36, 0, 30)) <= 2.01f);
        Assert.Equal(new[] { "[完成] 清剿野狼" }, DialogOptions());
        // Clicking that option submits mission 2.
        NGUIStandIn.Click(UIManager.GetUIByUIInfo(UIInfo.NpcDialogUI).transform.Find("Options/Option0").gameObject);
        Served("send GC_MissionCommit {\"MissionId\":2");
        Assert.True(m_Server.CommandMission("mission state 101 2"));     // the daily round completes by itself
        Served("recv CG_MissionComplete {\"missionId\":101");
    }

    [Fact]
    public void J7_ProgressFloatsATipAndAFinishedCollectFights()
    {
        Sync(Unit(2, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 0, 0, 3), Unit(3, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 0, 0, 2));
        List<string> tips = new List<string>();
        // Collects the text of special tips, which progress updates raise.
        CEventManager.Instance.RegisterEvent<ESpecialMessageTipType, string>(EEventType.Event_ShowSpecialTipItem, (t, text) => tips.Add(text));
        // Progress 1 of target 3 floats as "(1/3)" without color tags.
        TestServer.Deliver(new GC_MissionParam { MissionId = 2, Index = (int)EMission_Param_Index.EMPI_CurProcess, Value = 1 });
        Assert.Equal(new[] { "击杀野狼(1/3)" }, tips);
        // The group point for collect 3 is made active first, so the complete flag has a point to
        // remove.
        Game.GroupPointsManager.ActiveMissionGroupPoint(3);
        TestServer.Deliver(new GC_MissionParam { MissionId = 3, Index = (int)EMission_Param_Index.EMPI_CompleteFlag, Value = (int)EMission_Complete_State.EMCS_COMPLETE });
        // The complete flag sets the player fighting and takes the herb point away.
        Assert.True(m_Player.IsAutoCombat);
        Assert.Null(GameObject.Find("GroupPoint_3001_1"));
    }

    [Fact]
    public void J8_TrackerClickBranchesByMissionKind()
    {
        Sync(Unit(101, EMission_State.E_STATE_ACCEPTED));
        MissionCSStage stage = Tracker();
        // The row of mission 2, still to be accepted, sends the search to the smith at x 36.
        NGUIStandIn.Click(stage.gameObject.transform.Find("Grid/Mission_2").gameObject);   // to accept: the smith
        Assert.Equal(36f, Game.AutoSearch.CurPoint.PosX);
        // For kill mission 101 the search returns -1 and targets monster 2001.
        Assert.Equal(-1, Missions.OnMissionPathSearch(Missions.GetMissionUnit(101)));      // a kill: the wolves, to fight
        Assert.Equal(new[] { 2001 }, Game.AutoSearch.CurPoint.MonsterIds);
        TestServer.Deliver(new GC_MissionAdd { Mission = Unit(3, EMission_State.E_STATE_ACCEPTED) });
        Missions.OnMissionPathSearch(Missions.GetMissionUnit(3));                            // a collect: the herbs
        // Collect 3 searches toward z 45, the herb point that J4 walks to at (30, 0, 45).
        Assert.Equal(45f, Game.AutoSearch.CurPoint.PosZ);
        Missions.Missions.SetMissionState(3, (int)EMission_State.E_STATE_FINISH);
        Missions.OnMissionPathSearch(Missions.GetMissionUnit(3));                            // finished: the submit NPC
        // Once the collect is finished, the search turns to the submit NPC at x 24.
        Assert.Equal(24f, Game.AutoSearch.CurPoint.PosX);
        TestServer.Deliver(new GC_MissionAdd { Mission = Unit(4, EMission_State.E_STATE_ACCEPTED) });
        Missions.LastMissionItemPos = Vector3.one;
        Missions.OnMissionAcceptedClick(Missions.GetMissionUnit(4));                          // a level: the chat links of the missions that give exp
        // The chat view is not available here, so the branch shows up as the UIManager log line.
        Assert.True(Logged("UIManager: no UI " + UIInfo.ChatViewUI));
        Missions.Missions.SetMissionState(101, (int)EMission_State.E_STATE_FAIL);
        Missions.OnMissionPathSearch(Missions.GetMissionUnit(101));                          // a failed round: accepted again
        // No server is connected in this test, so the re-accept shows up as the unsent-message log
        // line.
        Assert.True(Logged("not connected, CG_MissionAccept not sent"));
        // The row is shared, hence the try/finally around the Guild SubId.
        FB_MissionBaseProvider.Instance.GetDataById(101).SubId = (int)EMission_Round_Id.EMRI_Guild;
        try
        {
            Assert.Equal(-1, Missions.OnMissionPathSearch(Missions.GetMissionUnit(101), false, true));   // a guild round without a guild
            Assert.True(Logged("StrDictionary: no string 2003095"));                                    // the client's strings hold no tip 2003095
        }
        finally { FB_MissionBaseProvider.Instance.GetDataById(101).SubId = (int)EMission_Round_Id.EMRI_Daily; }
        // Setting OpenUIID makes the click return that screen's id; the finally resets it to -1.
        FB_MissionBaseProvider.Instance.GetDataById(3).OpenUIID = UIInfo.ShopUI;
        try { Assert.Equal(UIInfo.ShopUI, Missions.OnMissionAcceptedClick(new MissionUnit(3))); }   // a mission with a screen asks for it
        finally { FB_MissionBaseProvider.Instance.GetDataById(3).OpenUIID = -1; }
    }

    [Fact]
    public void J9_ArrivalSelectsTheNpcAndOpensItsDialogOrSelectsTheMonsterAndFights()
    {
        Sync(Unit(2, EMission_State.E_STATE_ACCEPTED, 0, 0, 0, 0, 0, 3));
        // At 0 of 3 wolves the search leads to them, and six seconds of walking start the fight.
        Missions.OnMissionPathSearch(Missions.GetMissionUnit(2));
        Walk(6f);
        Assert.True(m_Player.IsAutoCombat);                           // at the wolves: fight
        // Finishing 2 turns the search to the submit NPC; after walking, the player has 1002
        // selected.
        TestServer.Deliver(new GC_MissionState { MissionId = 2, State = (int)EMission_State.E_STATE_FINISH });
        Walk(6f);
        Assert.Equal(1002, m_Player.SelectTarget.BaseAttr.RoleBaseID);
        Assert.Equal(new[] { "[完成] 清剿野狼" }, DialogOptions());
    }

    [Fact]
    public void AFinished103IsSubmittedAtTheChief()
    {
        // With 103 finished at 5, the search leads to its submit NPC, whose dialog offers the
        // complete option.
        Sync(Unit(103, EMission_State.E_STATE_FINISH, 0, 0, 0, 5));
        Missions.OnMissionPathSearch(Missions.GetMissionUnit(103));
        Walk(6f);
        Assert.Equal("[完成] 上交灵石", DialogOptions().FirstOrDefault());
    }

    [Fact]
    public void TheStatesJobLevelOpensMission102AtTheChief()
    {
        Enter();
        // The state sent on entering carries a job level of at least 6, the level J10 shows 102
        // needs.
        Assert.True(Missions.IsNpcMissionCanAccepted(Npc(1001), 102));
    }

    [Fact]
    public void AFailedDailyClickedInTheTrackerIsAcceptedAgain()
    {
        Enter();
        // "mission state 101 3" arrives at the client as E_STATE_FAIL, which the wait checks.
        Assert.True(m_Server.CommandMission("mission state 101 3"));
        Until(() => { NetworkSystem.Instance.Tick(); return Missions.GetMissionState(101) == EMission_State.E_STATE_FAIL; });
        // Clicking the failed row accepts the mission again, and the server answers with an add.
        NGUIStandIn.Click(Tracker().gameObject.transform.Find("Grid/Mission_101").gameObject);
        Served("send GC_MissionAdd {\"Mission\":{\"MissionId\":101");
        Assert.Equal(EMission_State.E_STATE_ACCEPTED, Missions.GetMissionState(101));
    }

    [Fact]
    public void J16_GuildRoundRewardAndShopHelpers()
    {
        Sync();
        // Outside a copy scene the call asks for MissionTracUI, which shows as the missing-UI log
        // line.
        Missions.ShowGuildRoundReward();
        Assert.True(Logged("UIManager: no UI " + UIInfo.MissionTracUI));
        Game.RunningScene = 2;                                        // a copy scene
        Missions.ShowGuildRoundReward();
        Assert.True(Logged("tip: 副本中无法进行此操作"));
    }
}

/// <summary>The mission flow played from the player against the server stand-in.</summary>
public class MissionPlayerTests : IDisposable
{
    /// <summary>
    /// Both paths end in "/" so child names can be appended. TrimEnd strips it for the dump
    /// commands, which take the node itself.
    /// </summary>
    private const string Tracker = "UI Root/BaseUIRoot/NewMainUIControl/Left/Tween/MissionShortCut/Grid/";
    private const string Dialog = "UI Root/PopUIRoot/NpcDialogUI/";

    public void Dispose() { PlayerProcess.RemoveDirs(); }

    [Fact]
    public void ClickTheFirstMainMissionWalksToTheNpcAcceptsSubmitsAndTheNextFollows()
    {
        // A fresh directory holds the player file for this run, and Dispose removes it.
        string players = Path.Combine(PlayerProcess.NewDir(), "players.json");
        // One account, "tester", with a single level-120 role.
        File.WriteAllText(players, "{ \"tester\": { \"roles\": [ { \"Guid\": 1001, \"Name\": \"英雄\", \"Level\": 120, \"CreatePlayerId\": 1 } ] } }");
        StringWriter log = new StringWriter();
        // The server reads that player file and writes its send/recv lines to log.
        GameServerHost server = GameServerHost.Start(0, players, log);
        // The script logs in as tester and dumps the tracker, clicks mission 1, and dumps the
        // dialog. It then picks the first option twice, waiting after each pick and dumping the
        // dialog again.
        string output = TestServer.Play(server, "--platform editor", "input \"UI Root/BaseUIRoot/LoginUI/LoginMount/AfterLoginPanel/AccountInput\" tester\n"
            + "click UI Root/BaseUIRoot/LoginUI/LoginMount/AfterLoginPanel/EnterGameBtn\nwait 3\ndump " + Tracker.TrimEnd('/') + "\n"
            + "click " + Tracker + "Mission_1\nwait 3\ndump " + Dialog.TrimEnd('/') + "\nclick " + Dialog + "Options/Option0\nwait 4\n"
            + "dump " + Dialog.TrimEnd('/') + "\nclick " + Dialog + "Options/Option0\nwait 2\ndump " + Dialog.TrimEnd('/') + "\n");
        // The server is stopped before its log is read, so every line it wrote is there.
        server.Stop();
        string served;
        lock (log) served = log.ToString();
        // Dump output nests children by indentation, so these asserts match the newline and space
        // layout exactly.
        Assert.Contains("Mission_1\n    Title label=\"[f5de98][主线]初入村庄[-]\"\n    Text label=\"[ffffff]找村长接取[-]\"", output);
        Assert.Contains("Text label=\"击杀野狼([53c7ff]0/5[-])\"", output);
        Assert.Contains("Name label=\"村长\"", output);
        // The accept reaches the server before the dialog at the smith offers completion.
        Assert.Contains("recv CG_MissionAccept {\"missionId\":1,", served);
        Assert.Contains("Name label=\"铁匠\"\n  Text label=\"找铁匠谈谈\"\n  Options\n    Option0\n      Label label=\"[完成] 初入村庄\"", output);
        Assert.Contains("recv CG_MissionComplete {\"missionId\":1,", served);
        // After the submit the dialog offers the next main mission.
        Assert.Contains("Option0\n      Label label=\"[接受] 清剿野狼\"", output);
    }
}
