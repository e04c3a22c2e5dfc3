using System;
using System.Globalization;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

/// <summary>
/// Reads an ELanguage's LanguageAttribute: its culture, the short code the localization tables and
/// bundles are named with, and the matching device language.
/// </summary>
public static class ELanguageExtension
{
    /// <summary>
    /// The culture code without its region: "en-US" gives "en".
    /// </summary>
    public static string ToShortCode(this ELanguage aLanguage)
    {
        return aLanguage.GetAttributeExt<LanguageAttribute>().CultureCode.Split('-')[0];
    }

    public static CultureInfo ToCultureInfo(this ELanguage aLanguage)
    {
        return CultureInfo.GetCultureInfo(aLanguage.GetAttributeExt<LanguageAttribute>().CultureCode);
    }

    public static SystemLanguage ToSystemLanguage(this ELanguage aLanguage)
    {
        return aLanguage.GetAttributeExt<LanguageAttribute>().SystemLanguage;
    }

    /// <summary>
    /// The game language for a device language; languages the game lacks fall back to English.
    /// </summary>
    public static ELanguage FromSystemLanguage(SystemLanguage aSystemLanguage)
    {
        foreach (ELanguage language in Enum.GetValues(typeof(ELanguage)))
        {
            if (language.ToSystemLanguage() == aSystemLanguage)
            {
                return language;
            }
        }
        return ELanguage.English;
    }
}
