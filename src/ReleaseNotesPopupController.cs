/*
 * Closes the release notes popup with a Cancel response when it is dismissed.
 */
using UnityEngine;

[RequireComponent(typeof (ReleaseNotesPopupView))]
public class ReleaseNotesPopupController : BasePopupController
{
	public void OnCloseButtonClicked()
	{
		ClosePopupWithTransition(EPopupResponse.Cancel);
	}
}
