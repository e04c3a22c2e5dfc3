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

    /// <summary>
    /// The label of a booth type, from the Ui section; empty for a type without a label (None, Generic).
    /// </summary>
    public static string GetLocalizedBoothType(EBoothType aBoothType)
    {
        switch (aBoothType)
        {
            case EBoothType.Food:
                return EUiStringId.GetString(EUiStringId.Booth_Food_Label);
            case EBoothType.GarbageBin:
                return EUiStringId.GetString(EUiStringId.Booth_Garbage_Label);
            case EBoothType.Toilet:
                return EUiStringId.GetString(EUiStringId.Booth_Toilet_Label);
            case EBoothType.Vip:
                return EUiStringId.GetString(EUiStringId.Booth_Vip_Label);
            case EBoothType.Decoration:
                return EUiStringId.GetString(EUiStringId.Booth_Deco_Label);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The label of a booth theme, from the Ui section; empty for a theme without a label (Superfans, None).
    /// </summary>
    public static string GetLocalizedBoothTheme(EBoothTheme aBoothTheme)
    {
        switch (aBoothTheme)
        {
            case EBoothTheme.Exhibitor:
                return EUiStringId.GetString(EUiStringId.Booth_Exhibitor_Label);
            case EBoothTheme.Fantasy:
                return EUiStringId.GetString(EUiStringId.Booth_Fantasy_Label);
            case EBoothTheme.SciFi:
                return EUiStringId.GetString(EUiStringId.Booth_Scifi_Label);
            case EBoothTheme.Supers:
                return EUiStringId.GetString(EUiStringId.Booth_Supers_Label);
            case EBoothTheme.Horror:
                return EUiStringId.GetString(EUiStringId.Booth_Horror_Label);
            case EBoothTheme.Vip:
                return EUiStringId.GetString(EUiStringId.Booth_Vip_Label);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// The name of a superfan rarity, from the Ui section; empty for None.
    /// </summary>
    public static string GetLocalizedSuperfanRarity(ESuperfanRarity aRarity)
    {
        switch (aRarity)
        {
            case ESuperfanRarity.Common:
                return EUiStringId.GetString(EUiStringId.Superfans_Quality_Common);
            case ESuperfanRarity.Rare:
                return EUiStringId.GetString(EUiStringId.Superfans_Quality_Rare);
            case ESuperfanRarity.Legendary:
                return EUiStringId.GetString(EUiStringId.Superfans_Quality_Legendary);
            default:
                return string.Empty;
        }
    }
}
