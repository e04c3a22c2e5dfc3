/*
 * Lays out the Everyplay popup from the EveryplayController's state and routes its buttons to
 * EveryplayPopupController. OnModelInitialized must run before OnStart, because OnStart reads the
 * stored controller. OnStart uses it to set which buttons are interactable, whether a thumbnail
 * and the replay button show, and whether record or stop is visible. The controller also calls
 * StopRecording and UpdateFaceCamStatus to refresh the view after user actions.
 */
using System;
using BelmeZa;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The view for the Dialog
/// </summary>
public class EveryplayPopupView : BasePopupView
{
	public Text TitleLabel;
	public ButtonIgloo CloseButton;
	public ButtonIgloo RecordButton;
	public ButtonIgloo StopRecordButton;
	public ButtonIgloo FeedButton;
	public ButtonIgloo ReplayButton;
	public ButtonIgloo ShareButton;
    public ToggleIgloo FaceCamToggle;
    public RawImage ThumbnailImage;
    public Text NoRecordingLabel;

    /// <summary>
    /// Set in OnModelInitialized and null until then.
    /// </summary>
    private EveryplayController mEveryplayController;
    
	protected override void Destroy ()
	{
	}
	
	private EveryplayPopupController Controller
	{
		get
		{
			return mController as EveryplayPopupController;
		}
	}

    public override void OnModelInitialized(BaseModel aModel)
    {
        mEveryplayController = MonoSingleton<EveryplayModule>.Instance.Controller;
    }

	public override void OnModelReady (BaseModel aModel)
	{
	}
	
	public override void OnModelUpdated (BaseModel aModel)
	{
	}
	
	protected override void Localize ()
	{
		TitleLabel.text = EUiStringId.GetString(EUiStringId.Ui_Everyplay_Screen_Title);
        NoRecordingLabel.text = EUiStringId.GetString(EUiStringId.Ui_Everyplay_No_Recording);
	}
	
	protected override void OnStart ()
	{
        // Without Everyplay support the popup keeps its default layout, and the toggle and record
        // states are not synced.
        if (!MonoSingleton<EveryplayModule>.Instance.IsEveryplaySupported)
        {
            return;
        }

        // If recording is unsupported or the user cannot record, both record and face cam are
        // disabled.
        if(!mEveryplayController.IsRecordingSupported || !mEveryplayController.IsUserAbleToRecord)
        {
            RecordButton.interactable = false;
            FaceCamToggle.interactable = false;
        }

        if (!Everyplay.FaceCamIsVideoRecordingSupported())
        {
            FaceCamToggle.interactable = false;
        }

        // When a thumbnail exists, replay is hidden only during recording; otherwise StopRecording
        // shows the thumbnail and enables replay and share.
        if(mEveryplayController.Thumbnail != null)
        {
            if ( mEveryplayController.IsRecording )
            {
                ReplayButton.gameObject.SetActive(false);
            }
            else
            {
                StopRecording();  
            }
            
        }
        else
        {
            // With no thumbnail there is nothing to show, replay or share.
            ThumbnailImage.gameObject.SetActive(false);
            ReplayButton.gameObject.SetActive(false);
            ShareButton.interactable = false;
        }


        // Runs after the thumbnail branch, so record and stop visibility always ends up matching
        // IsRecording.
        UpdateFaceCamStatus();
	    UpdateRecordingStatus();
	}

    public void UpdateRecordingStatus()
    {
        var isRecording = mEveryplayController.IsRecording;
        StopRecordButton.gameObject.SetActive(isRecording);
        RecordButton.gameObject.SetActive(!isRecording);
    }
    
    public void UpdateFaceCamStatus()
    {
        FaceCamToggle.isOn = mEveryplayController.IsFaceCamEnabled;
    }
    
    /// <summary>
    /// Switches to the finished-recording layout: the thumbnail is shown, replay and share are
    /// available, and the record button replaces stop.
    /// </summary>
    public void StopRecording()
    {
        ThumbnailImage.texture = mEveryplayController.Thumbnail;
        ThumbnailImage.gameObject.SetActive(true);
        ReplayButton.gameObject.SetActive(true);
	    ShareButton.interactable = true;
        StopRecordButton.gameObject.SetActive(false);
        RecordButton.gameObject.SetActive(true);
    }

    
	protected override void RegisterEvents ()
	{
		CloseButton.onClick.AddListener(Controller.OnCloseButtonPressed);
		RecordButton.onClick.AddListener(Controller.OnRecordButtonPressed);
		// Both buttons use one handler, and the controller's recording flag decides whether it
		// starts or stops.
		StopRecordButton.onClick.AddListener(Controller.OnRecordButtonPressed);
		FeedButton.onClick.AddListener(Controller.OnFeedButtonPressed);
		ReplayButton.onClick.AddListener(Controller.OnReplayButtonPressed);
		ShareButton.onClick.AddListener(Controller.OnShareButtonPressed);
        FaceCamToggle.onValueChanged.AddListener(Controller.OnFaceCamButtonPressed);
	}
	
	protected override void UnregisterEvents ()
	{
		CloseButton.onClick.RemoveListener(Controller.OnCloseButtonPressed);
		RecordButton.onClick.RemoveListener(Controller.OnRecordButtonPressed);
		StopRecordButton.onClick.RemoveListener(Controller.OnRecordButtonPressed);
		FeedButton.onClick.RemoveListener(Controller.OnFeedButtonPressed);
		ReplayButton.onClick.RemoveListener(Controller.OnReplayButtonPressed);
		ShareButton.onClick.RemoveListener(Controller.OnShareButtonPressed);
        FaceCamToggle.onValueChanged.RemoveListener(Controller.OnFaceCamButtonPressed);
	}
}
