/// <summary>
/// The game's side of touch input: the joystick background follows the JoyStickSet setting when it
/// changes, and ReleaseTouch lets go of the stick.
/// </summary>
public partial class ProcessInput
{
    private int m_JoyStickSet = -1;

    public void Update()
    {
        int set = GfxPlayerPrefsData.JoyStickSet;
        if (set == m_JoyStickSet) return;
        m_JoyStickSet = set;
        GfxLogicBrige.GfxEventManager.FireEvent(set == 0 ? GfxEventType.Gfx_HideJoyStick : GfxEventType.Gfx_ShowJoyStick);
    }

    public void ReleaseTouch()
    {
        GfxLogicBrige.GfxEventManager.FireEvent(GfxEventType.Gfx_ReleaseJoyStick);
    }
}
