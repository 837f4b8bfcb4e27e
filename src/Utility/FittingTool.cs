using UnityEngine;

public static class FittingTool
{
    /// <summary>A colour packed as 0xRRGGBB (alpha 1).</summary>
    public static Color ConvetIntToColor(int value)
    {
        return new Color(((value >> 16) & 0xFF) / 255f, ((value >> 8) & 0xFF) / 255f, (value & 0xFF) / 255f, 1f);
    }
}
