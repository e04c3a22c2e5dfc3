/*
 * Controller for the unlock popup: it exposes the popup data as SuperfanUnlockData and closes with
 * an Okay response on close.
 */
using UnityEngine;
using BelmeZa;

[RequireComponent( typeof( SuperfanUnlockView ) )]
public class SuperfanUnlockController : BasePopupController
{
	#region Properties
	public new SuperfanUnlockData PopupData
	{
		get
		{
			return base.PopupData as SuperfanUnlockData;
		}
	}
	#endregion

	#region Events Handling
	public void OnCloseButtonClicked()
	{
		ClosePopup( EPopupResponse.Okay );
	}
	#endregion
}
