/// <summary>
/// String helpers used by the game's parsers.
/// </summary>
public static class StringExtension
{
    /// <summary>
    /// The part after the first aChar, e.g. "VEC3(1,2,3)" with '(' gives "1,2,3)"; the whole string
    /// when aChar is absent.
    /// </summary>
    public static string SubstringAfterChar(this string aValue, char aChar)
    {
        int lIndex = aValue.IndexOf(aChar);
        return lIndex < 0 ? aValue : aValue.Substring(lIndex + 1);
    }
}
