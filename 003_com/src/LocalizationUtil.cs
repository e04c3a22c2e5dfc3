using System.Globalization;

/// <summary>
/// Formats numbers in the active language's culture, which follows the game language.
/// </summary>
public static partial class LocalizationUtil
{
    private static CultureInfo sActiveCultureInfo = CultureInfo.GetCultureInfo("en-US");

    /// <summary>
    /// Numbers formatted here follow the language from now on.
    /// </summary>
    public static void SetActiveCultureInfo(ELanguage aLanguage)
    {
        sActiveCultureInfo = aLanguage.ToCultureInfo();
    }

    /// <summary>
    /// Digits grouped by thousands with the given number of decimals: 12345.678 with 1 gives
    /// "12,345.7" in English and "12 345,7" in French.
    /// </summary>
    public static string Format(double aValue, int aDecimals = 0)
    {
        return aValue.ToString("N" + aDecimals, sActiveCultureInfo);
    }

    /// <summary>
    /// Puts aValue in place of the "[x]" marker of a localized text: "Level [x]" with "5" gives
    /// "Level 5".
    /// </summary>
    public static string ReplaceStringInString(string aText, string aValue)
    {
        return aText.Replace("[x]", aValue);
    }
}
