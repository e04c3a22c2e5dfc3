/*
 * Runs a troublemaker event. On start it creates or keeps save data. When restored from a save, it
 * first looks for a reference-17 staff task aimed at the saved troublemaker; if that task is
 * completed or past its end time, the event counts as caught and completes at once. Otherwise it
 * spawns the troublemaker, copies tuning values from the specialization, and starts a timer
 * coroutine that shows a tip and later kicks the troublemaker out. Fever mode activation also ends
 * the event early, and being caught completes it.
 */
using BelmeZa;
using UnityEngine;
using System;
using System.Collections;
using com.garrarel.conman.gameevent.specialization;

public class GameEvent2 : AbstractGameEvent<TroublemakerGameEvent>
{
	private TroubleMakerData mTroubleMakerData;
	private bool mIsFromSave;
	private WaitForSeconds mWaitForSeconds;
	/// <summary>
	/// Stays -1 until ApplySaveData restores an id or a spawned troublemaker reports its own.
	/// </summary>
	private int mTroubleMakerUniqueId = -1;
	/// <summary>
	/// Default only; SetDataFromTemplate replaces it with the specialization's duration before the
	/// timer starts.
	/// </summary>
	private double mEventDuration = 30.0;
	private AbstractStaffController mStaffAssigned;
	private StaffTaskData mAssignedStaffTask;

	public TroubleMakerController TroubleMaker { get; private set; }
	public bool IsTroubleMakerCaught { get; private set; }
	public int TroubleMakerUniqueId { get { return mTroubleMakerUniqueId; } }

	protected override void Destroy()
	{
		if(BuffModule.IsInstantiated)
		{
			BuffModule.Instance.FeverModeController.FeverModeActivated -= OnFeverModeActivated;
		}
	}

	protected override void StartGameEvent()
	{
		CreateSaveDataIfUndefined();

		if(mIsFromSave)
		{
			// Matches on both the saved troublemaker id and task reference 17, so tasks for other
			// troublemakers are ignored.
			StaffTaskData lStaffTaskData = InventoryModule.Instance.ActiveTaskList.Find((StaffTaskData taskData) => (taskData.TargetUniqueId == mTroubleMakerUniqueId) && (taskData.ReferenceIdentifier == 17));
			if(lStaffTaskData != null && (lStaffTaskData.IsCompleted || lStaffTaskData.EndTimestamp <= TimeModule.Instance.ServerTimestamp))
			{
				TroubleMakerCaught();
				return;
			}
		}

		// A fresh event passes -1; a restored one passes the saved id so the respawned
		// troublemaker keeps the identity its staff tasks point at.
		TroubleMaker = CrowdComponent.Instance.SpawnTroubleMaker(!mIsFromSave ? -1 : mTroubleMakerUniqueId);
		TroubleMaker.SetGameEvent(this);

		// Let's fill the data.
		SetDataFromTemplate();
		// Reads the id back after spawning, so ToSaveData stores the id actually in use even when
		// -1 was requested.
		mTroubleMakerUniqueId = TroubleMaker.UniqueId;

		// Started by name so TroubleMakerBeingChased can stop this exact coroutine with the same
		// string.
		StartCoroutine("GameEventDuration");
		BuffModule.Instance.FeverModeController.FeverModeActivated += OnFeverModeActivated;

	}
	

	private void SetDataFromTemplate()
	{
		mEventDuration = Specialization.eventDuration;
		TroubleMaker.NormalizedChanceToDisturb = Specialization.startlePercentage / 100.0f;
		TroubleMaker.NormalizedAssignedChanceToDisturb = Specialization.assignedStartlePercentage / 100.0f;
		TroubleMaker.PulseEffectRadius = Specialization.disturbPulseRadius;
		TroubleMaker.PulseEffectInterval = Specialization.disturbPulseInterval;
		TroubleMaker.m_TaskIdFromTemplate = Specialization.taskReferenceId;
	}

	IEnumerator GameEventDuration()
	{
		yield return new WaitForSeconds(20.0f);
		CrowdComponent.Instance.Karen.LaunchTipDialog(Specialization.tipDialogID);
		// The wait is the remainder after the 20-second tip, so a 30-second duration gives a tip
		// at 20 s and a kick-out at 30 s.
		yield return new WaitForSeconds((float)mEventDuration - 20.0f);
		TroubleMaker.GetKickedOutOfConvention(true);
		EndGameEventEarly();
	}

	void OnFeverModeActivated()
	{
		// Unsubscribes before acting, so a later fever activation cannot end the event a second
		// time.
		BuffModule.Instance.FeverModeController.FeverModeActivated -= OnFeverModeActivated;
		EndGameEventEarly();
	}

	void EndGameEventEarly()
	{
		TroubleMaker.GetKickedOutOfConvention();

		var lTasks = InventoryModule.Instance.ActiveTaskList;
		for (int i = 0, lLenght = lTasks.Count; i < lLenght; i++)
		{
			// The count is cached, but removals shrink the list, so this stops the loop once the
			// index passes the new end.
			if (i >= lTasks.Count) { break; }

			StaffTaskData lTaskData = lTasks[i];

			if (lTaskData.ReferenceIdentifier == 17)
			{
				AbstractStaffController lStaff = CrowdComponent.Instance.GetStaffById(lTaskData.StaffMemberUniqueId);

				if (lStaff != null)
				{
					int lCountBefore = lTasks.Count;
					lStaff.ResetTaskPublic();
					InventoryModule.Instance.RemoveActiveTask(lStaff.Properties.Id);
					// After a removal the next task shifts down into index i. For example,
					// removing index 2 of 5 moves the old index 3 to 2, and the decrement
					// re-checks it.
					if (lTasks.Count < lCountBefore) { i--; }
				}
			}
		}
	}

	void EndGameEvent()
	{
		// Stops the duration coroutine so it cannot kick the troublemaker out after the event has
		// completed.
		StopAllCoroutines();
		RaiseCompleted();
	}

	public void TroubleMakerBeingChased()
	{
		// Stopping the timer cancels both the pending tip and the timed kick-out while the
		// troublemaker is being chased.
		StopCoroutine("GameEventDuration");
	}

	public void TroubleMakerCaught()
	{
		IsTroubleMakerCaught = true;
		EndGameEvent();
	}

	public override GameEventData ToSaveData()
	{
		mTroubleMakerData.TroubleMakerUniqueId = mTroubleMakerUniqueId;

		return mTroubleMakerData;
	}

	void CreateSaveDataIfUndefined()
	{
		if(mTroubleMakerData != null)
		{
			return;
		}

		mTroubleMakerData = new TroubleMakerData { ReferenceIdentifier = (byte)GameEventId };
	}

	/// <summary>
	/// Only takes effect if this runs before StartGameEvent, which reads mIsFromSave and the
	/// restored id.
	/// </summary>
	protected override void ApplySaveData(GameEventData aSaveStateData)
	{
		mTroubleMakerData = (TroubleMakerData)aSaveStateData;
		mTroubleMakerUniqueId = mTroubleMakerData.TroubleMakerUniqueId;
		mIsFromSave = true;
	}
}
