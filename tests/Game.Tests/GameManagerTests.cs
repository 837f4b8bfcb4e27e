/*
 * Runs the player as a separate process on the android platform with a fresh data directory, feeds
 * it a script of waits, key presses, dumps and clicks on the message box, and checks the printed
 * output. Dispose removes the directories the test made.
 */
using System;
using Xunit;

/// <summary>
/// GameManager as UnityInvoke builds it, run from the player.
/// </summary>
public class GameManagerTests : IDisposable
{
    private const string Box = "UI Root/MessageUIRoot/MessageBoxUI";

    public void Dispose() { PlayerProcess.RemoveDirs(); }

    [Fact]
    public void BackKeyOpensTheExitBoxCancelClosesItOkQuits()
    {
        string output = PlayerProcess.Run("--platform android --data " + PlayerProcess.NewDir(),
            "wait 5\nkey Escape\nwait 0.1\ndump " + Box + "\nclick " + Box + "/CancelButton\nwait 0.1\nlog\nkey Escape\nwait 0.1\nclick " + Box + "/OKButton\nwait 0.5\nlog\n");
        Assert.Contains("确定要退出游戏吗？", output);
        Assert.Contains("UIManager: closed UI 9001", output);
        Assert.Contains("ChanConnector: exit game", output);
    }
}
