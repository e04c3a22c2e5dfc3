/*
 * Holds a snapshot of the mission module's active missions for the popup and passes per-slot
 * refreshes on to listeners. FetchRequiredData fills MissionList by index and then signals that
 * the data is ready. The refresh methods later re-read a single index from the module and raise
 * the matching event with that index.
 */
using System;
using Allalor.ConMan.Tutorial;
using BelmeZa;

public class MissionPopupModel : BaseModel
{
	public AbstractMission[] MissionList;

	/// <summary>
	/// Backing delegates behind the explicit events, so Destroy can drop every subscriber by
	/// setting them to null.
	/// </summary>
	private Action<int> mMissionSkippedCallback;
	private Action<int> mMissionRewardClaimedCallback;

	public event Action<int> MissionSkipped
	{
		add { mMissionSkippedCallback += value; }
		remove { mMissionSkippedCallback -= value; }
	}

	public event Action<int> MissionRewardClaimed
	{
		add { mMissionRewardClaimedCallback += value; }
		remove { mMissionRewardClaimedCallback -= value; }
	}

	protected override void Destroy()
	{
		mMissionSkippedCallback = null;
		mMissionRewardClaimedCallback = null;
	}

	public override void Initialize()
	{
	}

	public override void FetchRequiredData()
	{
		int activeMissionCount = MonoSingleton<MissionModule>.Instance.ActiveMissionsCount;

		MissionList = new AbstractMission[activeMissionCount];

		for (int i = 0; i < activeMissionCount; i++)
		{
			MissionList[i] = MonoSingleton<MissionModule>.Instance.GetActiveMissionAtIndex(i);
		}

		// While the missions tutorial is active, each listed mission is shown as not completed
		// with zero progress.
		if (MonoSingleton<TutorialModule>.Instance.IsTutorialActive(ETutorial.Tutorial6Missions))
		{
			for (int i = 0; i < activeMissionCount; i++)
			{
				AbstractMission mission = MissionList[i];

				mission.IsCompleted = false;
				mission.ProgressCount = 0;
			}
		}

		OnRequiredDataFetched();
	}

	public void RefreshSkippedMission(int aMissionIndex)
	{
		RefreshMission(aMissionIndex);

		if (mMissionSkippedCallback != null)
			mMissionSkippedCallback(aMissionIndex);
	}

	public void RefreshedCompletedMission(int aMissionIndex)
	{
		RefreshMission(aMissionIndex);

		if (mMissionRewardClaimedCallback != null)
			mMissionRewardClaimedCallback(aMissionIndex);
	}

	private void RefreshMission(int aMissionIndex)
	{
		MissionList[aMissionIndex] = MonoSingleton<MissionModule>.Instance.GetActiveMissionAtIndex(aMissionIndex);
	}
}
