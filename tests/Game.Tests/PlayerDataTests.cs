/*
 * Tests the player's data classes against state from GameServerHost, either handed straight to the
 * client's handlers (Arrive) or sent over a live connection (Connect). The constructor resets the
 * engine's static state and builds a GameManager and main player before each test, and Dispose
 * undoes it: the network is reset, any server is stopped and event listeners are unregistered.
 * Most tests then call the data classes' rules directly and change fields on the data to reach
 * each branch. Tests that move the server clock set it back to the current time before they end.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Games.Item;
using Games.LogicObj;
using Games.Pet;
using Shark;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The player's data: the server stand-in's player state arrives as the server sends it
/// and the data files compute from it; rules with branches grouped.
/// </summary>
[Collection("Engine")]
public class PlayerDataTests : IDisposable
{
    /// <summary>
    /// Set only by Connect, so Dispose stops a server only in the tests that started one.
    /// </summary>
    private GameServerHost m_Server;
    /// <summary>
    /// Receives the server host's log lines; every read locks it, as Connect's wait and ServerLog
    /// do, since the host can write to it while a test polls.
    /// </summary>
    private readonly StringWriter m_ServerLog = new StringWriter();
    /// <summary>
    /// Each entry is { event type, argument }, the shape the wing test passes to Assert.Contains.
    /// </summary>
    private readonly List<object[]> m_Events = new List<object[]>();

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test: Reset clears what
    /// the last test left in the engine's static state, and Awake must run before Data is read,
    /// because Data goes through GameManager.gameManager.
    /// </summary>
    public PlayerDataTests()
    {
        Engine.Reset();
        Engine.Boot();
        new GameManager().Awake();
        Singleton<ObjManager>.Instance.MainPlayer = new Obj_MainPlayer();
    }

    /// <summary>
    /// Steps run roughly in reverse of setup: the client side first, then the server, then the
    /// listeners that Listen registered, then the main player.
    /// </summary>
    public void Dispose()
    {
        NetworkSystem.Instance.Reset(true);
        if (m_Server != null) m_Server.Stop();
        // Runs each undo in the order the listeners were registered.
        foreach (Action undo in m_Undo) undo();
        Singleton<ObjManager>.Instance.MainPlayer = null;
    }

    /// <summary>
    /// Read again on each use, so it always follows the GameManager built for the current test.
    /// </summary>
    private static PlayerData Data { get { return GameManager.gameManager.PlayerDataPool; } }

    /// <summary>The server's player state through the wire format (encode, decode) to its handler.</summary>
    private static PlayerData Arrive()
    {
        // Filled by LoadPlayerState alongside the returned state; both come from the same load.
        GC_XingYuData_Ret xingYu;
        GC_SyncPlayerState state = GameServerHost.LoadPlayerState(out xingYu);
        // The state is delivered before the star-racing data. Calling Arrive a second time is a
        // full second sync, which the mounts test uses to show that lists are replaced rather than
        // merged.
        TestServer.Deliver(state);
        TestServer.Deliver(xingYu);
        return Data;
    }

    /// <summary>A connection to the server stand-in, which has sent the player's state (as at enter game).</summary>
    private PlayerData Connect()
    {
        // Port 0 lets the operating system pick a free port; the host's log goes to m_ServerLog,
        // where the tests later look for the messages it received and sent.
        m_Server = GameServerHost.Start(0, null, m_ServerLog);
        NetworkSystem net = TestServer.Connect(m_Server);
        // Waits for the host to log the connection, so the state push that follows has a client to
        // reach.
        TestServer.Until(() => { lock (m_ServerLog) return m_ServerLog.ToString().Contains("connected"); });
        // Pushes the state without any request from the client, as happens when the player enters
        // the game.
        m_Server.SendPlayerStateToAll();
        // Tick handles incoming messages on this thread. Star-racing group 1 coming from the
        // server is the sign that the sync has been handled, so the caller can read Data.
        TestServer.Until(() => { net.Tick(); return GameManager.gameManager.XingYuRacingManager.GroupId == 1; });
        return Data;
    }

    /// <summary>
    /// Takes a snapshot under the lock; a test polls this again whenever it needs the latest lines.
    /// </summary>
    private string ServerLog() { lock (m_ServerLog) return m_ServerLog.ToString(); }

    private readonly List<Action> m_Undo = new List<Action>();

    /// <summary>
    /// Keeps the same delegate instance for both registering and unregistering, so Dispose removes
    /// exactly this handler and no other listener on the event.
    /// </summary>
    private void Listen<T>(EEventType e)
    {
        Action<T> handler = a => m_Events.Add(new object[] { e, a });
        CEventManager.Instance.RegisterEvent<T>(e, handler);
        m_Undo.Add(() => CEventManager.Instance.UnRegisterEvent<T>(e, handler));
    }

    [Fact]
    public void StateFillsPlayerDataAndItsDataObjects()
    {
        PlayerData pd = Arrive();
        // The field and the property must be the same object, so code that goes through either one
        // sees the same bag.
        Assert.Same(pd.m_oBackPack, pd.BackPack);
        Assert.Equal(30, pd.BackPack.GetItemCountByDataId(109100001));
        Assert.Equal(2, pd.EquipPack.GetEquipedItemByComponent(1).StartCount);
        Assert.Equal(2, pd.GetEquipSuitStone(0).Concat(pd.GetEquipSuitStone(2)).Count());
        Assert.True(BitOperator.GetBitFlag(pd.FunctionOpen, 579));
        Assert.Equal(1001, Singleton<ObjManager>.Instance.MainPlayer.ShowWarPetId);
        Assert.Equal(2, pd.WarPetData.WarPetList.Count);
        Assert.Equal(3, pd.ArtifactData.GetArtifactList().Count);
        // Passes only when the big level is Level1 and the small level is Level4; with any other
        // big level the comparison is against 0 and fails.
        Assert.Equal(eWingSmallLevel.Level4, pd.WingData.WingBigLevel == eWingBigLevel.Level1 ? pd.WingData.WingSmallLevel : 0);
        Assert.Equal(2, pd.TianFuData.UnusePoint);
        Assert.Equal(3, pd.TreasureActivityData.GetTreasureTimes());
        Assert.Equal(300, GameManager.gameManager.XingYuRacingManager.UserScore);
        // The fitting manager's equipped ids are filled from the same state: wing 1 and mount 1.
        Assert.Equal(1, Singleton<FittingManager>.Instance.EquipIds[EFittingType.Wing]);
        Assert.Equal(1, Singleton<FittingManager>.Instance.EquipIds[EFittingType.EFT_Hourseman]);
    }

    [Fact]
    public void WarPetRosterLookupsLevelUpAndUnlockDots()
    {
        WarPetData w = Arrive().WarPetData;
        Assert.Equal(1, w.GetWarPetTabIdByGuid(1001));
        // An unknown guid gives -1 rather than throwing.
        Assert.Equal(-1, w.GetWarPetLevelByGuid(9));
        Assert.Equal(35.5f, w.GetWarPetStarExpByGuid(1001));
        // Looking a pet up by table id and by guid returns the same unit object.
        Assert.Same(w.GetWarPetUnitByTabId(2), w.GetWarPetUnitByGuid(1002));
        Assert.False(w.IsFirstGetWarPet());
        Assert.Equal(2, w.GetTianFuList(1001).Count);
        Assert.Empty(w.GetChuanChengWarPetSeletList(1002));            // the source and the shown pet are left out
        // Level-up: cost 500 of 1000 integral; pet 1002 needs 3000; the star cap (20 for one star) stops it.
        Assert.True(w.CanWarPetUnitLevelUp(1001));
        Assert.False(w.CanWarPetUnitLevelUp(1002));
        Assert.True(w.WarPetLevelUpTabsCanShowRedPoint());
        // At level 20 the one-star cap stops pet 1001, even though it has enough integral.
        w.SetWarPetLevel(1001, 20);
        Assert.False(w.CanWarPetUnitLevelUp(1001));
        // With LevelUpdatGold zeroed and pet 1001 back at level 10, no level-up tab shows a dot.
        w.LevelUpdatGold = 0;
        w.SetWarPetLevel(1001, 10);
        Assert.False(w.WarPetLevelUpTabsCanShowRedPoint());
        // Unlock: 30 of item 109100001 unlock pet 3, which is not owned; pet 1 (ItemId -1) is skipped.
        Assert.True(w.CanUnLockWarPet());
        Assert.True(w.WarPetCanUnLock(3));
        Assert.False(w.WarPetCanUnLock(1));
        Assert.True(w.CanAddCombatUpWarPet());
    }

    [Fact]
    public void WarPetSkillsFormationEquipmentPowerCoinLabelAndDecompose()
    {
        PlayerData pd = Arrive();
        WarPetData w = pd.WarPetData;
        // Skills of the shown pet 1001: slot 0 shows base + talent level.
        w.SelectId = 1001;
        Assert.True(w.IsHaveActiveSkill());
        // Slot 0 of pet 1001 reports 2, which is its base level plus its talent level.
        Assert.Equal(2, w.GetWarPetSkillLevelByIndex(1001, 0));
        Assert.Equal(1, w.GetWarPetSkillLevelBySkillId(1001, 1001));
        Assert.Equal(2001, w.GetWarPetSkillTabIdByIndex(1001, 1));
        Assert.True(w.HaveSkillBook(1001));
        Assert.True(w.WarPetSkillCanLevelUp(1001));                    // 3 of 109300012 pay skill 2001's level 2
        Assert.True(w.CanShowLevelUpSkillRedPoint(1));
        Assert.False(w.CanShowLearnActiveSkiiRedPoint());              // the only active skill is learned
        Assert.True(w.CanShowRedPointOfShowWarPetLearnSkill());
        // Removing skill 2001 from pet 1001 also clears every skill tab's dot.
        w.RemoveWarPetSkillData(1001, 2001);
        Assert.False(w.WarPetSkillTabsCanShowRedPoint());
        // Formation [1002, -1, -1] at level 1: 2 unlock stones, 5 exp stones, no advancement token.
        Assert.True(w.InInTactical(1002));
        Assert.True(w.CanShowTacticalItemUnLockRedPoint());
        Assert.True(w.CanShowTacticalLevelUpRedPoint());
        Assert.False(w.CanShowTacticalJinJieRedPoint());
        Assert.False(w.CanShowTacticalTabRedPoint());
        // After this update, GetNotTacticalList comes back empty.
        w.UpdatePetTacticalData(new List<long> { 1002, 0, -1 });
        Assert.Empty(w.GetNotTacticalList());
        // Equipment: worn 3001 (+1) is 350 power; bag 3002 is 750, so it is a better piece.
        Assert.Equal(350, w.GetEquipCombat(w.GetWarPetUnitByGuid(1001).EquipedList[0]));
        Assert.Equal(750, w.GetEquipCombat(w.BagEquipList[0]));
        Assert.True(w.CanTargetWarPetEquip(1001));
        Assert.True(w.CanShowWarPetEquipBagRedPoint());
        Assert.True(w.CanShowWarPetEquipStrengthenRedPoint());         // 250 score pays 200
        Assert.True(w.CanShowWarPetEquipStarUpgradeRedPoint());        // 3 of 109500001
        // Coin label: 2500000 shows in 万; smaller balances in full.
        Assert.Equal("250万", w.SetMoneyCount());
        pd.Money.SetMoney((MONEYTYPE)EMoneyType.EMoneyType_WarPetCoin, 999999);
        Assert.Equal("999999", w.SetMoneyCount());
        // 300000000 is 3 × 10^8 and one 亿 is 10^8, so the label reads 3亿; in the same way 2500000
        // / 10^4 gives 250万.
        pd.Money.SetMoney((MONEYTYPE)EMoneyType.EMoneyType_WarPetCoin, 300000000);
        Assert.Equal("3亿", w.SetMoneyCount());
        // Decompose: the exp pill (type 4) sorts first; the prompt names the quality 4 items.
        List<CItem> items = w.GetDecomposeItemList();
        w.SortFenJieItem(items);
        Assert.Equal(new[] { 109400001, 109400002 }, items.Select(i => i.ItemId));
        Assert.True(w.HasWarPetJingYanDan());
        // Wraps each bag item in a control, which is the form HaveGoodQuality and GetGoodItem
        // take.
        List<UIItemCtrl> ctrls = new[] { 109400001, 109400002 }.Select(id => new UIItemCtrl { Item = pd.BackPack.GetItemByItemId(id) }).ToList();
        Assert.True(w.HaveGoodQuality(ctrls));
        // The result is an item link for 109400001 with its quality colour and a count of *2.
        Assert.Equal("[url=1_109400001][E15BFF][战宠经验丹][-][/url][5FFFB9FF]*2[-]", w.GetGoodItem(ctrls));
    }

    [Fact]
    public void MountsStatsSkillsExpiryAndASecondSyncReplacesTheLists()
    {
        PlayerData pd = Arrive();
        PetData pet = pd.PetData;
        Assert.True(pet.IsActiveMount(1));
        Assert.False(pet.IsActiveMount(3));
        FB_PetBase row = FB_PetBaseProvider.Instance.GetDataById(1);
        // The four attribute values of mount row 1, for indices 0 to 3.
        Assert.Equal(new[] { 1000, 100, 50, 7 }, Enumerable.Range(0, 4).Select(i => pet.GetPetAttrValueByIndex(i, row)));
        // Index 4 has no attribute id and gives -1.
        Assert.Equal(new[] { 0, 30, 31, 13, -1 }, Enumerable.Range(0, 5).Select(pet.GetPetAttrId));
        Assert.Equal(0, pet.GetPetSkillLevel(5001));
        // Passes when skill 5101 belongs to mount 2.
        Assert.Equal(1, pet.GetPetMountBySkillId(5101).Id == 2 ? 1 : 0);
        Assert.False(pet.CanLearnSkill(5001));                         // no 10500011 in the bag
        Assert.True(pet.CanUnlockAnyPetMount());                       // 1 of 10500003 unlocks mount 3
        Assert.True(pet.CanShowTrainRedPoint());                       // feed items at step 1
        // Expiry: renewing replaces the time; a second sync replaces the skill and expiry lists.
        pet.UdpateExpireData(1, 5000);
        // A renewal replaces the stored time instead of adding to it: 9000, not 14000.
        pet.UdpateExpireData(1, 9000);
        Assert.Equal(9000, pet.GetExpireTime(1));
        pet.PetSkillLevelUp(5001, 3);
        // A second sync: the expiry of 1 goes back to -1 and the skill level raised to 3 goes back
        // to 0, leaving one skill.
        Arrive();
        Assert.Equal(-1, pet.GetExpireTime(1));
        Assert.Equal(0, pet.GetPetSkillLevel(5001));
        Assert.Equal(1, pet.GetSkillCount());
        pet.AddNewPetSkill(new List<int> { 5101 });
        Assert.Equal(new[] { 5101 }, pet.UnLockSkillList);
        // Deleting mount 1 removes its expiry and its active state.
        pet.DelPetMount(1, new List<int> { 5001 });
        Assert.Equal(-1, pet.GetExpireTime(1));
        Assert.False(pet.IsActiveMount(1));
    }

    [Fact]
    public void ShengLingPartsDotsAndDungeonDefaults()
    {
        PlayerData pd = Arrive();
        PetData pet = pd.PetData;
        Assert.Equal(new[] { 1, 8 }, pet.ShengLingList.Select(u => u.Id));
        Assert.Equal(1, PetData.GetShengLingStarCount(pet.GetShengLingItem(1)));
        // Steps 0 to 5 give jie level 1, 6 to 10 give 2, and 11 gives 3.
        Assert.Equal(new[] { 1, 1, 2, 2, 3 }, new[] { 0, 5, 6, 10, 11 }.Select(PetData.GetShengLingJieLvl));
        Assert.Equal(3, pet.GetAllShengLingEquipLvl());
        Assert.Equal(1, pet.GetCenterShengLingLvl());
        // Dots: part 2 can be activated (level 50, 5 stones); part 8 can step up; part 1 cannot enhance.
        Assert.True(pet.CanShengLingJH(2));
        Assert.False(pet.CanShengLingJH(1));
        Assert.True(pet.CanShengLingJie(8));
        Assert.False(pet.CanShengLingQH(1));
        Assert.True(pet.CheckShengLingRedPoint());
        // The skill effect plays once per change of a centre slot.
        FB_ShengLingLevelUp step2 = FB_ShengLingLevelUpProvider.Instance.GetDataById(208002);
        Assert.True(pet.CanPlaySkillEffect(step2, 1));
        // The second call for the same step and slot answers false, so the effect does not play
        // twice.
        Assert.False(pet.CanPlaySkillEffect(step2, 1));
        // Dungeon: level 120 and job stage 3 pass rows 1-2, so 2 bosses; total part level 3 picks type 2.
        Assert.Equal(2, PetData.GetShengLingBossCount());
        Assert.Equal(2, PetData.GetDefaultLevel().ID);
        // At level 60 only one row passes, so there is one boss.
        pd.AttrData.Level = 60;
        Assert.Equal(1, PetData.GetShengLingBossCount());
        // With the dungeon function bit cleared, the count is 0 whatever the level.
        BitOperator.SetBitFlag(pd.FunctionOpen, (int)SystemFunctionManager.FunctionOpen.ShengLingCopyScene, false);
        Assert.Equal(0, PetData.GetShengLingBossCount());
        // A cached type takes the place of the default that the part levels would pick.
        pet.CacheShengLingCopySceneType = 3;
        Assert.Equal(3, PetData.GetDefaultLevel().ID);
    }

    [Fact]
    public void BatchSoulStoneUseThroughItsBoxOkAndCancelAndTheServersAnswer()
    {
        PlayerData pd = Connect();
        const string Box = "UI Root/MessageUIRoot/MessageBoxUI";
        // Level 120 >= config 50001 (100), 8 stones >= 6: the box asks; Cancel sends nothing.
        PetData.SendBatchUseItemMsg(1, QuickUseSoulStoneType.ShenWen);
        // One frame lets the message box be built before its labels are read.
        Engine.RunFrame();
        Assert.Equal("是否使用全部魂石？", GameObject.Find(Box + "/Content").GetComponent<UILabel>().text);
        Assert.Equal("全部使用", GameObject.Find(Box + "/OKButton/Label").GetComponent<UILabel>().text);
        NGUIStandIn.Click(GameObject.Find(Box + "/CancelButton"));
        // The check that nothing was sent can only be timed: it waits 100 ms for a message that
        // must not arrive.
        Thread.Sleep(100);
        Assert.DoesNotContain("recv CG_AddJieSoulStone_Ask", ServerLog());
        // OK sends IsAll; the server uses all 8 and sends the bag.
        PetData.SendBatchUseItemMsg(1, QuickUseSoulStoneType.ShenWen);
        Engine.RunFrame();
        NGUIStandIn.Click(GameObject.Find(Box + "/OKButton"));
        // Waits until the bag update from the server shows all 8 stones of 10600001 used.
        TestServer.Until(() => { NetworkSystem.Instance.Tick(); return pd.BackPack.GetItemCountByDataId(10600001) == 0; });
        Assert.Contains("recv CG_AddJieSoulStone_Ask {\"Id\":1,\"IsAll\":true}", ServerLog());
        Assert.Contains("soul stone 10600001: used 8, 0 left", ServerLog());
        // 3 pet stones (< 6): one batch without a box.
        PetData.SendBatchUseItemMsg(1, QuickUseSoulStoneType.PetSoul);
        // 3 stones is below the threshold of 6, so no box appears: IsAll is false and one stone is
        // used, leaving 2.
        TestServer.Until(() => { NetworkSystem.Instance.Tick(); return pd.BackPack.GetItemCountByDataId(10600002) == 2; });
        Assert.Contains("recv CG_AddPetSoulStone_Ask {\"Id\":1,\"IsAll\":false}", ServerLog());
        // Below the level: three quick single batches, then the box.
        pd.AttrData.Level = 50;
        for (int i = 0; i < 3; i++) PetData.SendBatchUseItemMsg(1, QuickUseSoulStoneType.PetSoul);
        TestServer.Until(() => { NetworkSystem.Instance.Tick(); return pd.BackPack.GetItemCountByDataId(10600002) == 0; });
        // No box appeared after the three quick calls.
        Assert.Null(UIManager.GetUIByUIInfo(UIInfo.MessageBox));
        PetData.SendBatchUseItemMsg(1, QuickUseSoulStoneType.PetSoul);
        // The fourth call opens the box at once, with no frame run.
        Assert.NotNull(UIManager.GetUIByUIInfo(UIInfo.MessageBox));
    }

    [Fact]
    public void ArtifactStateConditionsLabelsDotsAndPower()
    {
        PlayerData pd = Arrive();
        ArtifactData a = pd.ArtifactData;
        Assert.True(a.IsArtifactActivated(101));
        Assert.True(a.IsSelectArtifact(401));
        a.ArtifactLevelUp(new SMDArtifactUnit { Id = 101, Level = 2 });
        Assert.Equal(2, a.GetArtifactUnitById(101).Level);
        // The second update sets Exp to 7, as given by the unit passed in.
        a.ArtifactLevelUp(new SMDArtifactUnit { Id = 101, Level = 1, Exp = 7 });
        Assert.Equal(7, a.GetArtifactUnitById(101).Exp);
        // Tabs: open, level 100, owning 102.
        Assert.Equal(new[] { true, true, false }, FB_ShenQiRenZhuClassProvider.Instance.ListData.Select(a.IsArtifactTabDataAvailable));
        // Conditions.
        Func<EArtifactConditionType, int, int, bool> ok = (t, n, p) => ArtifactData.CheckArtifactConditionOK((int)t, n, p);
        Assert.True(ok(EArtifactConditionType.DeityCornerstone_Combat, 1000000, -1));
        Assert.True(ok(EArtifactConditionType.DeityCornerstone_Lv3, 1, -1));       // slot 1: 2 stars, quality 3, stage 5
        Assert.False(ok(EArtifactConditionType.DeityCornerstone_Lv3, 2, -1));
        Assert.True(ok(EArtifactConditionType.DeityCornerstone_UsedTotalEquipStar, 2, -1));
        Assert.True(ok(EArtifactConditionType.DeityCornerstone_UsedEquipStarHoie, 7, 3001));
        Assert.False(ok(EArtifactConditionType.DeityCornerstone_UsedEquipStarHoie, 8, 3001));
        Assert.True(ok(EArtifactConditionType.DeityCornerstone_IsChallenge, 0, 11100001));
        Assert.True(ok(EArtifactConditionType.DeityCornerstone_IsDut, 0, -1));      // mission data 2810 from the server
        Assert.False(ok(EArtifactConditionType.DeityCornerstone_IsVip, 0, -1));     // recruited 2020-01-01
        DateTime recruited = DateTime.Now.AddDays(-20);
        // Stores the recruit date as a six-digit number: the year's last two digits × 10000, plus
        // month × 100, plus day.
        GameManager.gameManager.MissionManager.Missions.SetMissionDataById((int)EMissionDataId.ZhaoMuVip, recruited.Year % 100 * 10000 + recruited.Month * 100 + recruited.Day);
        Assert.True(ok(EArtifactConditionType.DeityCornerstone_IsVip, 0, -1));
        Assert.False(ok(EArtifactConditionType.DeityCornerstone_VipLv, 1, -1));     // unpaid: VIP 0, no investment
        Assert.False(ok(EArtifactConditionType.DeityCornerstone_IsBuyOrUpLvInvest, 0, -1));
        pd.VipLvl = 5;
        pd.VIPInvestData.VIPInvestType = (int)VIPInvestType.VipType_Month;
        // The investment start is stored as a yyyyMMdd integer, 10 days back from today.
        pd.VIPInvestData.VIPInvestStartTime = int.Parse(DateTime.Now.AddDays(-10).ToString("yyyyMMdd"));
        Assert.True(ok(EArtifactConditionType.DeityCornerstone_VipLv, 5, -1));
        Assert.True(ok(EArtifactConditionType.DeityCornerstone_IsBuyOrUpLvInvest, 0, -1));
        // Labels: red short of the target, green when met; big numbers in 万.
        Assert.Equal("[FF5D6B](123万/200万)", ArtifactData.CheckArtifactConditionCountLabel(false, (int)EArtifactConditionType.DeityCornerstone_Combat, 2000000));
        Assert.Equal("[5FFFB9](1/1)", ArtifactData.CheckArtifactConditionCountLabel(true, (int)EArtifactConditionType.DeityCornerstone_IsDut, 0));
        Assert.Equal("[FF5D6B](7/8)", ArtifactData.CheckArtifactConditionCountLabel(false, (int)EArtifactConditionType.DeityCornerstone_UsedEquipStarHoie, 8, 3001));
        // Dots: JingLing 101 can level (10 essences); WaZi 402 is free for the second slot; ShenBing with 12 elixirs; ZhuShen at full exp.
        Assert.True(a.CanLevelUp(a.GetArtifactUnitById(101)));
        Assert.True(a.CanShowRedPoint(402));
        Assert.False(a.CanShowRedPoint(401));
        Assert.True(a.ShenBingCanLevelUp(301));
        Assert.True(a.ZhuShenCanLevelUp(501));
        Assert.True(a.CanClassShowRedPoint((int)EArtifactClass.Class_ZhuShen));
        Assert.True(a.CanShowMainUIArtifactRedPoint());
        BitOperator.SetBitFlag(pd.FunctionOpen, 67, false);
        Assert.False(a.CanShowShenBingRedPoint());
        // Power: 402 at level 2 is 100*2.5 + 100*1.5.
        Assert.Equal(400, a.GetArtifactCombat(402, 2));
        // Ladder: its first artifact by the server's month, DIdShenQi in odd months and SIdShenQi in even ones.
        ServerTimeHelper.SetServerTime(new DateTime(2020, 1, 15).Ticks / 10000);
        Assert.Equal(101, a.GetLadderBeginArtifactId());
        ServerTimeHelper.SetServerTime(new DateTime(2020, 2, 15).Ticks / 10000);
        Assert.Equal(102, a.GetLadderBeginArtifactId());
        // Puts the clock back to now, so later checks in the process are not left on the test's
        // fixed month.
        ServerTimeHelper.SetServerTime(DateTime.Now.Ticks / 10000);
    }

    [Fact]
    public void WingPractiseBreakChangeActivateAndDotsFromTheServersAnswers()
    {
        PlayerData pd = Connect();
        WingData wing = pd.WingData;
        // Recorded so the test can check the wing button's dot events.
        Listen<bool>(EEventType.Event_ShowRedPointOnWingBtn);
        Assert.Equal(260, wing.WingPowerMax);
        Assert.True(wing.CheckWingBreakBtnHint());                      // 20 feathers, 10 a practise
        Assert.True(wing.CheckUnLockWingBtnHint());                     // 1 red-wing charm
        Assert.Equal(2, wing.GetMaxLevel());
        // Practise: 30 + 50 exp, then a level (small 5) with the rest; the exp is stored.
        m_Server.CommandPData("wing practise 1");
        TestServer.Until(() => { NetworkSystem.Instance.Tick(); return wing.Exp == 80; });
        m_Server.CommandPData("wing practise 1");
        TestServer.Until(() => { NetworkSystem.Instance.Tick(); return wing.WingSmallLevel == eWingSmallLevel.Level5; });
        Assert.Equal(30, wing.Exp);
        Assert.Equal(300, wing.WingPowerMax);
        Assert.True(wing.IsCanBreak());
        Assert.Contains("tip: 翅膀升级成功", Engine.LogLines);
        // A false event was sent because no break stone is held.
        Assert.Contains(new object[] { EEventType.Event_ShowRedPointOnWingBtn, false }, m_Events);   // no break stone
        // Break without the stone: refused with tip 1304.
        m_Server.CommandPData("wing break");
        // The refusal comes only as a tip; the big level stays at Level1.
        TestServer.Until(() => { NetworkSystem.Instance.Tick(); return Engine.LogLines.Contains("tip: 突破条件不足"); });
        Assert.Equal(eWingBigLevel.Level1, wing.WingBigLevel);
        // Activate the red wing with its charm: the new-look popup is asked for; then wear it.
        m_Server.CommandPData("wing activate 2");
        TestServer.Until(() => { NetworkSystem.Instance.Tick(); return wing.GetWingUnit(2) != null; });
        Assert.Contains(Engine.LogLines, l => l.Contains("UIManager: no UI 335 in FB_UIInfo"));   // a screen this client does not hold
        // The charm was used up by the activation, so the unlock hint goes off.
        Assert.False(wing.CheckUnLockWingBtnHint());
        m_Server.CommandPData("wing change 2");
        TestServer.Until(() => { NetworkSystem.Instance.Tick(); return wing.WingId == 2; });
        // Wearing the wing also sets the main player's WingId, not just WingData's.
        Assert.Equal(2, Singleton<ObjManager>.Instance.MainPlayer.BaseAttr.WingId);
        Assert.Contains("tip: 已幻化为赤羽", Engine.LogLines);
        Assert.False(GameManager.gameManager.UpAndRedPointManager.WingRedPoint);
        // The logged reply carries the final level 1/5, the 30 exp left and the 50 added by this
        // practise.
        Assert.Contains("send GC_WingPractise_Ret {\"result\":0,\"type\":1,\"wingBigLevel\":1,\"wingSmallLevel\":5,\"exp\":30,\"addExp\":50}", ServerLog());
    }

    [Fact]
    public void TalentUnlockAndLevelUpRulesWithTheirTips()
    {
        TianFuData t = Arrive().TianFuData;
        Assert.False(t.CanLevelUp(1, true));                            // max level
        Assert.Contains("tip: 天赋已满级", Engine.LogLines);
        Assert.True(t.CanUnlock(2));                                     // parent 1 at 5 >= 3
        Assert.False(t.CanUnlock(3, true));                              // 5 attack points < 6
        Assert.Contains("tip: 攻击天赋投入点数不足", Engine.LogLines);
        Assert.False(t.CanUnlock(4));                                    // another class's talent
        // Raises talent 1 to 2 with 2 points of type 1, so talent 2's parent is now below the 3 it
        // needs.
        t.LevelUpTianFu(1, 2, 2);
        Assert.False(t.CanUnlock(2, true));
        Assert.Contains("tip: 前置天赋等级不足", Engine.LogLines);
        Assert.Equal(2, t.GetTypePoint(1));
        Assert.True(t.CanAnyLevelUp());
        Assert.False(t.CanShowCombatUpBtn());                            // 2 free points < 5
        t.SetUnusePoint(5);
        Assert.True(t.CanShowCombatUpBtn());
        // With no unused points left, a level-up is refused with its tip.
        t.ResetTianFu(0);
        Assert.False(t.CanLevelUp(1, true));
        Assert.Contains("tip: 没有可用的天赋点", Engine.LogLines);
    }

    [Fact]
    public void TreasureHuntAndVipInvestmentWindows()
    {
        PlayerData pd = Arrive();
        TreasureActivityData tr = pd.TreasureActivityData;
        Assert.True(tr.CanShowAllPeopleTreasureRedPoint());
        Assert.False(tr.CanShowTreasureHunterRedPoint());
        // Mission 9 is unknown and gives a unit with Id 0 rather than null.
        Assert.Equal(0, tr.GetMissionUnit(9).Id);
        Assert.Equal(1, tr.GetShopList().Count);
        // None at first (unpaid); bought 10 days ago: the 28-day plan runs, the 7-day one has ended.
        VIPInvestData v = pd.VIPInvestData;
        Assert.False(v.IsHaveVIPInvest());
        v.VIPInvestType = (int)VIPInvestType.VipType_Month;
        v.VIPInvestStartTime = int.Parse(DateTime.Now.AddDays(-10).ToString("yyyyMMdd"));
        Assert.True(v.IsHaveVIPInvest());
        // For a month plan started 10 days ago: day tag 3 and cycle 2.
        Assert.Equal(3, v.GetDayTags());
        Assert.Equal(2, v.GetZhouQi());
        v.VIPInvestType = (int)VIPInvestType.VipType_Week;
        Assert.False(v.IsHaveVIPInvest());
        // The week plan runs on the sixth day after purchase and has ended by the seventh.
        v.VIPInvestStartTime = int.Parse(DateTime.Now.AddDays(-6).ToString("yyyyMMdd"));
        Assert.True(v.IsHaveVIPInvest());
        v.VIPInvestStartTime = int.Parse(DateTime.Now.AddDays(-7).ToString("yyyyMMdd"));
        Assert.False(v.IsHaveVIPInvest());
        // Gifts by level (120: rows 3-5) and by refresh type 1, in day order.
        Assert.Equal(new[] { 4, 3, 5 }, v.GetNoOpenGiftList().Select(r => r.ID));
        Assert.Equal(new[] { 2, 1 }, v.GetCurGiftList().Select(r => r.ID));
        // Clear resets the plan, and the day tag becomes -1.
        v.Clear();
        Assert.Equal(-1, v.GetDayTags());
    }

    [Fact]
    public void TheArtifactOwnerGoalForTheFuLiBubbleFollowsThePlayersLevel()
    {
        PlayerData pd = Arrive();
        // Without this bit, IsShenQiRenZhuRed would not be reached by the level check below.
        BitOperator.SetBitFlag(pd.FunctionOpen, (int)EFunctionOpenIndex.EBit_EFunctionOpen_EquipWash_ZiLinHuPo, true);   // as the server's menus config sets it
        GameMenuItem fuLi = new GameMenuItem();
        // Level 120 meets the goal of 100; at 99 it does not.
        Assert.True(fuLi.IsShenQiRenZhuRed());          // type 101: role level 100, the state's 120
        pd.AttrData.Level = 99;
        Assert.False(fuLi.IsShenQiRenZhuRed());
    }

    [Fact]
    public void StarRacingStarsMissionDotAndOpenCheck()
    {
        XingYuRacingManager x = GameManager.gameManager.XingYuRacingManager;
        Assert.Empty(x.GetCurTaskByType(2));                             // before the data: no missions, no rewards
        Assert.Empty(x.GetStarCraftUserRewardDic());
        // Data with StarData null leaves the dictionary empty rather than throwing.
        x.SetXingYuData(new GC_XingYuData_Ret { StarData = null });
        Assert.Empty(x.GetStarDataDic());
        Arrive();
        // Only stars 1 and 2 have a reward status above 0.
        Assert.Equal(new[] { 1, 2 }, x.StarData.Where(s => s.RewardStatus > 0).Select(s => s.StarID));
        Assert.Equal(1, x.GetSuccessStarNumByType(XingYuRacingManager.StarType.InitialStar));
        Assert.Equal(1, x.GetSuccessStarNumByType(XingYuRacingManager.StarType.level1));
        Assert.Equal(100, x.GetCenterStarScore());
        Assert.True(x.GetTaskRedPointByType(1));                         // progress 6 >= stage 2's 5
        Assert.False(x.GetTaskRedPointByType(2));
        Assert.Equal(2, x.DayGetMenPiao());
        Assert.True(x.IsGetMenPiaoRewardById(1));
        Assert.Single(x.GetCurTaskByType(2));
        // The update replaces the counts: ticket count 9, and with an empty mission list the type
        // 1 dot goes off.
        x.UpdateXingYuData(new GC_UpdateXingYuData_Ret { MenPiao = 9, LeftScore = 1, MissionList = new List<SMDStarCraftMissionData>(), RewardInfo = new SMDStarCraftUserReward() });
        Assert.Equal(9, x.MenPiaoNum);
        Assert.False(x.GetTaskRedPointByType(1));
        // Open check (true: closed): the switch, then the season window.
        ServerConfig cfg = GameManager.gameManager.ServerCfg;
        // CheckFuncOpenTime reads the server time, so it is set to now first; true means closed,
        // and the switch is still off here.
        ServerTimeHelper.SetServerTime(DateTime.Now.Ticks / 10000);
        Assert.True(x.CheckFuncOpenTime(false));
        cfg.IsShenYuOpen = true;
        cfg.StarCraftStartTime = DateTime.Now.AddDays(-1);
        cfg.StarCraftEndTime = DateTime.Now.AddDays(1);
        // With the switch on and the window running from yesterday to tomorrow, the function is
        // open.
        Assert.False(x.CheckFuncOpenTime(false));
        // The window ended half a day ago, so the check is closed again and, with its default
        // argument, shows the ended tip.
        cfg.StarCraftEndTime = DateTime.Now.AddDays(-0.5);
        Assert.True(x.CheckFuncOpenTime());
        Assert.Contains("tip: 活动已结束", Engine.LogLines);
        // Group 2 changes the centre star's score from 100 to 120.
        cfg.StarCraftGroup = 2;
        Assert.Equal(120, x.GetCenterStarScore());
    }
}
