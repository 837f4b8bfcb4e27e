// Stand-in for NGUI's NGUIText: only its Alignment enum, which the game passes to its message box.
public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}
