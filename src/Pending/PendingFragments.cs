// Placeholders for first-commit classes whose files are not in the build yet. Each issue that
// brings a file in (Shark/MissionManager.cs, XingYuRacingManager.cs, WeatherManager.cs) deletes
// its placeholder here. They hold only what GameManager.cs calls.

public class WeatherManager
{
    public void Init() { }
    public void FixedUpdate() { }
}

// UpAndRedPointManager.cs (not in the build yet) holds this enum; whoever brings that file in deletes it here.
public partial class UpAndRedPointManager
{
    public enum ESelectType { RedPoint, LevelMission, ItemMission }
}
/// <summary>XianShiMiaoSha2Enter.cs: the main screen's left region binds it (NewMianUIControlLogic.2.cs).</summary>
public class XianShiMiaoSha2Enter : ComponentBase { }

// Issue 9 (menus) reads these of issue 10-11's files (XianShiMiaoShaData.cs, UpAndRedPointManager's
// other half); the issue that brings them in deletes this block.
public class XianShiMiaoShaData
{
    public bool IsBought() { return false; }
}
public partial class PlayerData
{
    public XianShiMiaoShaData XianShiMiaoShaData = new XianShiMiaoShaData();
}
public partial class UpAndRedPointManager
{
    /// <summary>The open-server rank has something to claim.</summary>
    public bool CheckKaiFuPaiHang() { return false; }
    public readonly System.Collections.Generic.List<int> UpAndRedPointList = new System.Collections.Generic.List<int>();
}
