/*
 * Shows the missions popup by binding one MissionDisplay slot to each model mission and hiding
 * spare slots. Slot buttons are wired to the controller, and the model's skip and reward events
 * swap the mission in the affected slot. A coroutine refreshes each slot's dynamic content on a
 * fixed interval until Destroy stops it. Destroy also removes the handlers added in
 * OnModelInitialized and OnModelReady.
 */
using System.Collections;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MissionPopupController))]
public class MissionPopupView : BasePopupView
{
	public Text TitleLabel;
	public ButtonIgloo CloseButton;
	public MissionDisplay[] MissionDisplayList;
	/// <summary>
	/// Seconds between dynamic refreshes. The value is read once when the coroutine starts, so
	/// later changes do not take effect.
	/// </summary>
	public float UpdateFrequency = 2;

	private MissionPopupModel mModel;

	private IEnumerator mUpdateCoroutine;

	protected override void Destroy()
	{
		mModel.MissionRewardClaimed -= OnMissionRewardClaimed;
		mModel.MissionSkipped -= OnMissionSkipped;

		for (int i = MissionDisplayList.Length, j = 0; j < i; j++)
		{
			MissionDisplay missionDisplay = MissionDisplayList[j];

			missionDisplay.SkipButtonPressed -= Controller.OnSkipButtonPressed;
			missionDisplay.ClaimRewardButtonPressed -= Controller.OnClaimRewardButtonPressed;
		}

		StopUpdateCoroutine();
	}

	private MissionPopupController Controller
	{
		get { return mController as MissionPopupController; }
	}

	public override void OnModelInitialized(BaseModel aModel)
	{
		mModel = (MissionPopupModel) aModel;

		mModel.MissionRewardClaimed += OnMissionRewardClaimed;
		mModel.MissionSkipped += OnMissionSkipped;
	}

	public override void OnModelReady(BaseModel aModel)
	{
		for (int i = MissionDisplayList.Length, j = 0; j < i; j++)
		{
			// Slots past the mission count are hidden and get no handlers; for example, with three
			// slots and two missions, slot 2 is hidden.
			if (j >= mModel.MissionList.Length)
			{
				MissionDisplayList[j].gameObject.SetActive(false);
				continue;
			}

			MissionDisplay missionDisplay = MissionDisplayList[j];

			missionDisplay.SkipButtonPressed += Controller.OnSkipButtonPressed;
			missionDisplay.ClaimRewardButtonPressed += Controller.OnClaimRewardButtonPressed;

			// Slot j is initialized with index j and mission j, which keeps the slot, model and
			// module indexes aligned.
			missionDisplay.Initialize(j, mModel.MissionList[j]);
		}

		StartUpdateCoroutine();
	}

	public override void OnModelUpdated(BaseModel aModel)
	{
	}

	protected override void Localize()
	{
		TitleLabel.text = EUiStringId.GetString(EUiStringId.Missions_Title);
	}

	protected override void OnStart()
	{
	}

	public void RefreshSkipButton()
	{
		for (int i = MissionDisplayList.Length, j = 0; j < i; j++)
		{
			MissionDisplayList[j].RefreshSkipButton();
		}
	}

	private void StartUpdateCoroutine()
	{
		mUpdateCoroutine = UpdateDisplaysCoroutine();
		StartCoroutine(mUpdateCoroutine);
	}

	private void StopUpdateCoroutine()
	{
		if (mUpdateCoroutine == null)
		{
			return;
		}

		StopCoroutine(mUpdateCoroutine);
	}

	private IEnumerator UpdateDisplaysCoroutine()
	{
		// The same wait object is reused on every cycle, and the first refresh comes after one
		// full interval rather than at start.
		WaitForSeconds waitInterval = new WaitForSeconds(UpdateFrequency);
		int missionsCount = MissionDisplayList.Length;

		while (true)
		{
			yield return waitInterval;

			for (int i = 0; i < missionsCount; i++)
			{
				MissionDisplayList[i].RefreshDynamicContent();
			}
		}
	}

	protected override void RegisterEvents()
	{
		CloseButton.onClick.AddListener(Controller.OnCloseButtonPressed);
	}

	protected override void UnregisterEvents()
	{
		CloseButton.onClick.RemoveListener(Controller.OnCloseButtonPressed);
	}

	/// <summary>
	/// Reads the mission from the model, which has already updated its list by the time it raises
	/// this event.
	/// </summary>
	private void OnMissionRewardClaimed(int aMissionIndex)
	{
		AbstractMission mission = mModel.MissionList[aMissionIndex];

		MissionDisplayList[aMissionIndex].ChangeMission(mission);
	}

	private void OnMissionSkipped(int aMissionIndex)
	{
		AbstractMission mission = mModel.MissionList[aMissionIndex];

		MissionDisplayList[aMissionIndex].SkipMission(mission);
	}
}
