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
