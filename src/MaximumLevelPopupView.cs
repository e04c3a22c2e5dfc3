/*
 * Fills the maximum-level popup's title, message and close-button text from the UI string table,
 * and wires the close button to the controller. The popup uses no model data, so the model
 * callbacks are empty.
 */
using UnityEngine.UI;

public class MaximumLevelPopupView : BasePopupView
{
	public Text  TitleLabel;
	public Text  MessageLabel;
	public ButtonIgloo CloseButton;

	protected override void Destroy() {}

	private MaximumLevelPopupController Controller
	{
		// The cast throws InvalidCastException if the attached controller is of any other type.
		get { return (MaximumLevelPopupController) mController; }
	}

	public override void OnModelInitialized(BaseModel aModel) {}

	public override void OnModelReady(BaseModel aModel) {}

	public override void OnModelUpdated(BaseModel aModel) {}

	protected override void Localize()
	{
		TitleLabel.text = EUiStringId.GetString(EUiStringId.Ui_Max_Level_Popup_Title);
		MessageLabel.text = EUiStringId.GetString(EUiStringId.Ui_Max_Level_Popup_Text);
		CloseButton.SetLabelText(EUiStringId.GetString(EUiStringId.General_Button_Close));
	}

	protected override void OnStart() {}

	protected override void RegisterEvents()
	{
		CloseButton.onClick.AddListener(Controller.OnCloseButtonPressed);
	}

	protected override void UnregisterEvents()
	{
		CloseButton.onClick.RemoveListener(Controller.OnCloseButtonPressed);
	}
}
