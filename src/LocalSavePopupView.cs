/*
 * Shows either a new-game panel or a summary of the existing local save, chosen by the model's
 * IsLocalNewGame flag, together with a cloud-check option. The model is cached in
 * OnModelInitialized and read in OnModelReady. The new-game and local-save buttons both send the
 * "use local save" response, and the cloud button sends "check cloud".
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalSavePopupView : BasePopupView
{
	[Header("Generic")]
	public Text TitleLabel;

	[Header("New Game")]
	public GameObject NewGameContainer;
	public Text NewGameLabel;
	public ButtonIgloo NewGameButton;

	[Header("Local Save")]
	public GameObject LocalSaveContainer;
	public SaveGameDisplay LocalSaveGameDisplay;
	public ButtonIgloo LocalSaveButton;

	[Header("Cloud Save")]
	public Text CloudSaveLabel;
	public ButtonIgloo CloudSaveButton;

	private LocalSavePopupModel mModel;

	protected override void Destroy() {}

	private LocalSavePopupController Controller
	{
		get { return (LocalSavePopupController) mController; }
	}

	public override void OnModelInitialized(BaseModel aModel)
	{
		mModel = (LocalSavePopupModel) aModel;
	}

	public override void OnModelReady(BaseModel aModel)
	{
		NewGameContainer.SetActive(mModel.IsLocalNewGame);

		LocalSaveContainer.SetActive(!mModel.IsLocalNewGame);
		// The save display is filled only when a save exists. In the new-game case LocalSaveState
		// may be null.
		if (!mModel.IsLocalNewGame)
		{
			LocalSaveGameDisplay.UpdateDisplay(mModel.LocalSaveState);
		}
	}

	public override void OnModelUpdated(BaseModel aModel) {}

	protected override void Localize()
	{
		TitleLabel.text = EAppStringId.GetString(EAppStringId.Save_Data_Popup_Title);

		NewGameLabel.text = EAppStringId.GetString(EAppStringId.Save_Data_Popup_Create_New_Game);
		NewGameButton.SetLabelText(EAppStringId.GetString(EAppStringId.Save_Data_Popup_New_Game));

		LocalSaveGameDisplay.Localize(false);
		LocalSaveButton.SetLabelText(EAppStringId.GetString(EAppStringId.Save_Data_Popup_Use_Local_Save_Button));

		CloudSaveLabel.text = EAppStringId.GetString(EAppStringId.Save_Data_Popup_Not_Your_Save);
		CloudSaveButton.SetLabelText(EAppStringId.GetString(EAppStringId.Cloud_Check_Cloud));
	}

	protected override void OnStart() {}

	protected override void RegisterEvents()
	{
		NewGameButton.onClick.AddListener(Controller.OnUseLocalSaveSelected);
		LocalSaveButton.onClick.AddListener(Controller.OnUseLocalSaveSelected);
		CloudSaveButton.onClick.AddListener(Controller.OnCheckCloudSelected);
	}

	protected override void UnregisterEvents()
	{
		// Removal uses the same method groups as RegisterEvents. Delegates compare by target and
		// method, so the new delegate objects made here still match the ones that were added.
		NewGameButton.onClick.RemoveListener(Controller.OnUseLocalSaveSelected);
		LocalSaveButton.onClick.RemoveListener(Controller.OnUseLocalSaveSelected);
		CloudSaveButton.onClick.RemoveListener(Controller.OnCheckCloudSelected);
	}
}
