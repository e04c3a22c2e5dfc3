using System;
using BelmeZa;

/// <summary>
/// What a popup is shown with (PopupManager.ShowPopup). The popup's controller receives it as its
/// init infos and answers through PopupClosedCallback.
/// </summary>
public abstract class AbstractPopupData
{
	/// <summary>
	/// Called with the user's answer when the popup closes.
	/// </summary>
	public Action<PopupResponse> PopupClosedCallback;

	/// <summary>
	/// Called with the popup's screen once it is loaded.
	/// </summary>
	public Action<UIScreen> ScreenLoadedCallback;

	/// <summary>
	/// The layer to show the popup on; null takes the layer of the screen map.
	/// </summary>
	public ScreenManager.Layer TargetLayer;

	/// <summary>
	/// When set, answering calls the callback but leaves the popup on screen.
	/// </summary>
	public bool IsKeptOpen;

	/// <summary>
	/// The screen the popup is shown with.
	/// </summary>
	public abstract EScreen GetPopupType();
}
