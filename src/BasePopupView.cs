using UnityEngine;

/// <summary>
/// View of a popup: reads the popup's data and hands the back button to its controller.
/// </summary>
public abstract class BasePopupView : BaseView
{
	/// <summary>
	/// The canvas the popup is drawn on.
	/// </summary>
	public Canvas m_ScreenCanvas;

	protected BasePopupController PopupController
	{
		get { return mController as BasePopupController; }
	}

	protected T GetPopupData<T>() where T : AbstractPopupData
	{
		return PopupController != null ? PopupController.PopupData as T : null;
	}

	public override bool ExecuteBackButton()
	{
		return PopupController != null && PopupController.ExecuteBackButton();
	}
}
