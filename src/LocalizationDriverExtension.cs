using System;
using allalor.localization.driver;
using allalor.localization.driver.messaging;

/// <summary>
/// Contains useful extension methods for the <see cref="LocalizationDriver"/> class.
/// </summary>
public static class LocalizationDriverExtension
{
    private const string NullLocalizationIdString = "NullLocalization";

    /// <summary>
    /// The language is held in a static field, so GetLanguage returns the enum default until
    /// ChangeLanguage is first called.
    /// </summary>
    private static ELanguage sActiveLanguage;
    
    static LocalizationDriverExtension()
    {

    }

    public static void ChangeLanguage(this LocalizationDriver aInstance, ELanguage aLanguage)
    {
        sActiveLanguage = aLanguage;
        // The culture is set before the driver's language code, so number and date formatting
        // match the new strings.
        LocalizationUtil.SetActiveCultureInfo(sActiveLanguage);
        allalor.localization.driver.LocalizationDriver.Instance.Language = sActiveLanguage.ToShortCode();
    }

    public static ELanguage GetLanguage(this LocalizationDriver aInstance)
    {
	    return sActiveLanguage;
    }
    
    /// <summary>
    /// Calls <see cref="LocalizationDriver.GetString(LocalizationId)"/> but falls back to a default value in case it is unable to resolve it.
    /// </summary>
    /// <param name="aInstance"> The instance. </param>
    /// <param name="aLocalizationId"> The localization identifier to resolve. </param>
    /// <returns> The resolved string, or a default string in case it is unable. </returns>
    public static string GetStringOrElse(this LocalizationDriver aInstance, LocalizationId aLocalizationId)
    {
        // A null id never reaches the driver and gets the bare placeholder instead.
        if (aLocalizationId == null)
        {
            return NullLocalizationIdString;
        }
        
        try
        {
            return aInstance.GetString(aLocalizationId);
        }
        catch (Exception)
        {
            // Any lookup failure yields the placeholder joined to the id's GUID, e.g.
            // "NullLocalization_" plus that GUID, so a missing string shows which one it was.
            return NullLocalizationIdString + "_" + aLocalizationId.stringGuid;
        }
    }
    
    /// <summary>
    /// Calls <see cref="LocalizationDriver.GetString(string, string)"/> but falls back to a default value in case it is unable to resolve it.
    /// </summary>
    /// <param name="aInstance"> The instance. </param>
    /// <param name="aSection"> The section of the string to resolve. </param>
    /// <param name="aGuid"> The GUID of the string to resolve. </param>
    /// <returns> The resolved string, or a default string in case it is unable. </returns>
    public static string GetStringOrElse(this LocalizationDriver aInstance, string aSection, string aGuid)
    {
        try
        {
            return aInstance.GetString(aSection, aGuid);
        }
        catch (Exception)
        {
            // On failure the GUID itself is shown in place of the text.
            return aGuid;
        }
    }
    
    public static void LoadLocalization(this LocalizationDriver aInstance)
    {
        // The given instance is ignored; the section always loads through the static singleton.
        LocalizationDriver.Instance.LoadSection("localization_section", null);
    }
}
