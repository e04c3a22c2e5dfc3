/*
 * Presents the game options. OnModelReady copies the volume, notification, cloud and language
 * settings into the controls, Localize sets every label, and OnStart fills the language dropdown.
 * The controller reads the sliders and toggles back when the close button is handled.
 * RegisterEvents wires the buttons to the controller and hides the help button in MAPA builds. The
 * controller also calls UpdateCloudSaveTimeLabel after a forced cloud save succeeds.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public partial class GameOptionsPopupView : BasePopupView
{
    #region Inspector
    // GAMEOBJECTS

    public Slider MusicSlider;
    public Slider SfxSlider;
    public Text MusicLabel;
    public Text SfxLabel;
    public Text ScreenModeLabel;
    public Text AspectRatioLabel;

    public Text LanguageLabel;
    public DropdownController LanguageDropdown;

    public Text NotificationsLabel;
    public Toggle NotificationsToggle;

    public Text AboutLabel;
    public ButtonIgloo AboutButton;

    public Text CreditsLabel;
    public ButtonIgloo CreditsButton;

    public Text HelpLabel;
    public ButtonIgloo HelpButton;

    public Text GiftLabel;
    public ButtonIgloo GiftButton;

    public Text GiftCodePopupTitleLabel;

    public ButtonIgloo GiftRedeemButton;
    public InputField GiftCodeInput;
    /// <summary>
    /// Cleared by Localize and set by the controller on a redeem or authentication failure.
    /// </summary>
    public Text GiftCodeErrorLabel;

    public ButtonIgloo GiftBackButton;

    /// <summary>
    /// Panel for entering a gift code; hidden by the controller on awake and shown by the gift
    /// button.
    /// </summary>
    public GameObject GiftCodePopup;

    public ButtonIgloo CloseButton;

    public Text CloudSaveLabel;
    public Toggle SyncCloudToggle;
    public ButtonIgloo SyncCloudButton;
    /// <summary>
    /// Filled by UpdateCloudSaveTimeLabel; empty when no successful save time is known.
    /// </summary>
    public Text LastSyncedTimeLabel;


    #endregion Inspector

    #region Member Variables

    #endregion Member Variables

    #region Unity Callbacks

    protected override void Destroy()
    {

    }

    #endregion Unity Callbacks


    private GameOptionsPopupController Controller
    {
        get
        {
            // Null when the controller is of another type.
            return mController as GameOptionsPopupController;
        }
    }

    #region BasePopupView Impl

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    public override void OnModelReady(BaseModel aModel)
    {
        MusicSlider.value = MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.MusicVolume;
        SfxSlider.value = MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.SfxVolume;
        NotificationsToggle.isOn = MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.IsNotifications;

        // The toggle mirrors the cloud manager's current state; the controller applies it back
        // only on close.
        SyncCloudToggle.isOn = MonoSingleton<CloudManager>.Instance.IsCloudSavingEnabled;
        // The language's integer value is passed as the index to select.
        LanguageDropdown.SelectIndex((int)MonoSingleton<LocalizationDriver>.Instance.Language);
        UpdateCloudSaveTimeLabel((long)MonoSingleton<CloudManager>.Instance.LastSuccessfulSaveTimestamp);
    }

    public override void OnModelUpdated(BaseModel aModel)
    {

    }

    protected override void Localize()
    {
        MusicLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_Music_Slider);
        SfxLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_FX_Slider);
        LanguageLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_Language_Label);
        NotificationsLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_Notifications_Label);
        AboutLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_About);
        CreditsLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_Credits);
        HelpLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_Help);
        GiftLabel.text = EUiStringId.GetString(EUiStringId.Coupon_Screen_Option_Button);
        CloudSaveLabel.text = EUiStringId.GetString(EUiStringId.Cloud_Save_Settings);
        GiftCodePopupTitleLabel.text = EUiStringId.GetString(EUiStringId.Coupon_Screen_Title);
        // The error text is cleared whenever labels are localized, so an old redeem error does not
        // carry over.
        GiftCodeErrorLabel.text = string.Empty;
        ScreenModeLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_HD_Label);
        AspectRatioLabel.text = EUiStringId.GetString(EUiStringId.Game_Option_Menu_Aspect_Ratio_Label);
    }

    protected override void OnStart()
    {
        // Cleared first so repeated starts do not duplicate options; each option carries its
        // ELanguage value.
        LanguageDropdown.Clear();
        LanguageDropdown.AddOption(EUiStringId.GetString(EUiStringId.Game_Option_Menu_English), (int)ELanguage.English);
        LanguageDropdown.AddOption(EUiStringId.GetString(EUiStringId.Game_Option_Menu_French), (int)ELanguage.French);
    }
    #endregion BasePopupView Impl

    #region BasePopupView Impl

    protected override void RegisterEvents()
    {
        // The sync button starts a forced cloud save through the controller.
        SyncCloudButton.onClick.AddListener(Controller.OnSyncCloudButtonPressed);
        CloseButton.onClick.AddListener(Controller.OnCloseButtonPressed);
        AboutButton.onClick.AddListener(Controller.OnAboutButtonPressed);
        CreditsButton.onClick.AddListener(Controller.OnCreditsButtonPressed);
        // In MAPA builds the help button is hidden and gets no listener; UnregisterEvents makes
        // the same check, so it removes only what was added.
        if (ConmanApplication.RELEASE_TYPE != EReleaseType.MAPA)
        {
            HelpButton.onClick.AddListener(Controller.OnHelpButtonPressed);
        }
        else
        {
            HelpButton.gameObject.SetActive(false);
        }
        GiftButton.onClick.AddListener(Controller.OnGiftButtonPressed);
        GiftBackButton.onClick.AddListener(Controller.OnGiftPopupBackButtonPressed);
        GiftRedeemButton.onClick.AddListener(Controller.OnRedeemGiftButtonPressed);
    }

    protected override void UnregisterEvents()
    {
        CloseButton.onClick.RemoveListener(Controller.OnCloseButtonPressed);
        AboutButton.onClick.RemoveListener(Controller.OnAboutButtonPressed);
        CreditsButton.onClick.RemoveListener(Controller.OnCreditsButtonPressed);
        if (ConmanApplication.RELEASE_TYPE != EReleaseType.MAPA)
        {
            HelpButton.onClick.RemoveListener(Controller.OnHelpButtonPressed);
        }
        GiftButton.onClick.RemoveListener(Controller.OnGiftButtonPressed);
        GiftBackButton.onClick.RemoveListener(Controller.OnGiftPopupBackButtonPressed);
        GiftRedeemButton.onClick.RemoveListener(Controller.OnRedeemGiftButtonPressed);
    }
    #endregion BasePopupView Impl

    public void UpdateCloudSaveTimeLabel(long aTimestampMilliSec)
    {
        // Zero is treated as no recorded save and leaves the label empty.
        if (aTimestampMilliSec == 0)  //invalid
        {
            LastSyncedTimeLabel.text = string.Empty;
        }
        else
        {
            // Otherwise the localized prefix is followed by the millisecond timestamp as formatted
            // by DateTimeUtil.
            LastSyncedTimeLabel.text = EUiStringId.GetString(EUiStringId.Cloud_Save_Last_Synced_Label) 
                + ": " + DateTimeUtil.ToLongPrettyString(aTimestampMilliSec);
        }
    }
}
