/*
 * Runs the game options popup. While it is open it disables camera control, pauses the convention
 * and listens for gift code failures, and Destroy undoes all three. Closing applies the cloud
 * toggle and writes the sliders and notification toggle into the saved user settings. Other
 * buttons open sub-popups, toggle the gift code panel, or redeem a code after authenticating. The
 * sync button forces a cloud save behind a blocking wait popup until the upload reports back.
 */
using MiveDor;
using BelmeZa;
using UnityEngine;
using Snowstorm.Serialization.Json;

[RequireComponent(typeof(GameOptionsPopupView))]
public partial class GameOptionsPopupController : BasePopupController
{

    #region Member Variables

    /// <summary>
    /// Wait popup shown during a forced cloud save; captured when it opens so OnCloudSaveCompleted
    /// can close it.
    /// </summary>
    private GenericMessagePopupController mCloudSyncincPopupController;

    #endregion Member Variables

    #region Unity Callbacks

    protected override void Destroy()
    {
        CameraUtil.EnableCameraControl();
        MonoSingleton<ConventionModule>.Instance.ResumeConvention();
        // Unsubscribing stops CouponManager from calling into this popup's view after it is gone.
        CouponManager.instance.OnRedeemFailure -= Instance_OnRedeemFailure;
        base.Destroy();
    }

    #endregion Unity Callbacks

    #region BasePopupController Impl

    protected override void OnAwake()
    {
        base.OnAwake();
        CameraUtil.DisableCameraControl();
        MonoSingleton<ConventionModule>.Instance.PauseConvention();
        // The gift code panel starts hidden; the gift and back buttons toggle it.
        View.GiftCodePopup.SetActive(false);
        CouponManager.instance.OnRedeemFailure += Instance_OnRedeemFailure;
    }

    #endregion BasePopupController Impl

    void Instance_OnRedeemFailure(string giftCodeID, string error)
    {
        // The coupon error text is shown as is, replacing any earlier message.
        View.GiftCodeErrorLabel.text = error;
    }

    private GameOptionsPopupView View
    {
        get
        {
            return (GameOptionsPopupView)mView;
        }
    }

    #region Event Callbacks

    public void OnSyncCloudButtonPressed() {
        DisplayCloudSyncPopup();
    }

    public void OnCloseButtonPressed()
    {
        // Cloud saving is switched first so UpdateCloudSyncing below records the state just
        // chosen.
        if (View.SyncCloudToggle.isOn)
            MonoSingleton<CloudManager>.Instance.EnableCloudSave();
        else
            MonoSingleton<CloudManager>.Instance.DisableCloudSave();

        var view = (GameOptionsPopupView) mView;
        MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.MusicVolume = view.MusicSlider.value;
        MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.SfxVolume = view.SfxSlider.value;
        MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.IsNotifications = view.NotificationsToggle.isOn;
        MonoSingleton<SaveModule>.Instance.UserSettings.UpdateCloudSyncing(MonoSingleton<CloudManager>.Instance.IsCloudSavingEnabled);
        MonoSingleton<SaveModule>.Instance.UserSettings.Save();
        // Turning notifications off also clears pending local notifications; turning them on
        // schedules nothing here.
        if (!view.NotificationsToggle.isOn) LocalNotificationModule.Clear();

        ClosePopup(EPopupResponse.Accept);
    }

    public void OnAboutButtonPressed()
    {
        MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.PopupGameOptionsAbout);
    }

    public void OnCreditsButtonPressed()
    {
        MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.PopupGameOptionsCredits);
    }

    public void OnHelpButtonPressed()
    {
        MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.PopupGameOptionsHelp);
    }

    public void OnGiftButtonPressed()
    {
        View.GiftCodePopup.SetActive(true);
    }

    public void OnGiftPopupBackButtonPressed()
    {
        View.GiftCodePopup.SetActive(false);
    }

    public void OnRedeemGiftButtonPressed()
    {
        // The code is redeemed only after authentication succeeds; a redeem failure reaches the
        // error label through Instance_OnRedeemFailure.
        GameSparksCloudController.Authenticate((success) => {
            if(success)
            {
                CouponManager.instance.RedeemGiftCode(View.GiftCodeInput.text);
            }
            else
            {
                // This message is fixed English text, unlike the localized labels.
                View.GiftCodeErrorLabel.text = "Unable To Authenticate User.";
            }
        }, null);
    }

    #endregion Event Callbacks

    private void DisplayCloudSyncPopup()
    {
        const string titleEnglish = "Saving to Cloud...";
        const string titleFrench = "Sauvegarde infonuagique...";

        var language = MonoSingleton<LocalizationDriver>.Instance.Language;
        // Any language other than English gets the French text.
        var text =  language == ELanguage.English ?  titleEnglish : titleFrench;
        // The close and accept buttons are hidden, so the popup stays until OnCloudSaveCompleted
        // closes it; the save starts only once the popup has opened.
        var popupInfo = new GenericMessagePopupData
        {
            TitleText = EAppStringId.GetString(EAppStringId.Cloud_Warning_Please_Wait),
            MessageText = text,
            ScreenLoadedCallback = OnSaveStateSyncingPopupOpened,
            IsCloseButtonHidden = true,
            IsAcceptButtonHidden = true
        };
        MonoSingleton<PopupManager>.Instance.ShowPopup(popupInfo);
    }

    private void OnSaveStateSyncingPopupOpened(UIScreen aUiScreen)
    {
        mCloudSyncincPopupController = aUiScreen.GetComponent<GenericMessagePopupController>();
        // The upload is the JSON of the active save state joined to the collectible module's last
        // saved JSON by ";;;".
        var gameDataJson = Json.ToJson(MonoSingleton<SaveModule>.Instance.ActiveSaveState, false, true);
        var datePlayedJson = MonoSingleton<CollectibleModule>.Instance.LastSavedJson;
        var combinedJson = gameDataJson + ";;;" + datePlayedJson;
        // OnCloudSaveCompleted receives whether the upload succeeded.
        MonoSingleton<CloudManager>.Instance.ForceSaveToCloud(0, combinedJson, OnCloudSaveCompleted);
    }

    private void OnCloudSaveCompleted(bool aIsSuccess)
    {
        // Null if the opened screen had no GenericMessagePopupController.
        if (mCloudSyncincPopupController != null)
        {
            mCloudSyncincPopupController.ClosePopup();
        }

        if (aIsSuccess)
        {
            // On success the last-synced label is refreshed from the cloud manager's timestamp; on
            // failure an error popup is shown instead.
            View.UpdateCloudSaveTimeLabel((long)MonoSingleton<CloudManager>.Instance.LastSuccessfulSaveTimestamp);
        }
        else
        {
            DisplayCloudSaveFailedPopup();
        }
    }

    private static void DisplayCloudSaveFailedPopup()
    {
        const string englishTitle = "Error";
        const string englishText = "Your game could not be saved on the Cloud.";
        const string frenchTitle = "Erreur";
        const string frenchText = "Votre partie n'a pu être sauvegardée sur le Cloud";

        var language = MonoSingleton<LocalizationDriver>.Instance.Language;
        // As with the wait popup, only English is checked; any other language gets French.
        var title = language == ELanguage.English ? englishTitle : frenchTitle;
        var text = language == ELanguage.English ? englishText : frenchText;
        var popupInfo = new GenericMessagePopupData
        {
            TitleText = title,
            MessageText = text,
            ButtonText = EUiStringId.GetString(EUiStringId.General_Button_Okay)
        };
        MonoSingleton<PopupManager>.Instance.ShowPopup(popupInfo);
    }

    public void OnEveryplayButtonTapped() {
        MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.PopupEveryplay);
    }
}
