/*
 * Runs the missions popup. While it is open, camera control is off and the convention is paused,
 * and both are restored on destroy. Skip and claim-reward requests from mission slots go to the
 * mission module. The controller subscribes to the module's result event just before each request
 * and unsubscribes when it fires. On a result it refreshes that slot in the model, whose events
 * let the view update the matching display.
 */
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(MissionPopupView))]
public class MissionPopupController : BasePopupController
{
	protected override void Destroy()
	{
		// Undoes the camera and convention changes made in OnAwake before the base teardown runs.
		CameraUtil.EnableCameraControl();

		MonoSingleton<ConventionModule>.Instance.ResumeConvention();

		base.Destroy();
	}

	protected override void OnAwake()
	{
		base.OnAwake();

		CameraUtil.DisableCameraControl();

		MonoSingleton<ConventionModule>.Instance.PauseConvention();

		MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotificationOfType(EPhoneNotificationIconType.Mission);
	}

	protected override void CreateModel()
	{
		AddModel<MissionPopupModel>();
	}

	private MissionPopupModel Model
	{
		get { return (MissionPopupModel) mModel; }
	}

	private MissionPopupView View
	{
		get { return (MissionPopupView) mView; }
	}

	protected override void OnModelReady()
	{
		ConManAudioManager.Instance.PlayVoiceOver("jerry_mission_screen_comment");

		base.OnModelReady();
	}

	public void OnCloseButtonPressed()
	{
		ClosePopup();
	}

	public void OnSkipButtonPressed(int aMissionIndex)
	{
		MonoSingleton<MissionModule>.Instance.MissionSkipped += OnMissionSkipped;

		MonoSingleton<MissionModule>.Instance.SkipMissionAtIndex(aMissionIndex);
	}

	private void OnMissionSkipped(bool aIsSuccess, int aMissionIndex)
	{
		MonoSingleton<MissionModule>.Instance.MissionSkipped -= OnMissionSkipped;

		// A failed skip leaves both the model and the skip buttons as they were.
		if (!aIsSuccess)
		{
			return;
		}

		Model.RefreshSkippedMission(aMissionIndex);

		View.RefreshSkipButton();
	}

	public void OnClaimRewardButtonPressed(int aMissionIndex)
	{
		MonoSingleton<MissionModule>.Instance.MissionRewardClaimed += OnMissionRewardClaimed;

		MonoSingleton<MissionModule>.Instance.ClaimMissionReward(aMissionIndex);
	}

	private void OnMissionRewardClaimed(int aMissionIndex)
	{
		MonoSingleton<MissionModule>.Instance.MissionRewardClaimed -= OnMissionRewardClaimed;

		Model.RefreshedCompletedMission(aMissionIndex);

		ConManAudioManager.Instance.PlayVoiceOver("jerry_mission_complete");
	}
}
