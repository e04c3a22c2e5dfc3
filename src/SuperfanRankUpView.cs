/*
 * Shows the rank-up popup: Localize fills the title, puts the superfan's name from the
 * controller's popup data into the body text and labels the close button, whose click goes to the
 * controller to close the popup.
 */
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public class SuperfanRankUpView : BasePopupView 
{
	public Text 	m_TitleText;
	public Text 	m_BodyText;
	public ButtonIgloo  m_CloseButton;
	
	#region Accessors
	private SuperfanRankUpController Controller
	{
		get { return mController as SuperfanRankUpController; }
	}
	#endregion
	
	#region Methods
	#region Views LifeCycle
	public override void OnModelInitialized( BaseModel aModel )
	{
	}

	public override void OnModelReady( BaseModel aModel )
	{
	}

	public override void OnModelUpdated( BaseModel aModel )
	{
	}

	protected override void Localize()
	{
		m_TitleText.text = EUiStringId.GetString( EUiStringId.Ui_Level_Up_Superfans_Title );
		// The popup data needs a non-null Superfan before Localize runs, since its Name is read
		// here.
		m_BodyText.text = LocalizationUtil.ReplaceStringInString( EUiStringId.GetString( EUiStringId.Ui_Level_Up_Superfans_Text ), Controller.PopupData.Superfan.Name );
		m_CloseButton.SetLabelText( EUiStringId.GetString( EUiStringId.General_Button_Close ) );
	}

	protected override void OnStart()
	{
	}

	protected override void Destroy()
	{
	}
	#endregion

	#region ViewsWidgets Events
	protected override void RegisterEvents()
	{
		m_CloseButton.onClick.AddListener( Controller.OnCloseButtonClicked );
	}

	protected override void UnregisterEvents()
	{
		m_CloseButton.onClick.RemoveListener( Controller.OnCloseButtonClicked );
	}
	#endregion
	#endregion
}
