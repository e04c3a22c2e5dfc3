using UnityEngine;
using UnityEngine.UI;
using System.Globalization;
using BelmeZa;
using BelmeZa.Core;
using BelmeZa.CommonInterface;

/// <summary>
/// The view registers for per-frame updates to keep the recording indicator in sync, and
/// unregisters in Destroy.
/// </summary>
public partial class GameOptionsPopupView : BasePopupView, IUpdatable
{
    private const string LabelStringFormat = "{0:0}%";
   
    public Text PlayerIDLabel;
    
    public Text TitleLabel;
    // The members between "#if GAME_OPTIONS_POPUP_VIEW_2" and "#endif" stand also in GameOptionsPopupView.cs, whose copy is built.
#if GAME_OPTIONS_POPUP_VIEW_2
    public ButtonIgloo CloseButton;
    
    public Text MusicLabel;
    public SliderIgloo MusicSlider;
#endif
    public Text MusicValueLabel;
    
#if GAME_OPTIONS_POPUP_VIEW_2
    public Text SfxLabel;
    public SliderIgloo SfxSlider;
#endif
    public Text SfxValueLabel;
    
#if GAME_OPTIONS_POPUP_VIEW_2
    public ToggleIgloo NotificationsToggle;
    public Text NotificationsLabel;
    
    public ToggleIgloo SyncCloudToggle;
#endif
    public Text SyncCloudLabel;
    public Text SyncCloudWarningLabel;
    public Text SyncCloudTimeLabel;
#if GAME_OPTIONS_POPUP_VIEW_2
    public ButtonIgloo SyncCloudButton;
    
    public ButtonIgloo AboutButton;
    public ButtonIgloo CreditsButton;
    public ButtonIgloo HelpButton;
#endif
    
    public ButtonIgloo EveryPlayButton;
    public RecordingFeedback RecordingFeedback;

#if GAME_OPTIONS_POPUP_VIEW_2
    public GameObject GiftCodePopup;
    public InputField GiftCodeInput;
    public Text GiftCodeErrorLabel;
#endif

    private bool mIsCloudEnabledWhenOpened;

#if GAME_OPTIONS_POPUP_VIEW_2
    protected override void Destroy()
    {
        // The update manager may already be torn down on shutdown, so unregistering is skipped
        // then.
        if (MonoSingleton<UpdateManager>.IsInstantiated)
        {
            MonoSingleton<UpdateManager>.Instance.Unregister(this);
        }
    }

    private new GameOptionsPopupController Controller
    {
        get { return (GameOptionsPopupController) mController; }
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    public override void OnModelReady(BaseModel aModel)
    {
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
    }
#endif

    #region LOCALIZATION

#if GAME_OPTIONS_POPUP_VIEW_2
    protected override void Localize()
    {
        TitleLabel.text = EUiStringId.GetString(EUiStringId.Options_Title);
        MusicLabel.text = EUiStringId.GetString(EUiStringId.Options_Music);
        SfxLabel.text = EUiStringId.GetString(EUiStringId.Options_Sfx);
        SyncCloudLabel.text = EAppStringId.GetString(EAppStringId.Ui_Settings_Allow_Sync);
        SyncCloudWarningLabel.text = EAppStringId.GetString(EAppStringId.Cloud_Warning_Popup_Next_Session);
        NotificationsLabel.text = EUiStringId.GetString(EUiStringId.Ui_Options_Notifications);
        SyncCloudButton.SetLabelText(EAppStringId.GetString(EAppStringId.Ui_Settings_Upload_Save_To_Cloud_Button));
        AboutButton.SetLabelText(EUiStringId.GetString(EUiStringId.Game_Option_Menu_About));
        CreditsButton.SetLabelText(EUiStringId.GetString(EUiStringId.Game_Option_Menu_Credits));
        HelpButton.SetLabelText(EUiStringId.GetString(EUiStringId.Game_Option_Menu_Help));
    }
#endif

    #endregion // LOCALIZATION

#if GAME_OPTIONS_POPUP_VIEW_2
    protected override void OnStart()
    {
        // The cloud setting is captured when the popup opens. The toggle only drives the warning
        // label here and never changes CloudManager.
        mIsCloudEnabledWhenOpened = MonoSingleton<CloudManager>.Instance.IsCloudSavingEnabled;
        SyncCloudWarningLabel.gameObject.SetActive(false);
        
        SyncCloudToggle.isOn = mIsCloudEnabledWhenOpened;

        // The warning shows only when cloud saving is on during a temporary shutdown.
        if (mIsCloudEnabledWhenOpened && MonoSingleton<CloudManager>.Instance.IsTemporaryShutDown)
        {
            SyncCloudWarningLabel.gameObject.SetActive(true);
        }

        // The slider value is set before the listeners react, and its label is formatted as a
        // percentage, for example 0.756 reads "76%".
        MusicSlider.value = MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.MusicVolume;
        MusicValueLabel.text = string.Format(LabelStringFormat, (MusicSlider.value * 100));

        SfxSlider.value = MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.SfxVolume;
        SfxValueLabel.text = string.Format(LabelStringFormat, (SfxSlider.value * 100));

        NotificationsToggle.isOn = MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.IsNotifications;

        GiftCodeErrorLabel.text = string.Empty;

        // The player id label fills in asynchronously and is left empty if authentication fails.
        GameSparksCloudController.Authenticate(success =>
        {
            if (success)
            {
                PlayerIDLabel.text = "Playerid: " + GameSparks.Core.GS.GSPlatform.UserId;
            }
            else
            {
                PlayerIDLabel.text = string.Empty;
            }
        });

        UpdateCloudSaveTimeLabel(MonoSingleton<CloudManager>.Instance.LastSuccessfulSaveTimestamp);
        RecordingFeedback.Hide();
        MonoSingleton<UpdateManager>.Instance.Register(this);
    }
#endif

    private void OnGameSparksAuthenticated(string s)
    {
    }

	#region SIGNALS

#if GAME_OPTIONS_POPUP_VIEW_2
	protected override void RegisterEvents()
	{
        SyncCloudButton.onClick.AddListener(Controller.OnSyncCloudButtonPressed);
        CloseButton.onClick.AddListener(Controller.OnCloseButtonPressed);
        AboutButton.onClick.AddListener(Controller.OnAboutButtonPressed);
        CreditsButton.onClick.AddListener(Controller.OnCreditsButtonPressed);
        HelpButton.onClick.AddListener(Controller.OnHelpButtonPressed);
        MusicSlider.onValueChanged.AddListener(OnMusicValueChanged);
        SfxSlider.onValueChanged.AddListener(OnSfxValueChanged);
        SyncCloudToggle.onValueChanged.AddListener(OnSyncCloudToggleChanged);
    }

	protected override void UnregisterEvents()
	{
        SyncCloudButton.onClick.RemoveListener(Controller.OnSyncCloudButtonPressed);
        CloseButton.onClick.RemoveListener(Controller.OnCloseButtonPressed);
        AboutButton.onClick.RemoveListener(Controller.OnAboutButtonPressed);
        CreditsButton.onClick.RemoveListener(Controller.OnCreditsButtonPressed);
        HelpButton.onClick.RemoveListener(Controller.OnHelpButtonPressed);
        MusicSlider.onValueChanged.RemoveListener(OnMusicValueChanged);
        SfxSlider.onValueChanged.RemoveListener(OnSfxValueChanged);
        SyncCloudToggle.onValueChanged.RemoveListener(OnSyncCloudToggleChanged);
    }
#endif

	#endregion // SIGNALS
    
    private void OnMusicValueChanged(float aValue)
    {
		MusicValueLabel.text = string.Format(LabelStringFormat, (aValue * 100));
        ConManAudioManager.Instance.SetMusicVolume(aValue);
    }
    
    private void OnSfxValueChanged(float aValue)
    {
		SfxValueLabel.text = string.Format(LabelStringFormat, (aValue * 100));
        ConManAudioManager.Instance.SetSfxVolume(aValue);
    }
    
    private void OnSyncCloudToggleChanged(bool aIsOn)
    {
        // The warning tracks the toggle only while the cloud is temporarily shut down.
        if (MonoSingleton<CloudManager>.Instance.IsTemporaryShutDown)
        {
            SyncCloudWarningLabel.gameObject.SetActive(aIsOn);
        }
    }

#if GAME_OPTIONS_POPUP_VIEW_2
    /// <summary>
    /// The timestamp is in milliseconds since the Unix epoch. Zero or a negative value means no
    /// cloud save exists.
    /// </summary>
    public void UpdateCloudSaveTimeLabel(double aTimestamp)
    {
        if (aTimestamp <= 0)
        {
            SyncCloudTimeLabel.text = EAppStringId.GetString(EAppStringId.Ui_Settings_No_Cloud_Data);
            return;
        }
        CultureInfo culture = MonoSingleton<LocalizationDriver>.Instance.Language.ToCultureInfo();
        // The time is converted to local time and formatted with the current game language's
        // culture.
        SyncCloudTimeLabel.text = TimeModule.UnixEpoch.AddMilliseconds(aTimestamp).ToLocalTime().ToString(culture);
    }
#endif

    private void RefreshRecordingFeedback()
    {
        // Support and recording state are polled every frame rather than pushed by events.
        EveryPlayButton.interactable = MonoSingleton<EveryplayModule>.Instance.IsEveryplaySupported;

        if (MonoSingleton<EveryplayModule>.Instance.Controller.IsRecording)
        {
            RecordingFeedback.Show();
        }
        else
        {
            RecordingFeedback.Hide();
        }
    }

    #region UPDATES

    public void OnUpdate()
    {
        RefreshRecordingFeedback();
    }

    #endregion // UPDATES
}
