/*
 * Each save-choice button opens a confirmation question through PopupManager, and this popup
 * closes only from the callback of that question when the answer is Accept. The local choice first
 * reads the model's CloudStatus, which the model's fetch chain sets before raising
 * CloudProcessCompleted, to decide whether a warning, a confirmation or no question is needed. The
 * cloud choice always asks for confirmation. Retry restarts the model's fetch, which puts
 * CloudStatus back to Unknown until a new result arrives.
 */
using BelmeZa;
using Snowstorm.Serialization.Json;
using UnityEngine;

/// <summary>
/// Routes the save-choice popup's buttons to confirmation prompts before closing with Positive for
/// cloud or Negative for local.
/// </summary>
[RequireComponent(typeof(CloudSavePopupView))]
public class CloudSavePopupController : BasePopupController
{
	#region Private Properties
	
	/// <summary>
	/// The cast throws if mModel holds any type other than CloudSavePopupModel.
	/// </summary>
	private CloudSavePopupModel Model
	{
		get { return (CloudSavePopupModel)this.mModel; }
	}
	
	private CloudSavePopupView View
	{
		get { return (CloudSavePopupView)this.mView; }
	}
	
	#endregion
	
	#region Protected Methods
	
	protected override void CreateModel()
	{
		this.AddModel<CloudSavePopupModel>();
	}
	
	#endregion
	
	#region Public properties

	/// <summary>
	/// Null until a cloud load has returned non-empty data, since the model sets it only on that
	/// path.
	/// </summary>
	public string CloudSaveStateString
	{
		get { return this.Model.CloudSaveStateString; }
	}

	/// <summary>
	/// Stays null when the cloud string had no second part after splitting.
	/// </summary>
	public string CloudCollectiblesString
	{
		get { return this.Model.CloudCollectiblesString; }
	}

	#endregion
	
	#region Public Methods

	/// <summary>
	/// Unlike the local choice, this ignores CloudStatus and always asks before closing.
	/// </summary>
	public void OnUseCloudSaveSelected()
	{
        AskToUseCloudSave();
	}
	
	public void OnUseLocalSaveSelected()
	{
        // Cloud state not known yet, so using local needs an explicit warning, and accepting it
        // turns cloud saving off.
        if (Model.CloudStatus == CloudSavePopupModel.ECloudDataStatus.Unknown)
        {
            PromptToUseLocalWithoutCloud();
        }
        else if (Model.CloudStatus == CloudSavePopupModel.ECloudDataStatus.CloudDataFound && MonoSingleton<CloudManager>.Instance.IsCloudSavingEnabled)
        {
            AskToUseLocalSave();
        }
        else
        {
            this.ClosePopup(EPopupResponse.Negative);
        }
    }

    private void PromptToUseLocalWithoutCloud()
    {
        var popup = new GenericQuestionPopupData
        {
            TitleText = EAppStringId.GetString(EAppStringId.Save_Data_Popup_Title),
            MessageText = EAppStringId.GetString(EAppStringId.Cloud_Warning_Popup_Use_Local),
            CancelButtonText = EAppStringId.GetString(EAppStringId.General_Button_Cancel),
            AcceptButtonText = EAppStringId.GetString(EAppStringId.General_Button_Okay),
            PopupClosedCallback = OnGoWithLocalWithoutCloudPopupClosed,
            IsDuringLoading = true
        };

        MonoSingleton<PopupManager>.Instance.ShowPopup(popup);
    }

    private void OnGoWithLocalWithoutCloudPopupClosed(PopupResponse aPopupResponse)
    {
        // Any answer other than Accept leaves the save popup open.
        if (aPopupResponse != EPopupResponse.Accept)
        {
            return;
        }

        // Cloud saving is turned off before the popup closes, so whatever handles the Negative
        // response runs with it already disabled.
        MonoSingleton<CloudManager>.Instance.DisableCloudSave(true);
        this.ClosePopup(EPopupResponse.Negative);
    }

	public void OnRetryRequested()
	{
        // Shows the loading state first, since FetchCloudData reports through
        // CloudProcessCompleted to the view.
        View.DisplayLoading();
        Model.FetchCloudData();
    }

	#region Event Handlers
	
	private void AskToUseLocalSave()
	{
		var popup = new GenericQuestionPopupData
		{
            TitleText = EAppStringId.GetString(EAppStringId.Save_Data_Popup_Title),
            MessageText = EAppStringId.GetString(EAppStringId.Save_Data_Confirm_Use_Local),
            CancelButtonText = EAppStringId.GetString(EAppStringId.General_Button_Cancel),
            AcceptButtonText = EAppStringId.GetString(EAppStringId.General_Button_Okay),
			PopupClosedCallback = this.OnLocalSavePopupClosed,
            IsDuringLoading = true
		};

		MonoSingleton<PopupManager>.Instance.ShowPopup(popup);
	}
	
	private void AskToUseCloudSave()
	{
		var popup = new GenericQuestionPopupData
		{
            TitleText = EAppStringId.GetString(EAppStringId.Save_Data_Popup_Title),
            MessageText = EAppStringId.GetString(EAppStringId.Save_Data_Confirm_Use_Cloud),
            CancelButtonText = EAppStringId.GetString(EAppStringId.General_Button_Cancel),
            AcceptButtonText = EAppStringId.GetString(EAppStringId.General_Button_Okay),
			PopupClosedCallback = OnCloudSavePopupClosed,
            IsDuringLoading = true
		};

		MonoSingleton<PopupManager>.Instance.ShowPopup(popup);
	}
	
	/// <summary>
	/// Cancel or any other non-Accept answer keeps the save popup open so the player can choose
	/// again.
	/// </summary>
	private void OnLocalSavePopupClosed(PopupResponse aPopupResponse)
	{
		if (aPopupResponse == EPopupResponse.Accept)
		{
			this.ClosePopup(EPopupResponse.Negative);
		}
	}
	
	/// <summary>
	/// Accept here is the only path that closes with Positive.
	/// </summary>
	private void OnCloudSavePopupClosed(PopupResponse aPopupResponse)
	{
		if (aPopupResponse == EPopupResponse.Accept)
		{
			this.ClosePopup(EPopupResponse.Positive);
		}
	}
	
	#endregion
	
	#endregion
}
