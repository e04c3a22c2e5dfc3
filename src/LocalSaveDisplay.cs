/*
 * Shows a summary of a local save in a popup and raises Selected when its button is pressed. A
 * caller runs Localize for the fixed texts and UpdateDisplay with a save state. UpdateDisplay also
 * attaches the button listener, so the button raises nothing until it has run. OnDestroy detaches
 * that listener and clears subscribers.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class LocalSaveDisplay : MonoBehaviour
{
    public GameObject SaveInfoContainer;
    public Text NewSaveGameLabel;
    public Text SaveLabel;
    public Text LevelLabel;
    public ImageIgloo ExperienceSlider;
    public Text SaveTimeLabel;
    public Text SoftCurrencyLabel;
    public Text HardCurrencyLabel;
    public Text DescriptionLabel;
    public ButtonIgloo UseLocalSaveButton;

    public event Action Selected;
    
    protected void OnDestroy()
    {
        // This undoes the AddListener in UpdateDisplay.
        UseLocalSaveButton.onClick.RemoveListener(OnUseLocalSaveButtonPressed);
        Selected = null;
    }

    public void Localize()
    {
        SaveLabel.text = EAppStringId.GetString(EAppStringId.Save_Data_Popup_Last_Save);

        DescriptionLabel.text = EAppStringId.GetString(EAppStringId.Save_Data_Popup_Local_Save_Text);
        
        UseLocalSaveButton.SetLabelText(EAppStringId.GetString(EAppStringId.Save_Data_Popup_Use_Local_Save_Button));
    }

    public void UpdateDisplay(GenericSaveState aSaveState)
    {
        // This listener is attached here, not in a Unity callback, so Selected can only be raised
        // after UpdateDisplay runs.
        UseLocalSaveButton.onClick.AddListener(OnUseLocalSaveButtonPressed);
        
        // A user level of 0 is treated as no save: the details are hidden and a new-game label is
        // shown instead.
        if (aSaveState.UserLevel == 0)
        {
            SaveInfoContainer.SetActive(false);
            NewSaveGameLabel.gameObject.SetActive(true);
            NewSaveGameLabel.text = EAppStringId.GetString(EAppStringId.Save_Data_Popup_New_Game);
        }
        else
        {
            NewSaveGameLabel.gameObject.SetActive(false);
            DateTime dateTimeBegginning = TimeModule.UnixEpoch;
            CultureInfo currentCulture = LocalizationDriver.Instance.GetLanguage().ToCultureInfo();
            
            LevelLabel.text = aSaveState.UserLevel.ToString();
            ExperienceSlider.fillAmount = aSaveState.LevelProgression;
            SoftCurrencyLabel.text = LocalizationUtil.Format(aSaveState.SoftCurrency);
            HardCurrencyLabel.text = LocalizationUtil.Format(aSaveState.HardCurrency);
            // LastSaveTimestamp is read as milliseconds after TimeModule.UnixEpoch. For example,
            // 86,400,000 gives one day later. The result is shown in local time and formatted for
            // the active language's culture.
            SaveTimeLabel.text = dateTimeBegginning.AddMilliseconds(aSaveState.LastSaveTimestamp).ToLocalTime().ToString(currentCulture);
        }
    }

    private void OnUseLocalSaveButtonPressed()
    {
        Selected.Raise();
    }
}
