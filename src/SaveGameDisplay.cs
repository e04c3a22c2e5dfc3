/*
 * Shows a summary of one save state. Localize chooses the cloud or local caption, and
 * UpdateDisplay fills in level, progress, save time and both currency amounts.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class SaveGameDisplay : MonoBehaviour
{
  public Text LevelLabel;
  public ImageIgloo ExperienceSlider;
  public Text LastSaveLabel;
  public Text SaveTimeLabel;
  public Text SoftCurrencyLabel;
  public Text HardCurrencyLabel;

  public void Localize(bool aIsCloudSave)
  {
    LastSaveLabel.text = !aIsCloudSave ? EAppStringId.GetString(EAppStringId.Save_Data_Popup_Local_Save) : EAppStringId.GetString(EAppStringId.Save_Data_Popup_Cloud_Save);
  }

  public void UpdateDisplay(GenericSaveState aSaveState)
  {
    var unixEpoch = TimeModule.UnixEpoch;
    var culture = MonoSingleton<LocalizationDriver>.Instance.Language.ToCultureInfo();

    LevelLabel.text = aSaveState.UserLevel.ToString();
    // LevelProgression is used directly as the image fill amount, which Unity treats as a 0 to 1
    // fraction.
    ExperienceSlider.fillAmount = aSaveState.LevelProgression;
    // The timestamp is treated as milliseconds after TimeModule.UnixEpoch. It is converted to
    // local time and formatted with the culture of the current language, so a value of 1000 gives
    // one second past the epoch.
    SaveTimeLabel.text = unixEpoch.AddMilliseconds(aSaveState.LastSaveTimestamp).ToLocalTime().ToString(culture);
    SoftCurrencyLabel.text = LocalizationUtil.Format(aSaveState.SoftCurrency);
    HardCurrencyLabel.text = LocalizationUtil.Format(aSaveState.HardCurrency);
  }
}
