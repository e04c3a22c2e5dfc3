using System;
using allalor.localization.driver.messaging;
using BelmeZa;

/// <summary>
/// The game's side of the localization driver: a behaviour singleton (on the manager object) that
/// gives the game its language as an ELanguage and reads the strings of the shared driver
/// (allalor.localization.driver.LocalizationDriver), which holds the loaded sections.
/// </summary>
public class LocalizationDriver : MonoSingleton<LocalizationDriver>
{
    private static allalor.localization.driver.LocalizationDriver Driver
    {
        get { return allalor.localization.driver.LocalizationDriver.Instance; }
    }

    /// <summary>
    /// The language last set with ChangeLanguage (English before that).
    /// </summary>
    public ELanguage Language
    {
        get { return this.GetLanguage(); }
    }

    public string GetString(LocalizationId aLocalizationId)
    {
        return Driver.GetString(aLocalizationId);
    }

    public string GetString(string aSectionName, string aStringGuid)
    {
        return Driver.GetString(aSectionName, aStringGuid);
    }

    public void LoadSection(string aSectionName, Action<bool> aOnLoadComplete)
    {
        Driver.LoadSection(aSectionName, aOnLoadComplete);
    }
}
