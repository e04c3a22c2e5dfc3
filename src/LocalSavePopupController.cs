/*
 * Creates the local-save popup's model and closes the popup with either UseLocalSave or
 * CheckCloud, depending on which choice the view reports.
 */
using UnityEngine;

[RequireComponent(typeof(LocalSavePopupView))]
public class LocalSavePopupController : BasePopupController
{
	protected override void CreateModel()
	{
		AddModel<LocalSavePopupModel>();
	}

	public void OnUseLocalSaveSelected()
	{
		ClosePopup(EPopupResponse.UseLocalSave);
	}

	public void OnCheckCloudSelected()
	{
		ClosePopup(EPopupResponse.CheckCloud);
	}
}
