/// <summary>The wing part of the red-dot manager: the wing upgrade/break dot.</summary>
public partial class UpAndRedPointManager
{
    /// <summary>The wing button's dot: an upgrade or break can be paid, or a new look can be unlocked.</summary>
    public bool WingRedPoint { get; private set; }

    public void CheckWingLevelUp()
    {
        WingData wing = GameManager.gameManager.PlayerDataPool.WingData;
        WingRedPoint = wing.CheckWingBreakBtnHint() || wing.CheckUnLockWingBtnHint();
    }
}
