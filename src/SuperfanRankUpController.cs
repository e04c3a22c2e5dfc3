/*
 * Controller for the rank-up popup: it exposes the popup data as SuperfanRankUpData and closes
 * with an Okay response on close.
 */
using UnityEngine;
using BelmeZa;

[RequireComponent( typeof( SuperfanRankUpView ) )]
public class SuperfanRankUpController : BasePopupController
{
	#region Accessors
	public new SuperfanRankUpData PopupData
	{
		get
		{
			return base.PopupData as SuperfanRankUpData;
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
