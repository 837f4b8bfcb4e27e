namespace Games.GlobalDefine
{
    /// <summary>
    /// The engine layers the game draws on.
    /// </summary>
    public enum GameLayerMask
    {
        LayerMask3DUI = 12,
    }
}
