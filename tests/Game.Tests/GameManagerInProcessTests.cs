using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Games.LogicObj;
using Shark;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// xUnit builds one InProcessGame for all classes marked [Collection("InProcessGame")] and disposes
/// it after the last of their tests.
/// </summary>
[CollectionDefinition("InProcessGame", DisableParallelization = true)]
public class InProcessGameCollection : ICollectionFixture<InProcessGame> { }

/// <summary>
/// One player in this process, booted as the player boots it (version 1.0.2.7) and run to the
/// login scene; the game's statics allow one such start per process.
/// </summary>
public class InProcessGame : IDisposable
{
    /// <summary>
    /// The player's own output is discarded; what it logs is read through Engine.LogLines instead.
    /// </summary>
    public readonly PlayerHost Host = new PlayerHost(TextWriter.Null);
    /// <summary>
    /// ServerOutput locks this writer while reading it.
    /// </summary>
    public readonly StringWriter ServerLog = new StringWriter();
    public readonly GameServerHost Server;

    public InProcessGame()
    {
        Host.Boot(PlayerOptions.Parse(new[] { "--platform", "editor", "--version", "1.0.2.7" }));
        Host.Execute("wait 5");
        Server = GameServerHost.Start(0, null, ServerLog);
        // This connection is shared by the tests; the back-to-login test closes it and has to
        // connect again.
        TestServer.Connect(Server);
    }

    /// <summary>
    /// The engine's log lines joined with "\n", so a test can split the text and count exact lines.
    /// </summary>
    public string Log { get { return string.Join("\n", Engine.LogLines); } }

    public string ServerOutput { get { lock (ServerLog) return ServerLog.ToString(); } }

    /// <summary>Runs frames until the server printed text (or a few seconds passed).</summary>
    public void WaitServer(string text)
    {
        // At most 300 rounds of one frame plus a 5 ms sleep, so at least about 1.5 s; it returns
        // quietly on timeout and leaves the failure to the assertions that follow.
        for (int i = 0; i < 300 && !ServerOutput.Contains(text); i++) { Engine.RunFrame(); System.Threading.Thread.Sleep(5); }
    }

    /// <summary>
    /// The client's network is reset before the server stops.
    /// </summary>
    public void Dispose() { NetworkSystem.Instance.Reset(true); Server.Stop(); }
}

/// <summary>GameManager in the game as UnityInvoke builds it, run in this process.</summary>
[Collection("InProcessGame")]
public class GameManagerInProcessTests
{
    /// <summary>
    /// Scene path of the message box; Content and OKButton are looked up beneath it.
    /// </summary>
    private const string Box = "UI Root/MessageUIRoot/MessageBoxUI";
    private readonly InProcessGame m_Game;
    private GameManager GM { get { return GameManager.gameManager; } }

    public GameManagerInProcessTests(InProcessGame game) { m_Game = game; }

    private static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

    [Fact]
    public void BackToLoginResetsAndLoadsTheLoginSceneAgain()
    {
        UIManager.CloseUI(UIInfo.LoginUI); // in the game: with the login screen open, BackToLogin only restarts the SDK login
        MessageBoxLogic.OpenOKCancelBox("t", "c", () => { }, () => { });
        // Kept so the test can show that BackToLogin replaces the player data instead of only
        // clearing it.
        PlayerData before = GM.PlayerDataPool;
        GM.BackToLogin();
        m_Game.Host.Execute("wait 0.5");
        Assert.Null(UIManager.GetUIByUIInfo(UIInfo.MessageBox));
        Assert.NotSame(before, GM.PlayerDataPool);
        Assert.Equal(0, GM.RunningScene);
        // Exactly two lines: one from the fixture's boot and one from this return to login.
        Assert.Equal(2, m_Game.Log.Split('\n').Count(l => l == "LoadingWindow: scene Login loaded"));
        // The reset sets these flags; clearing them lets the later tests send and receive messages
        // again.
        Assert.True(NetworkSystem.Instance.IsTrytoResetClient);
        NetworkSystem.Instance.IsTrytoResetClient = false;
        NetworkSystem.Instance.CanProcessMsg = true;
        TestServer.Connect(m_Game.Server); // the reset closed the fixture's connection, which the other tests use
    }

    [Fact]
    public void CopySceneCooldownSpends50BoundGoldOrShowsTip3103()
    {
        // The server time is read as milliseconds and turned into ticks.
        DateTime now = new DateTime(ServerTimeHelper.CurServerTime * TimeSpan.TicksPerMillisecond);
        // The date is packed as decimal digits MMDDhhmmss; for example 5 March 14:07:09 gives
        // 300000000 + 5000000 + 140000 + 700 + 9 = 305140709, and even 31 December 23:59:59
        // (1231235959) stays below int.MaxValue.
        int stamp = now.Month * 100000000 + now.Day * 1000000 + now.Hour * 10000 + now.Minute * 100 + now.Second;
        MissionContainer missions = GM.MissionManager.Missions;
        // With mission data 61 at zero, neither copy scene 1 nor copy scene 2 is on cooldown.
        missions.SetMissionDataById(61, 0);
        Assert.False(GM.IsCopySceneCD(1));
        Assert.False(GM.IsCopySceneCD(2));
        missions.SetMissionDataById(61, stamp);
        // A stamp of now puts scene 1 on cooldown; passing false checks it without opening the
        // message box, as the next assertion shows.
        Assert.True(GM.IsCopySceneCD(1, false));
        Assert.Null(UIManager.GetUIByUIInfo(UIInfo.MessageBox));

        // 49 bound gold is one short of the 50 the clearing costs, so pressing OK shows the "not
        // enough bound gold" tip instead of sending a request.
        GM.PlayerDataPool.Money.SetMoney(MONEYTYPE.MONEY_BANDGOLD, 49);
        Assert.True(GM.IsCopySceneCD(1));
        Assert.Equal("是否花费50绑定元宝清除副本冷却时间？", Label(Box + "/Content"));
        m_Game.Host.Execute("click " + Box + "/OKButton");
        Assert.Equal("绑定元宝不足", Label("UI Root/TipUIRoot/MessageTipUI/Label"));
        Assert.True(UIManager.CheckIsHasTipUI());
        // After 2.5 seconds the tip has closed.
        m_Game.Host.Execute("wait 2.5");
        Assert.False(UIManager.CheckIsHasTipUI());

        GM.PlayerDataPool.Money.SetMoney(MONEYTYPE.MONEY_BANDGOLD, 50);
        Assert.True(GM.IsCopySceneCD(1));
        m_Game.Host.Execute("click " + Box + "/OKButton");
        // With exactly 50, OK sends the clear request to the server for copy scene 1.
        m_Game.WaitServer("recv CG_ClearCopySceneCD_Ask");
        Assert.Contains("recv CG_ClearCopySceneCD_Ask {\"CopySceneId\":1}", m_Game.ServerOutput);
        // Clears the cooldown again so other tests start without it.
        missions.SetMissionDataById(61, 0);
    }

    [Fact]
    public void DeviceReportIsSentOnce()
    {
        // Called twice, but the server must receive only one report.
        GM.SendBossHouTaiMessage();
        GM.SendBossHouTaiMessage();
        m_Game.WaitServer("recv CG_SynchronizeInformation");
        // The extra 0.3 s gives a second report time to show up if one were sent.
        m_Game.Host.Execute("wait 0.3");
        string output = m_Game.ServerOutput;
        Assert.Single(output.Split('\n'), l => l.Contains("recv CG_SynchronizeInformation"));
        // ClientVersion is the --version the fixture booted with.
        Assert.Contains("\"ClientVersion\":\"1.0.2.7\",\"ModelInformation\":\"" + SystemInfo.deviceModel + "\"", output);
    }

    [Fact]
    public void ItemChangesRefreshRedPointsAboutThreeSecondsAfterTheLast()
    {
        int red = 0, shouHu = 0;
        Action onRed = () => red++, onShouHu = () => shouHu++;
        CEventManager.Instance.RegisterEvent(EEventType.Event_CheckAllRedPoint, onRed);
        // onRed is registered twice, yet red counts a single call per refresh.
        CEventManager.Instance.RegisterEvent(EEventType.Event_CheckAllRedPoint, onRed);
        CEventManager.Instance.RegisterEvent(EEventType.Event_UpdateShouHuInfo, onShouHu);
        // Timeline: an add at 0 s and another at 2 s; at 4 s nothing has fired, and at 5.2 s one
        // refresh has run, which is 3 s after the last add and not after the first.
        GM.OnItemAdd();
        m_Game.Host.Execute("wait 2");
        GM.OnItemAdd();
        m_Game.Host.Execute("wait 2");
        Assert.Equal(0, red);
        m_Game.Host.Execute("wait 1.2");
        Assert.Equal(1, red);
        Assert.Equal(1, shouHu);
        // A delete restarts the same delay: 3.2 s later the second refresh has run.
        GM.OnItemDelete();
        m_Game.Host.Execute("wait 3.2");
        Assert.Equal(2, red);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_CheckAllRedPoint, onRed);
        CEventManager.Instance.UnRegisterEvent(EEventType.Event_UpdateShouHuInfo, onShouHu);
    }

    [Fact]
    public void SceneHooksAndSmallAnswers()
    {
        // Scene id: bridge, power-saving wait, copy-map check.
        GM.RunningScene = 2;
        // Setting RunningScene also reaches the bridge and the power-saving wait; scene 2 counts
        // as a copy map and scene 0 does not.
        Assert.Equal(2, GfxLogicBrige.Instance.CurSceneId);
        Assert.Equal(120f, GM.PowerSavingModel.SceneWaitTime);
        Assert.True(GM.CheckIsSceneCopyMap());
        GM.RunningScene = 0;
        Assert.False(GM.CheckIsSceneCopyMap());

        // Render texture by quality.
        GM.ResetRenderTexture(2);
        // Quality 2 gives a 1200-wide texture and quality 0 an 1800-wide one.
        Assert.Equal(1200, GM.FakeTexture.width);
        GM.ResetRenderTexture(0);
        Assert.Equal(1800, GM.FakeTexture.width);

        // Update prompt: a newer server build than the version's 4th part queues event 16 once.
        GM.CheckUpdate("7");
        Assert.False(GM.FuncEventManager.IsContainsCurList(16));
        // The version's fourth part is 7, so "7" is not newer; "8" queues event 16, and "9" adds
        // no second entry.
        GM.CheckUpdate("8");
        GM.CheckUpdate("9");
        Assert.Single(GM.FuncEventManager.CacheEventQueue, e => e.Key == 16);

        // Scene effects by table id.
        DymaticSceneEffect effect = new DymaticSceneEffect { TabId = 800124 };
        GM.CacheSceneEffectList.Add(effect);
        GM.ShowSceneEffect(new List<int> { 800124 });
        Assert.True(effect.IsDefaultShow);
        GM.RemoveSceneEffect(new List<int> { 800124 });
        Assert.False(effect.IsDefaultShow);
        GM.CacheSceneEffectList.Remove(effect);

        // Camera effects from the table.
        GM.ShowCameraEffect(1);
        // Camera effect 1 shows the values 0.5 and 0.2 from its table row.
        Assert.Equal(new List<float> { 0.5f, 0.2f }, GfxLogicBrige.Instance.CameraEffectManager.Showing[1]);
        GM.HideCameraEffect(1);
        Assert.False(GfxLogicBrige.Instance.CameraEffectManager.Showing.ContainsKey(1));

        // Head icons.
        UISprite sprite = new GameObject("Head").AddComponent<UISprite>();
        GM.SetHeadIcon(sprite, 3, 1);
        // The icon name is built from 3 and 1 as "touxiang_icon_3_01", and the grey variant adds
        // "_hui".
        Assert.Equal("touxiang_icon_3_01", sprite.spriteName);
        GM.SetHeadIconHui(sprite, 3, 1);
        Assert.Equal("touxiang_icon_3_01_hui", sprite.spriteName);

        // Auto combat and idle settings.
        GM.SetAutocombat(true);
        Assert.True(GfxLogicBrige.Instance.IsAutocombat);
        GM.SetAutocombat(false);
        Assert.False(GfxLogicBrige.Instance.IsAutocombat);
        // Mission data value 1 turns AutoFight on, and 0 turns it off.
        GM.MissionManager.Missions.SetMissionDataById((int)EMissionDataId.MDID_GUAJISETBIT, 1);
        Assert.True(GM.IsGuaJiOpen(EGuaJiGameSetType.AutoFight));
        GM.MissionManager.Missions.SetMissionDataById((int)EMissionDataId.MDID_GUAJISETBIT, 0);
        Assert.False(GM.IsGuaJiOpen(EGuaJiGameSetType.AutoFight));
    }

    [Fact]
    public void WorshipBeamAndNameBoardHeights()
    {
        // Tab-separated tables: role 1 uses model 10 with height 2, and role 2 uses model 20 with
        // height 5.
        FB_RoleBaseAttrProvider.Instance.Load("ID\tCharModelID\n1\t10\n2\t20\n");
        FB_CharModelProvider.Instance.Load("ID\tModelHeight\n10\t2\n20\t5\n");
        try
        {
            ObjManager objs = Singleton<ObjManager>.Instance;
            Obj_MainPlayer mp = ComponentFactory.Inst.CheckAndCreateComponent<Obj_MainPlayer>(new GameObject("MainPlayer"));
            mp.ServerID = 100; mp.BaseAttr.RoleBaseID = 1; mp.DeltaHeight = 1.5f;
            Obj_NPC npc = ComponentFactory.Inst.CheckAndCreateComponent<Obj_NPC>(new GameObject("King"));
            npc.ServerID = 200; npc.BaseAttr.RoleBaseID = 2; npc.DeltaHeight = 3f;
            npc.transform.position = new Vector3(10, 0, 0);
            objs.MainPlayer = mp; objs.AddObj(mp); objs.AddObj(npc);

            GM.KingMoBaiEffect(100, 200, default(EKingMoBaiType));
            MoBaiEffectItem beam = ComponentFactory.Inst.GetComponentInChildren<MoBaiEffectItem>(UnityInvoke.Instance.gameObject);
            // The player stands at the origin and the king at x 10; the beam runs between those
            // points at these heights and names the king's ServerID.
            Assert.Equal(new Vector3(0, 1, 0), beam.StartPos);
            Assert.Equal(new Vector3(10, 3, 0), beam.EndPos);
            Assert.Equal(200, beam.KingObjId);

            BillBoard bill = new BillBoard { m_BindObj = mp.gameObject };
            GM.BillSetAttr(bill);
            // The billboard takes the DeltaHeight of the object it is bound to: 1.5 for the player
            // and 3 for the NPC.
            Assert.Equal(1.5f, bill.fDeltaHeight);
            bill.m_BindObj = npc.gameObject;
            GM.BillSetAttr(bill);
            Assert.Equal(3f, bill.fDeltaHeight);
            // Removes the test's objects from the shared ObjManager.
            objs.OnBackToLogin();
        }
        finally
        {
            // Reloads both tables from the shipped resources even when an assertion fails, so
            // later tests see the real rows.
            FB_RoleBaseAttrProvider.Instance.Load(Resources.Load<TextAsset>("Tables/FB_RoleBaseAttr").text);   // the shipped rows again
            FB_CharModelProvider.Instance.Load(Resources.Load<TextAsset>("Tables/FB_CharModel").text);
        }
    }
}
