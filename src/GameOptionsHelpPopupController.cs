/*
 * Relays the help popup's buttons: close ends the popup with an Accept response, and the page
 * buttons cast the shared view to the help view to move one page back or forward.
 */
using UnityEngine;

[RequireComponent(typeof(GameOptionsHelpPopupView))]
public class GameOptionsHelpPopupController : BasePopupController
{
	public void OnCloseButtonPressed()
	{
		ClosePopup(EPopupResponse.Accept);
	}

	public void OnPreviousPageButtonPressed()
	{
		GameOptionsHelpPopupView popupView = (GameOptionsHelpPopupView) mView;
		popupView.NavigateToPreviousPage();
	}

	public void OnNextPageButtonPressed()
	{
		GameOptionsHelpPopupView popupView = (GameOptionsHelpPopupView) mView;
		popupView.NavigateToNextPage();
	}

	#region INITIALIZATION

    protected override void CreateModel()
    {
        AddModel<GameOptionsHelpPopupModel>();
    }

	#endregion // INITIALIZATION
}
