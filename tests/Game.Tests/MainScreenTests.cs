/*
 * Drives the game inside the test process through the shared InProcessGame fixture, which offers a
 * host for script commands and a server that can push packets. The constructor makes sure the main
 * screen and GameWorld exist before each test. Tests then advance time with Engine.RunFor or
 * RunFrame, fire client events through CEventManager, and read positions, panel alpha and dumped
 * widget trees. Because every test in the collection shares one game, state such as the camera,
 * HUD tweens and the joystick setting carries over between tests. The constructor resets the
 * joystick setting, and the waits at the start and end of some tests let earlier tweens settle.
 */
using System;
using System.Reflection;
using Games.LogicObj;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The main screen, the joystick, gestures and the camera, in the game as the player enters it
/// (the enter-game answer loads scene 1, which opens the main screen).
/// </summary>
[Collection("InProcessGame")]
public class MainScreenTests
{
    private const string Main = "UI Root/BaseUIRoot/NewMainUIControl";
    private readonly InProcessGame m_Game;

    public MainScreenTests(InProcessGame game)
    {
        m_Game = game;
        // Only the first test, or one after the main screen or world was lost, runs the enter-game
        // handler directly. It uses role 1005 at x 20, z 30 in scene 1, then runs 0.5 s so the
        // scene and main screen load.
        if (UIManager.GetUIByUIInfo(UIInfo.MainUI) == null || GameObject.Find("GameWorld") == null)
        {
            GC_EnterGameHandler.Execute(new GC_EnterGame { Role = new SMDRoleInfo { Guid = 1005, Name = "老玩家" }, SceneId = 1, PosX = 20, PosZ = 30 });
            Engine.RunFor(0.5f);
        }
        // Restores the joystick on, since a test switches it off and back, and gives the main
        // screen a tenth of a second to apply it.
        GfxPlayerPrefsData.JoyStickSet = 1;
        Engine.RunFor(0.1f);
    }

    /// <summary>The dump under the path, each line without its indent.</summary>
    private string Dump(string path) { return System.Text.RegularExpressions.Regex.Replace(m_Game.Host.Dump(path).Replace("\r", ""), "(?m)^ +", ""); }
    /// <summary>
    /// Uses the local position, so the values are relative to the widget's parent.
    /// </summary>
    private static Vector3 Pos(string path) { return GameObject.Find(path).transform.localPosition; }
    /// <summary>
    /// Reads the main player's world position, not a local one.
    /// </summary>
    private static Vector3 Player { get { return GfxLogicBrige.Instance.GoMainPlayer.transform.position; } }
    private static Vector3 CameraPos { get { return Camera.main.transform.position; } }
    /// <summary>
    /// Runs 0.6 s after the event so that the tweens it starts have finished before the test reads
    /// positions or alpha.
    /// </summary>
    private static void Fire(EEventType e) { CEventManager.Instance.FireEvent(e); Engine.RunFor(0.6f); }

    [Fact]
    public void EnteringTheGameShowsTheMainScreenWithItsRegionsAndCentreWidgets()
    {
        // Dump strips indents, so each expected part is a run of consecutive lines with parents
        // and children written flat.
        string dump = Dump(Main);
        foreach (string part in new[] { "TopLeft (-640,360,0)\nTween\nPlayerInfo", "Left (-640,0,0)\nTween\nMenu", "ChatRoomRoot\nChatRoom",
            "CollectItemUI", "KuaFuActivity [inactive] (0,1000,0)", "JoyStick (180,180,0)\nBack sprite=joystick_bg",
            "SkillRoot sprite=skill_attack", "NoticeUI\nAutoEquipUI", "Templates [inactive]" })
            Assert.Contains(part, dump);
        Assert.Contains("GameWorld\nMain Camera", Dump("GameWorld"));
        // Escape on the main screen must leave it open.
        m_Game.Host.Execute("key Escape");
        Assert.NotNull(UIManager.GetUIByUIInfo(UIInfo.MainUI));
    }

    [Fact]
    public void HudEventsShowCloseSlideFadeAndLayTheScreenOut()
    {
        Fire(EEventType.Event_ShowAutoEquip);
        Assert.Contains("AutoEquipUI\nPanel sprite=auto_equip_bg\nEffect", Dump(Main + "/BottomRight"));
        Fire(EEventType.Event_CloseAutoEquip);
        // Closing both parks the widget at y -10000 and deactivates it; showing it again brings it
        // back.
        Assert.Contains("AutoEquipUI [inactive] (0,-10000,0)", Dump(Main + "/BottomRight"));
        Fire(EEventType.Event_CloseSkillRoot);
        Assert.Contains("SkillRoot [inactive] (0,-10000,0)", Dump(Main + "/BottomRight"));
        Fire(EEventType.Event_ShowSkillRoot);
        Assert.Contains("SkillRoot sprite=skill_attack", Dump(Main + "/BottomRight"));

        // Death slides the top-left tween to (-400,300,0) and fades the whole main panel to alpha
        // 0. Relive reverses both.
        Fire(EEventType.Event_MainPlayerDie);
        Assert.True(GfxLogicBrige.Instance.MainPlayerDie);
        Assert.Equal(new Vector3(-400, 300, 0), Pos(Main + "/TopLeft/Tween"));
        Assert.Equal(0f, GameObject.Find(Main).GetComponent<UIPanel>().alpha);
        Fire(EEventType.Event_MainPlayerRelive);
        Assert.False(GfxLogicBrige.Instance.MainPlayerDie);
        Assert.Equal(Vector3.zero, Pos(Main + "/TopLeft/Tween"));
        Assert.Equal(1f, GameObject.Find(Main).GetComponent<UIPanel>().alpha);
        // AutoEquipUI was closed above, yet relive leaves it active again.
        Assert.Contains("AutoEquipUI\nPanel", Dump(Main + "/BottomRight"));
        // After 0.1 s the bottom tween has left zero but not yet arrived. By 0.3 s it rests at
        // (0,-300,0), and the reset event brings it back to zero within 0.5 s.
        CEventManager.Instance.FireEvent(EEventType.Event_MoveSpecialForMainUI_CopyScene, 200);
        Engine.RunFor(0.1f);
        Assert.NotEqual(Vector3.zero, Pos(Main + "/Bottom/Tween"));
        Engine.RunFor(0.2f);
        Assert.Equal(new Vector3(0, -300, 0), Pos(Main + "/Bottom/Tween"));
        CEventManager.Instance.FireEvent(EEventType.Event_ResetSpecialForMainUITime, 100);
        Engine.RunFor(0.5f);
        Assert.Equal(Vector3.zero, Pos(Main + "/Bottom/Tween"));

        bool faded = false;
        // The callback passed with the fade-out event is run when the fade ends, which is what
        // faded records.
        CEventManager.Instance.FireEvent<Action>(EEventType.Event_MainUIMaskFaceOut, () => faded = true);
        Engine.RunFor(0.5f);
        Assert.True(faded);
        Assert.Equal(0f, GameObject.Find(Main).GetComponent<UIPanel>().alpha);
        Fire(EEventType.Event_MainUIMaskFaceIn);
        Assert.Equal(1f, GameObject.Find(Main).GetComponent<UIPanel>().alpha);

        // Showing the progress bar puts it straight under UI Root; hiding it returns it under the
        // main screen's Center.
        CEventManager.Instance.FireEvent(EEventType.Event_ShowProgressBar, true);
        Assert.NotNull(GameObject.Find("UI Root/ProgressBarUI"));
        CEventManager.Instance.FireEvent(EEventType.Event_ShowProgressBar, false);
        Assert.Contains("ProgressBarUI sprite=progress_bar", Dump(Main + "/Center"));

        Assert.Equal(new Vector3(0, -10000, 0), Pos(Main + "/Left/Tween/Menu"));
        // Sets function bit 57 in the byte array: 57 / 8 = 7 picks byte 7, and 57 % 8 = 1 sets its
        // second bit. After OpenFuncInit, both the menu and Center leave their parked place for
        // zero.
        GameManager.gameManager.PlayerDataPool.m_FunctionOpen[57 / 8] |= 1 << (57 % 8);
        CEventManager.Instance.FireEvent(EEventType.Event_OpenFuncInit, null);
        Assert.Equal(Vector3.zero, Pos(Main + "/Left/Tween/Menu"));
        Assert.Equal(Vector3.zero, Pos(Main + "/Center"));
    }

    [Fact]
    public void TheServersDeathSlidesTheHudOutAndLocksTheKeysUntilItsRelive()
    {
        Vector3 start = Player;
        // The death comes from the server as a packet, so the test runs frames until the client
        // has handled it.
        m_Game.Server.SendToAll(new GC_MainPlayerDie());
        TestServer.Until(() => { Engine.RunFrame(); return GfxLogicBrige.Instance.MainPlayerDie; });
        Engine.RunFor(0.6f);
        Assert.Equal(new Vector3(-400, 300, 0), Pos(Main + "/TopLeft/Tween"));
        // Holding W for a second must not move a dead player.
        m_Game.Host.Execute("key W 1");
        Assert.Equal(start, Player);
        m_Game.Server.SendToAll(new GC_MainPlayerRelive());
        TestServer.Until(() => { Engine.RunFrame(); return !GfxLogicBrige.Instance.MainPlayerDie; });
        Engine.RunFor(0.6f);
        Assert.Equal(Vector3.zero, Pos(Main + "/TopLeft/Tween"));
        m_Game.Host.Execute("key W 1");
        // After relive, the same key moves the player more than 2 units.
        Assert.True((Player - start).magnitude > 2f);
    }

    [Fact]
    public void SubPanelLoadersQueueCallbacksUntilThePanelIsThereThenAnswerAtOnce()
    {
        NewMianUIControlLogic main = ComponentFactory.Inst.GetComponent<NewMianUIControlLogic>(UIManager.GetUIByUIInfo(UIInfo.MainUI));
        // Calls the screen's non-public instance methods by name through reflection.
        Func<string, object[], object> call = (name, args) => typeof(NewMianUIControlLogic).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, args);
        int first = 0, second = 0, late = 0;
        GameObject panel = new GameObject("Loading");
        // The first callback for id 999 returns false and the second returns true. Neither runs
        // until InvokeLoadCallBack hands over the panel, which then runs each once.
        Assert.False((bool)call("AddCallBackFunc", new object[] { 999, (LoadCallBack)(go => first++) }));
        Assert.True((bool)call("AddCallBackFunc", new object[] { 999, (LoadCallBack)(go => second++) }));
        Assert.Equal(0, first + second);
        call("InvokeLoadCallBack", new object[] { 999, panel });
        Assert.Equal(1, first);
        Assert.Equal(1, second);
        GameObject skill = null;
        // SkillRoot already exists, so its callback runs during the call.
        main._OpenSkillRoot(go => { skill = go; late++; });
        Assert.Equal(1, late);
        Assert.Equal("SkillRoot", skill.name);
        GameObject chat = null;
        // Opening the chat room twice, the second time with a callback, gets the existing
        // ChatRoomRoot and never a second copy.
        main._OpenChatRoom();
        main._OpenChatRoom(go => chat = go);
        Assert.Same(GameObject.Find(Main + "/Left/Tween/ChatRoomRoot"), chat);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(Dump(Main + "/Left"), "ChatRoomRoot"));
    }

    [Fact]
    public void JoystickAndKeysMoveTheMainPlayerAndTheCameraKeysTurnAndZoom()
    {
        Vector3 start = Player;
        // The touch starts on the joystick at (180,180) and drags 80 up.
        m_Game.Host.Execute("touch down 180 180");
        m_Game.Host.Execute("touch move 180 260");
        Engine.RunFor(1f);
        Assert.True(JoyStickLogic.Instance().IsOnDragMove);
        Assert.Contains("Arrow sprite=joystick_arrow", Dump(Main + "/BottomLeft"));
        m_Game.Host.Execute("touch up 180 260");
        Engine.RunFor(0.2f);
        Vector3 moved = Player;
        // The player has moved more than 2 units after release and then stays put for the next
        // half second.
        Assert.True((moved - start).magnitude > 2f);
        Engine.RunFor(0.5f);
        Assert.Equal(moved, Player);

        m_Game.Host.Execute("key D 1");
        Assert.True((Player - moved).magnitude > 2f);

        GfxPlayerPrefsData.JoyStickSet = 0;
        Engine.RunFor(0.1f);
        // With the setting at 0 the joystick background is inactive, and setting 1 brings it back.
        Assert.Contains("Back [inactive] sprite=joystick_bg", Dump(Main + "/BottomLeft"));
        GfxPlayerPrefsData.JoyStickSet = 1;
        Engine.RunFor(0.1f);
        Assert.Contains("Back sprite=joystick_bg", Dump(Main + "/BottomLeft"));

        float far = (CameraPos - Player).magnitude;
        m_Game.Host.Execute("key X 1");
        // X zooms in by more than half a unit.
        Assert.True((CameraPos - Player).magnitude < far - 0.5f);
        Vector3 before = CameraPos;
        m_Game.Host.Execute("key Q 0.5");
        // Q turns the camera around the player, changing x while the height stays the same to two
        // decimals. R then raises it.
        Assert.NotEqual(before.x, CameraPos.x);
        Assert.Equal(before.y, CameraPos.y, 2);
        m_Game.Host.Execute("key R 0.5");
        Assert.True(CameraPos.y > before.y);
    }

    [Fact]
    public void GesturesTurnAndZoomTheCameraAndAClickOnTheGroundMovesThePlayerThere()
    {
        Engine.RunFor(0.6f);
        Vector3 player = Player, before = CameraPos;
        // A drag gesture turns the camera without moving the player.
        m_Game.Host.Execute("gesture drag 800 400 1000 400");
        Assert.Equal(player, Player);
        Assert.NotEqual(before.x, CameraPos.x);
        float far = (CameraPos - Player).magnitude;
        m_Game.Host.Execute("gesture pinch 150");
        // A pinch of 150 brings the camera more than 1 unit closer.
        Assert.True((CameraPos - Player).magnitude < far - 1f);
        Engine.RunFor(0.6f);

        m_Game.Host.Execute("gesture tap 640 450");
        Engine.RunFor(0.2f);
        // The tap sets the click marker on the ground at y 0. After 6 s the player stands on it,
        // more than 1 unit from where it started.
        Vector3 marker = GameObject.Find("GameWorld/ClickEffect").transform.position;
        Assert.Equal(0f, marker.y);
        Engine.RunFor(6f);
        Assert.True((Player - marker).magnitude < 0.01f);
        Assert.True((player - marker).magnitude > 1f);

        // A pinch right after another zooms as far as the first.
        float d0 = CameraLogic.Instance.Distance;
        m_Game.Host.Execute("gesture pinch -60 0.3");
        float d1 = CameraLogic.Instance.Distance;
        m_Game.Host.Execute("gesture pinch -60 1");
        // The second pinch's change in distance must equal the first's to within 0.01.
        Assert.Equal(d1 - d0, CameraLogic.Instance.Distance - d1, 0.01f);
        Engine.RunFor(0.6f);

        // A press on the joystick released while the keys drive it does not swallow the next click.
        Engine.KeyDown(KeyCode.W);
        m_Game.Host.Execute("touch down 180 180");
        m_Game.Host.Execute("touch up 180 180");
        Engine.KeyUp(KeyCode.W);
        Engine.RunFor(0.5f);
        m_Game.Host.Execute("gesture tap 640 450");
        Engine.RunFor(0.2f);
        // The marker moved, so the tap after the joystick press was handled.
        Assert.NotEqual(marker, GameObject.Find("GameWorld/ClickEffect").transform.position);
        Engine.RunFor(6f);
    }
}
