/*
 * Runs the title screen: it starts loading, reacts to the outcome and hands off to the game.
 * OnReadyToLoad applies the saved music and effects volumes and loads the music, effects and voice
 * sound banks in turn. It then starts the model's loading, and the model reports back through
 * LoadingCompleted. Success launches the game, while failure codes show a popup whose closing
 * restarts loading, so errors lead to retries. A static chain of local-save and cloud-save popups
 * ends in loading slot 0 and launching the convention once the save state is loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using BelmeZa;

//-----------------------------------------------------------------------------
[RequireComponent(typeof(TitleView))]
public class TitleController : BaseController<TitleModel, TitleView> 
{
    /// <summary>
    /// Set by the save states button and never cleared here; when it is set, a successful load
    /// opens the save selector instead of launching straight into slot 0.
    /// </summary>
    bool mIsShowingSaveStates;
    string mCloudSaveString;

    GenericSaveState mLocalSave;
    GenericSaveState mCloudSave;

    //-------------------------------------------------------------------------
    protected override void Destroy()
    {
        // Removes the subscription made in CreateModel so the model no longer calls back into this
        // controller.
        Model.LoadingCompleted -= OnLoadingCompleted;
    }

    //-------------------------------------------------------------------------
    public override bool ExecuteBackAction()
    {
        return true;
    }

    //-------------------------------------------------------------------------
    protected override void CreateModel()
    {
        base.CreateModel();
        Model.LoadingCompleted += OnLoadingCompleted;
    }

    //-------------------------------------------------------------------------
    public void OnReadyToLoad()
    {
        StartCoroutine(StartLoading());
    }

    //-------------------------------------------------------------------------
    IEnumerator StartLoading()
    {
        UserSettings userSettings = MonoSingleton<SaveModule>.Instance.UserSettings.SavedData;
            
        ConManAudioManager.Instance.SetMusicVolume(userSettings.MusicVolume);
        ConManAudioManager.Instance.SetSfxVolume(userSettings.SfxVolume);

        // Each bank load is awaited before the next one starts, and Model.StartLoading runs only
        // after all three.
        yield return MonoSingleton<AudioManager>.Instance.LoadSoundBank<ESoundCategory>(ESoundBankMap.GetValue(ESoundBank.Music), null);
        yield return MonoSingleton<AudioManager>.Instance.LoadSoundBank<ESoundCategory>(ESoundBankMap.GetValue(ESoundBank.Sfx), null);
        yield return MonoSingleton<AudioManager>.Instance.LoadSoundBank<ESoundCategory>(ESoundBankMap.GetValue(GetVoiceOverSoundBankToLoad()), null);

        Model.StartLoading();
    }

    //-------------------------------------------------------------------------
    private static ESoundBank GetVoiceOverSoundBankToLoad()
    {
        // French selects the French voice bank; every other language falls back to English.
        var soundBank = ESoundBank.VoiceOverEN;

        if (MonoSingleton<LocalizationDriver>.Instance.Language == ELanguage.French)
        {
        	soundBank = ESoundBank.VoiceOverFR;
        }
        
        return soundBank;
    }

    //-------------------------------------------------------------------------
    public void OnShowSaveStatesButtonPressed()
    {
        // Repeated presses do nothing once the flag is set.
        if (mIsShowingSaveStates)
            return;

        mIsShowingSaveStates = true;

        // Tints the button green in all three states as the only visible sign that the flag is on.
        ColorBlock colors = new ColorBlock();
        colors.normalColor = Color.green;
        colors.highlightedColor = Color.green;
        colors.pressedColor = Color.green;
        colors.colorMultiplier = 1;

        View.ShowSaveStatesButton.colors = colors;
    }

    //-------------------------------------------------------------------------
    void OnLoadingCompleted(TitleModel.ETitleStatusCode aStatusCode)
    {
        switch (aStatusCode)
        {
            case TitleModel.ETitleStatusCode.Success:
                LaunchGame();
                break;
            // Both failures share one popup text; closing it calls OnTitleScreenErrorPopupClosed,
            // which restarts loading.
            case TitleModel.ETitleStatusCode.TemplateFileFailed:
            case TitleModel.ETitleStatusCode.AssetBundlesFailed:
                GenericMessagePopupData templateErrorData = new GenericMessagePopupData();
                templateErrorData.TitleText = EAppStringId.GetString(EAppStringId.App_Asset_Bundles_Template_Error_Title);
                templateErrorData.MessageText = EAppStringId.GetString(EAppStringId.App_Asset_Bundles_Template_Error_Message);
                templateErrorData.ButtonText = EAppStringId.GetString(EAppStringId.Offline_Button);
                templateErrorData.PopupClosedCallback = OnTitleScreenErrorPopupClosed;
                templateErrorData.IsDuringLoading = true;

                MonoSingleton<PopupManager>.Instance.ShowPopup(templateErrorData);
                break;
            case TitleModel.ETitleStatusCode.NotEnoughDiskSpace:
                GenericMessagePopupData diskSpaceErrorData = new GenericMessagePopupData();
                diskSpaceErrorData.TitleText = EAppStringId.GetString(EAppStringId.App_Not_Enough__Disk_Space_Title);
                diskSpaceErrorData.MessageText = EAppStringId.GetString(EAppStringId.App_Not_Enough__Disk_Space_Message);
                diskSpaceErrorData.ButtonText = EAppStringId.GetString(EAppStringId.Offline_Button);
                diskSpaceErrorData.PopupClosedCallback = OnTitleScreenErrorPopupClosed;
                diskSpaceErrorData.IsDuringLoading = true;

                MonoSingleton<PopupManager>.Instance.ShowPopup(diskSpaceErrorData);
                break;
            // Any other code, such as one not listed here, gets the generic error popup with the
            // same retry on close.
            default:
                MonoSingleton<PopupManager>.Instance.DisplayGenericError(OnTitleScreenErrorPopupClosed);
                break;
        }
    }

    //-------------------------------------------------------------------------
    void OnTitleScreenErrorPopupClosed(PopupResponse aPopupResult)
    {
        // Every error popup ends here, so loading starts over regardless of which button closed
        // it.
        Model.StartLoading();
    }

    //-------------------------------------------------------------------------
    void LaunchGame()
    {
        if (mIsShowingSaveStates)
        {
            ConManScreenManager.Instance.ChangeScreen(EScreen.MainSaveSelector);
        }
        else
        {
            //
            // Always load save state in slot #1, regardless if a cloud save 
            // is available.
            //
            MonoSingleton<SaveModule>.Instance.SelectSaveState(0);
            // Here the convention launches right after LoadSaveState returns, without waiting for
            // SaveStateLoaded as the static LoadSaveState path does.
            MonoSingleton<SaveModule>.Instance.LoadSaveState(0);
            MonoSingleton<ConventionModule>.Instance.LaunchConvention();
        }
    }

    //-------------------------------------------------------------------------
    static void ShowLocalSavePopup()
    {
        MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.PopupLocalSave, OnLocalSavePopupClosed);
    }

    //-------------------------------------------------------------------------
    static void OnLocalSavePopupClosed(PopupResponse aPopupResponse)
    {
        // Any response other than UseLocalSave moves on to the cloud save popup.
        if (aPopupResponse == EPopupResponse.UseLocalSave)
        {
            LoadSaveState();
        }
        else
        {
            MonoSingleton<PopupManager>.Instance.ShowPopup(EScreen.PopupCloudSave, OnCloudSavePopupClosed);
        }
    }

    //-------------------------------------------------------------------------
    static void OnCloudSavePopupClosed(PopupResponse aPopupResponse)
    {
        if (aPopupResponse == EPopupResponse.Positive)
        {
            // The cast expects the responding popup to be a CloudSavePopupController.
            CloudSavePopupController popupController = (CloudSavePopupController)aPopupResponse.PopupController;

            string cloudSaveStateString = popupController.CloudSaveStateString;
            // The cloud save string and the collectibles string both overwrite slot 0 before it is
            // loaded; on any other response slot 0 is loaded as it is.
            MonoSingleton<SaveModule>.Instance.InjectSaveState(0, cloudSaveStateString);

            var cloudCollectiblesString = popupController.CloudCollectiblesString;
            MonoSingleton<CollectibleModule>.Instance.InjectSaveData(0, cloudCollectiblesString);
        }

        LoadSaveState();
    }

    //-------------------------------------------------------------------------
    static void LoadSaveState()
    {
        // Once crashFixHack is set, later calls return at once, so this method subscribes and
        // loads at most once; nothing in this class clears the flag.
        if (crashFixHack)
        {
            return;
        }
        
        crashFixHack = true;
    
        // Subscribed before LoadSaveState, so a load that finishes inside that call still reaches
        // OnSaveStateReady.
        SaveModule.Instance.SaveStateLoaded += OnSaveStateReady;
        SaveModule.Instance.SelectSaveState(0);
        
        Logger.Log("TitleController: LoadingSaveState", ELogLevel.Info);
        SaveModule.Instance.LoadSaveState(0);
    }

    static bool crashFixHack = false;


    //-------------------------------------------------------------------------
    static void OnSaveStateReady(GenericSaveState aSaveState)
    {
        // Unsubscribes first so later save loads do not launch the convention again.
        SaveModule.Instance.SaveStateLoaded -= OnSaveStateReady;

        MonoSingleton<ConventionModule>.Instance.LaunchConvention();
    }
}
