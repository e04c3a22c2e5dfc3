/*
 * Runs a lost-and-found event. A target character (Polo) is spawned first, and after a delay from
 * the specialization a searcher (Marco) appears with a notification; clicking the searcher is
 * forwarded to the target. A coroutine limits the event: it allows the full duration after Marco's
 * first spawn, and after a restore it allows the duration minus the server time elapsed since the
 * saved spawn timestamp. EventCompleted runs once, either from the target's callback as a win that
 * drops loot, or from the timeout as a loss, and informs both characters of the outcome.
 */
using com.garrarel.conman.gameevent.specialization;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;
using BelmeZa.Extension;

public class GameEvent4 : AbstractGameEvent<LostAndFoundGameEvent>
{
	private readonly List<DooberCreationData> Rewards = new List<DooberCreationData>();

	private CrowdComponent mCrowdComponentInstance;
	private MarcoPoloSearcher mMarco;
	private MarcoPoloTarget mPolo;
	/// <summary>
	/// Built once in SetDataFromTemplate and yielded by the timer routine before Marco appears.
	/// </summary>
	private SuspendForSeconds mTimeBetweenTargetAndFinderInstantiation;
	private float mMaximumGameEventDuration;
	private float mGameEventTimeLeft = -1.0f;
	private WaitForSeconds mMaximumGameEventDurationWaitForSeconds;
	private bool mEventCompleted;
	/// <summary>
	/// Starts true; only the timeout path clears it, so reaching EventCompleted through the
	/// target's callback counts as a win.
	/// </summary>
	private bool mPlayerWon = true;
	/// <summary>
	/// A negative value means Marco has never spawned. The routine divides the elapsed difference
	/// by 1000 before comparing it with the duration in seconds.
	/// </summary>
	private double mMarcoSpawnTimeStamp = -1;
	private MarcoPoloData mMarcoPoloData;

	protected override void StartGameEvent()
	{
		SetDataFromTemplate();
		mCrowdComponentInstance = CrowdComponent.Instance;
		// Save data must exist before the routine starts, because the routine reads IsMarcoSpawned
		// from it.
		CreateSaveDataIfUndefined();
		StartCoroutine(GameEventTimerRoutine());

		// A resume restarts the timer so the remaining time is recomputed from the server
		// timestamp.
		ApplicationManager.Instance.ApplicationResumed += OnApplicationResumed;
	}

	protected override void Destroy()
	{
		StopAllCoroutines();
		if(!ApplicationManager.IsInstantiated)
		{
			return;
		}
		ApplicationManager.Instance.ApplicationResumed -= OnApplicationResumed;
	}

	void SpawnPolo(int aCharacterId)
	{
		var lCharacter = DialogModule.Instance.GetCharacterByReferenceIdentifier(aCharacterId);
		var lPoloController = mCrowdComponentInstance.SpawnMarcoPolo(lCharacter);
		lPoloController.GameEvent = this;
		mPolo = lPoloController.gameObject.AddComponent<MarcoPoloTarget>();
		mPolo.gameObject.name += "::Polo";
		mPolo.SetCallBack(EventCompleted);
	}

	private void SpawnMarco(int aCharacterId)
	{
		var lCharacter = DialogModule.Instance.GetCharacterByReferenceIdentifier(aCharacterId);
		var lMarcoController = mCrowdComponentInstance.SpawnMarcoPolo(lCharacter);
		lMarcoController.GameEvent = this;
		mMarco = lMarcoController.gameObject.AddComponent<MarcoPoloSearcher>();
		mMarco.SetNotification(GetGameEventBannerNotificationId());
		mMarco.mReferenceIdForDialog = Specialization.startDialogId;
		mMarco.gameObject.name += "::Marco";
		mMarco.SetClickEventCallback(ClickedOnMarco);
		mMarcoPoloData.IsMarcoSpawned = true;
		// Keeps the first or restored spawn time, so respawning Marco after a restore does not
		// reset the clock.
		if(mMarcoSpawnTimeStamp < 0)
		{
			mMarcoPoloData.MarcoSpawnedTimeStamp = mMarcoSpawnTimeStamp = TimeModule.Instance.ServerTimestamp;
		}
	}

	private void SetDataFromTemplate()
	{
		mMaximumGameEventDuration = Specialization.eventDuration;
		mTimeBetweenTargetAndFinderInstantiation = TimeModule.Instance.SuspendForSeconds(ETimeContext.Convention,
			Specialization.durationBeforeNotification);
	}

	IEnumerator GameEventTimerRoutine()
	{
		// Guards against a second target when OnApplicationResumed restarts this routine.
		if(mPolo == null)
		{
			SpawnPolo(Specialization.secondCharacterId);
		}

		if(!mMarcoPoloData.IsMarcoSpawned)
		{
			yield return mTimeBetweenTargetAndFinderInstantiation;
			mGameEventTimeLeft = mMaximumGameEventDuration;
		}
		else
		{
			// Example: a 60 s duration with 15000 ms elapsed since Marco spawned leaves 45 s.
			double timedif = TimeModule.Instance.ServerTimestamp - mMarcoSpawnTimeStamp;
			mGameEventTimeLeft =  mMaximumGameEventDuration - (float)(timedif / 1000.0);
		}

		mMaximumGameEventDurationWaitForSeconds = new WaitForSeconds(mGameEventTimeLeft);
		// Same guard for the searcher: the alert sound plays only when Marco is newly spawned.
		if(mMarco == null)
		{
			SpawnMarco(Specialization.firstCharacterId);
			ConManAudioManager.Instance.PlaySFX("sfx_ui_genericEventAlert", 0.9f);
		}
		yield return mMaximumGameEventDurationWaitForSeconds;

		if(mEventCompleted)
		{
			yield break;
		}

		mPlayerWon = false;
		EventCompleted();
	}

	void ClickedOnMarco()
	{
		mPolo.MarcoClicked();
	}

	void EventCompleted()
	{
		// Both the target callback and the timeout lead here, so this flag makes completion happen
		// only once.
		if(mEventCompleted)
		{
			return;
		}
		// Stops the timer so the timeout cannot mark a loss after a win.
		StopAllCoroutines();
		mEventCompleted = true;

		if(mPlayerWon)
		{
			SpawnDooberReward();
		}

		// The second argument is true for Marco and false for Polo, so each controller knows which
		// role ended.
		mMarco.Controller.MarcoPoloEventEnded(mPlayerWon, true);
		mMarco.GameEventEnded();
		mPolo.Controller.MarcoPoloEventEnded(mPlayerWon, false);
		RaiseCompleted();
	}

	private void SpawnDooberReward()
	{
		// Rolls one reward from each listed loot table, then spawns them all at the target's
		// position; the shared list is cleared afterward for reuse.
		for(int i=0 ; i<Specialization.collectionLootTableList.Count ; i++)
		{
			var lLootTable = RewardModule.Instance.GetLootTableById(Specialization.collectionLootTableList[i]);
			RewardData lRewardData = RewardUtil.GetRewardFromProbabilityList(lLootTable.rewardList);
			Rewards.Add(DooberCreationDataUtil.FromRewardData(lRewardData));
		}

		DooberModule.Instance.SpawnDoober(mPolo.transform.position, Rewards);
		Rewards.Clear();
	}

	public override GameEventData ToSaveData()
	{
		// Derived from the live searcher at save time rather than from the flag set in SpawnMarco.
		mMarcoPoloData.IsMarcoSpawned = mMarco != null;
		mMarcoPoloData.MarcoSpawnedTimeStamp = mMarcoSpawnTimeStamp;
		return mMarcoPoloData;
	}

	private void CreateSaveDataIfUndefined()
	{
		if (mMarcoPoloData != null)
		{
			return;
		}

		mMarcoPoloData = new MarcoPoloData { ReferenceIdentifier = (byte)GameEventId };
	}

	void OnApplicationResumed()
	{
		StopAllCoroutines();
		StartCoroutine(GameEventTimerRoutine());
	}

	/// <summary>
	/// The restored IsMarcoSpawned flag decides whether the routine waits the delay again or
	/// resumes from the saved timestamp.
	/// </summary>
	protected override void ApplySaveData(GameEventData aSaveStateData)
	{
		mMarcoPoloData = (MarcoPoloData)aSaveStateData;
		mMarcoSpawnTimeStamp = mMarcoPoloData.MarcoSpawnedTimeStamp;
	}
}
