/// <summary>
/// Checks on what the player types.
/// </summary>
public static class UITool
{
    private const string ForbiddenChars = " \u3000\t\r\n[]<>{}\\/|'\"`~!@#$%^&*()+=,.;:?";

    /// <summary>
    /// A role name: 2 to 14 width units (a CJK character counts 2, any other 1), with no blank,
    /// control character or punctuation.
    /// </summary>
    public static bool CanUseName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;
        int width = 0;
        foreach (char c in name)
        {
            if (char.IsControl(c) || ForbiddenChars.IndexOf(c) >= 0)
                return false;
            width += c > 0x2E7F ? 2 : 1;
        }
        return width >= 2 && width <= 14;
    }
}
