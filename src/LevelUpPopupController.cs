using BelmeZa;
using UnityEngine;

/// <summary>
/// The level-up popup: the convention is paused and its cameras stop rendering while it shows
/// (the view resumes them after its close animation), and the view gets the level and rewards of
/// the LevelUpPopupData.
/// </summary>
[RequireComponent(typeof(LevelUpPopupView))]
public class LevelUpPopupController : BasePopupController
{
	protected override void OnStart()
	{
		base.OnStart();

		MonoSingleton<ConventionModule>.Instance.PauseConvention();
		MonoSingleton<ConventionModule>.Instance.StopConventionCamerasRendering();

		LevelUpPopupData lData = PopupData as LevelUpPopupData;
		if (lData != null)
		{
			((LevelUpPopupView)mView).SetData(lData.Level, lData.Rewards);
		}
	}

	/// <summary>
	/// The close button plays the view's close animation, which then closes the popup.
	/// </summary>
	public void OnCloseButtonClicked()
	{
		((LevelUpPopupView)mView).ClosePopup();
	}
}
