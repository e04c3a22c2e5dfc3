/// <summary>
/// Names of the sections of the localization tables (LocalizationId.sectionName).
/// </summary>
public static class ELocalizationSection
{
    public const string App = "App";
    public const string Attendees = "Attendees";
    public const string Banner = "Banner";
    public const string Collectible = "Collectible";
    public const string Default = "Default";
    public const string Ui = "Ui";
    public const string Vip = "Vip";
}
