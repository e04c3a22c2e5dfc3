/*
 * Closes the maximum-level popup with a Confirm response.
 */
using UnityEngine;

[RequireComponent(typeof(MaximumLevelPopupView))]
public class MaximumLevelPopupController : BasePopupController
{
	public void OnCloseButtonPressed()
	{
		ClosePopup(EPopupResponse.Confirm);
	}
}
