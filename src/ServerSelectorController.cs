/*
 * Drives a settings screen with several actions: cycle the active server and the language, toggle
 * detailed logs, and clear local asset bundles, templates, save states or user settings. The play
 * button raises ServerSelectorClosed with this controller. Destroy drops every subscriber to that
 * event.
 */
using System;
using System.IO;
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(ServerSelectorView))]
public class ServerSelectorController : BaseController<ServerSelectorView>
{
  public LocalizationConfiguration LocalizationConfiguration;
  public ServerMap ServerMap;

  int mLanguageIndex;

  public event Action<ServerSelectorController> ServerSelectorClosed;

  protected override void Destroy()
  {
    ServerSelectorClosed = null;
  }

  protected override void OnStart()
  {
    View.UpdateServerNameLabelText(ServerMap.ActiveServer.m_Name);
    View.UpdateLanguageLabelText(MonoSingleton<LocalizationDriver>.Instance.Language.ToString());

    var languages = LocalizationConfiguration.m_AvailableLanguages;

    // Starts the cycle at the configured default language, so the first language click moves to
    // the entry after it. If the default is not in the list, the index stays 0. The label, by
    // contrast, shows the driver's current language.
    for (int i = languages.Count, j = 0; j < i; j++)
    {
      if (languages[j] != LocalizationConfiguration.m_DefaultLanguage)
      {
        continue;
      }

      mLanguageIndex = j;
      break;
    }
  }

  public void OnPlayButtonClicked()
  {
    if (ServerSelectorClosed != null)
    {
      ServerSelectorClosed(this);
    }
  }

  public void OnChangeServerButtonClicked()
  {
    ServerMap.SwitchToNextServer();
    View.UpdateServerNameLabelText(ServerMap.ActiveServer.m_Name);
  }

  public void OnToggleDetailedLogsButtonClicked()
  {
    LogCategory.ToggleDetailedLogs();
    View.UpdateDetailedLogsButtonColor();
  }

  public void OnChangeLanguageButtonClicked()
  {
    // Wraps around the list. For example, with 3 languages an index of 2 becomes 3 and then resets
    // to 0.
    mLanguageIndex++;

    if (mLanguageIndex == LocalizationConfiguration.m_AvailableLanguages.Count)
    {
      mLanguageIndex = 0;
    }

    var language = LocalizationConfiguration.m_AvailableLanguages[mLanguageIndex];
    // Updates the label before telling the driver to switch language.
    View.UpdateLanguageLabelText(language.ToSystemLanguage().ToString());
    MonoSingleton<LocalizationDriver>.Instance.ChangeLanguage(language);
  }

  public void OnClearAssetBundlesButtonClicked()
  {
    // Deletes the SavedAssets directory recursively and then a single file. Every exception is
    // swallowed. If the directory is absent, Directory.Delete throws first, so the file deletion
    // is skipped.
    try
    {
      var baseResourceLoaderPath = Path.Combine(UnityEngine.Application.persistentDataPath, "SavedAssets");
      Directory.Delete(baseResourceLoaderPath, true);

      baseResourceLoaderPath = Path.Combine(UnityEngine.Application.persistentDataPath, "ResourcesLoader_Qu.svg");
      File.Delete(baseResourceLoaderPath);
    }
    catch
    {
    }
  }

  public void OnClearTemplatesButtonClicked()
  {
    MonoSingleton<TemplateManager>.Instance.ClearLocalTemplates();
  }

  public void OnClearSaveStatesButtonClicked()
  {
    MonoSingleton<SaveModule>.Instance.ClearSaveStates();
  }

  public void OnClearSettingsButtonClicked()
  {
    MonoSingleton<SaveModule>.Instance.UserSettings.ClearUserSettings();
  }
}
