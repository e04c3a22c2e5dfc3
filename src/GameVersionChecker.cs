/*
 * Compares the app version with the minimum and current versions in the fetched status data, and
 * shows an update popup when one is needed. CheckVersion returns the state. HandleGameVersionState
 * turns that state into a required or recommended popup, or for Playable raises StateHandled at
 * once. The popup callbacks raise StateHandled when the player may continue. In the editor, both
 * popups let play continue.
 */
using System;
using System.Runtime.CompilerServices;
using BelmeZa;
using UnityEngine;

public class GameVersionChecker : MonoBehaviour
{
    public enum EGameVersionState : byte
    {
        Unknown,
        Playable,
        UpdateRecommended,
        UpdateRequired
    }

    private Action<GameVersionChecker> mStateHandled;

    public event Action<GameVersionChecker> StateHandled
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { mStateHandled += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { mStateHandled -= value; }
    }

    /// <summary>
    /// Versions are compared as the longs returned by VersionUtil.ConvertVersionStringToLong, so
    /// their ordering depends on that conversion.
    /// </summary>
    public EGameVersionState CheckVersion()
    {
        // Without fetched status data there is nothing to compare against, so the result is
        // UpdateRequired.
        if (MonoSingleton<ApplicationManager>.Instance.GameStatusData == null)
        {
            return EGameVersionState.UpdateRequired;
        }

        var currentAppVersion = VersionUtil.ConvertVersionStringToLong(MonoSingleton<ApplicationManager>.Instance.AppVersion);
        var minVersionByAdmin =
            VersionUtil.ConvertVersionStringToLong(MonoSingleton<ApplicationManager>.Instance.GameStatusData.MinimumVersion);
        var gameVersionByAdmin =
            VersionUtil.ConvertVersionStringToLong(MonoSingleton<ApplicationManager>.Instance.GameStatusData.CurrentVersion);


        // With minimum 6 and current 8, app 5 gives UpdateRequired, app 7 gives UpdateRecommended,
        // and app 8 or higher gives Playable.
        if (currentAppVersion < minVersionByAdmin)
        {
            return EGameVersionState.UpdateRequired;
        }
        return currentAppVersion < gameVersionByAdmin ?
            EGameVersionState.UpdateRecommended : EGameVersionState.Playable;
    }

    /// <summary>
    /// Playable is the only state without a popup, and it hands control straight to the
    /// StateHandled subscribers.
    /// </summary>
    public void HandleGameVersionState(EGameVersionState aGameVersionState)
    {
        switch (aGameVersionState)
        {
            case EGameVersionState.UpdateRecommended: DisplayUpdateRecommendedPopup(); break;
            // Unknown is handled like UpdateRequired, so an unchecked state goes through the
            // required-update popup.
            case EGameVersionState.Unknown: case EGameVersionState.UpdateRequired: DisplayUpdateRequiredPopup(); break;
            default: 
                if (mStateHandled != null) { mStateHandled(this); }
                break;
        }
    }

    #region Update recommended

    private void DisplayUpdateRecommendedPopup()
    {
        var p = new GenericQuestionPopupData
        {
            TitleText = EAppStringId.GetString(EAppStringId.Offline_Update_Is_Currently_Available_Popup_Title),
            MessageText = EAppStringId.GetString(EAppStringId.Offline_Update_Is_Currently_Available_Popup_Content),
            CancelButtonText = EAppStringId.GetString(EAppStringId.General_Button_Cancel),
            AcceptButtonText = EAppStringId.GetString(EAppStringId.Offline_Update_Is_Currently_Available_Popup_Button),
            PopupClosedCallback = OnUpdateRecommendedPopupClosed,
            IsDuringLoading = true
        };
        MonoSingleton<PopupManager>.Instance.ShowPopup(p);
    }

    #endregion

    #region Update required

    private void DisplayUpdateRequiredPopup()
    {
        var p = new GenericMessagePopupData
        {
            TitleText = EAppStringId.GetString(EAppStringId.App_Update_Required_Title),
            MessageText = EAppStringId.GetString(EAppStringId.App_Update_Required_Message),
            ButtonText = EAppStringId.GetString(EAppStringId.App_Update_Required_Accept_Button),
            PopupClosedCallback = OnUpdateRequiredPopupClosed,
            IsDuringLoading = true
        };
        // Outside the editor the popup is marked IsKeptOpen. Its close callback only opens the
        // store there, so StateHandled is not raised on that path and play does not continue.
        if (!EnvironmentUtil.IsEditorEnvironment)
        {
            p.IsKeptOpen = true;
        }
        MonoSingleton<PopupManager>.Instance.ShowPopup(p);
    }

    private void OnUpdateRecommendedPopupClosed(PopupResponse aPopupResponse)
    {
        // In the editor the store step is skipped, and any response continues into the game.
        if (EnvironmentUtil.IsEditorEnvironment)
        {
            if (mStateHandled != null) { mStateHandled(this); }
            return;
        }
        // Accept opens the store and shows the popup again two seconds later, so the player is
        // asked once more on returning; any other answer continues into the game.
        if (aPopupResponse == EPopupResponse.Accept)
        {
            Application.OpenURL(GetAppUrl());
            MonoSingleton<ApplicationManager>.Instance.DelayCall(DisplayUpdateRecommendedPopup, 2);
        }
        else
        {
            if (mStateHandled != null) { mStateHandled(this); }
        }
    }

    private void OnUpdateRequiredPopupClosed(PopupResponse aPopupResponse)
    {
        if (EnvironmentUtil.IsEditorEnvironment)
        {
            if (mStateHandled != null) { mStateHandled(this); }
            return;
        }
        // StateHandled is not raised here: each press of the button opens the store, and the game
        // does not go on.
        Application.OpenURL(GetAppUrl());
    }

    private static string GetAppUrl()
    {
        return "https://play.google.com/store/apps/details?id=com.example.conman";
    }

    #endregion
}
