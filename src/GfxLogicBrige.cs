using UnityEngine;

/// <summary>
/// The bridge between the game logic and the graphics side.
/// </summary>
public class GfxLogicBrige
{
    private static readonly GfxLogicBrige m_sInstance = new GfxLogicBrige();

    public static GfxLogicBrige Instance { get { return m_sInstance; } }

    public string GameVersion { get { return Application.version; } }
}
