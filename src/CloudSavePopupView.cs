/*
 * Shows a popup that compares the local save with the cloud save and forwards button presses to
 * CloudSavePopupController. The model is cached in OnModelInitialized. OnModelReady then shows
 * either the new-game panel or the local save details and puts the cloud panel into a loading
 * state. RegisterEvents subscribes to the model's CloudProcessCompleted, so mModel must already be
 * set by then. The reported status picks the cloud panel's found, not-found or retry display, and
 * the retry button lets the controller start a new fetch.
 */
using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

public class CloudSavePopupView : BasePopupView
{
	#region Public Properties

	#region Generic

	[Header("Generic")]

	public Text TitleLabel;

	#endregion

	#region Cloud Save

	[Header("Cloud Save")]

	public CloudSaveDisplay CloudSaveDisplay;

	public ButtonIgloo CloudSaveButton;

    public ButtonIgloo RetryCloudButton;

    #endregion

    #region New Game

    [Header("New Game")]

	public GameObject NewGameContainer;

	public Text NewGameLabel;

	public ButtonIgloo NewGameButton;

	#endregion

	#region Local Save

	[Header("Local Save")]

	public GameObject LocalSaveContainer;

	public SaveGameDisplay LocalSaveDisplay;
	
	public ButtonIgloo LocalSaveButton;
	
	#endregion
	
	#endregion

	/// <summary>
	/// Set in OnModelInitialized and read by every later handler and by RegisterEvents; it is null
	/// until then.
	/// </summary>
	private CloudSavePopupModel mModel;

	#region Destroy

	protected override void Destroy() { }

	#endregion

	#region Private Methods

	private CloudSavePopupController Controller
	{
		// A hard cast, so a controller of any other type throws InvalidCastException instead of
		// yielding null.
		get { return (CloudSavePopupController)this.mController; }
	}

	#endregion

	#region IModelListener interface
	
	public override void OnModelInitialized(BaseModel aModel)
	{
		this.mModel = (CloudSavePopupModel) aModel;
	}
	
	public override void OnModelReady(BaseModel aModel)
	{
        // Exactly one of the two containers is active, chosen by IsLocalNewGame.
        this.NewGameContainer.SetActive(mModel.IsLocalNewGame);
        this.LocalSaveContainer.SetActive(!mModel.IsLocalNewGame);

		if (!mModel.IsLocalNewGame)
		{
			// Local details are filled only for a real save; for a new game LocalSaveState may be
			// null.
			LocalSaveDisplay.UpdateDisplay(mModel.LocalSaveState);
		}

        // The cloud panel stays in its loading state until CloudProcessCompleted arrives.
        this.CloudSaveDisplay.DisplayLoading();
    }
	
	public override void OnModelUpdated(BaseModel aModel) { }
	
	#endregion
	
	#region Protected Methods
	
	protected override void Localize()
	{
		this.TitleLabel.text = EAppStringId.GetString(EAppStringId.Save_Data_Popup_Title);

		this.CloudSaveDisplay.Localize();
        CloudSaveButton.SetLabelText(EAppStringId.GetString(EAppStringId.Save_Data_Popup_Use_Cloud_Button));
        RetryCloudButton.SetLabelText(EAppStringId.GetString(EAppStringId.Cloud_Warning_Popup_Retry_Button));

        this.NewGameLabel.text = EAppStringId.GetString(EAppStringId.Save_Data_Popup_Create_New_Game);
        NewGameButton.SetLabelText(EAppStringId.GetString(EAppStringId.Save_Data_Popup_New_Game));

		LocalSaveDisplay.Localize(false);
		LocalSaveButton.SetLabelText(EAppStringId.GetString(EAppStringId.Save_Data_Popup_Use_Local_Save_Button));
	}
	
	protected override void OnStart()
	{
	}
	
	public void DisplayLoading()
	{
		CloudSaveDisplay.DisplayLoading();
	}

    protected override void RegisterEvents()
	{
		mModel.CloudProcessCompleted += this.OnCloudProcessCompleted;

		this.CloudSaveButton.onClick.AddListener(this.Controller.OnUseCloudSaveSelected);
        this.RetryCloudButton.onClick.AddListener(this.Controller.OnRetryRequested);
        // The new-game button and the local-save button both lead to OnUseLocalSaveSelected, so
        // starting fresh goes through the same controller path as keeping local data.
        this.NewGameButton.onClick.AddListener(this.Controller.OnUseLocalSaveSelected);
        this.LocalSaveButton.onClick.AddListener(this.Controller.OnUseLocalSaveSelected);
	}
	
	protected override void UnregisterEvents()
	{
		// Removal works because the Controller property returns the same controller, so each
		// method group compares equal to the delegate added in RegisterEvents.
		mModel.CloudProcessCompleted -= this.OnCloudProcessCompleted;

		this.CloudSaveButton.onClick.RemoveListener(this.Controller.OnUseCloudSaveSelected);
        this.RetryCloudButton.onClick.RemoveListener(this.Controller.OnRetryRequested);
        this.NewGameButton.onClick.RemoveListener(this.Controller.OnUseLocalSaveSelected);
        this.LocalSaveButton.onClick.RemoveListener(this.Controller.OnUseLocalSaveSelected);
	}
	
	#endregion
	
	#region Event Handlers

	private void OnCloudProcessCompleted(CloudSavePopupModel.ECloudDataStatus status)
	{
		switch (status)
		{
			case CloudSavePopupModel.ECloudDataStatus.CloudDataFound:
                this.CloudSaveDisplay.DisplaySaveStateInformation(mModel.CloudSaveState);
                break;

			case CloudSavePopupModel.ECloudDataStatus.NoCloudData:
                this.CloudSaveDisplay.DisplayNotFound();
				break;

			// Unknown and ErrorEncountered both land here and show the retry state, whose button
			// calls OnRetryRequested.
			default:
                this.CloudSaveDisplay.DisplayRetry();
                break;
		}
	}
	
	#endregion
}
