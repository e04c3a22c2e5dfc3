using System.Collections.Generic;
using BelmeZa;
using com.garrarel.conman.gameevent.specialization;

/// <summary>
/// Haunted toilets: a flushtergeist moves into one of the built toilets, where it scares the
/// visitors until a maintenance staff exorcises it (the toilet's ghost task). The exorcism drops
/// the event's rewards at the toilet and ends the event. The haunted toilet and whether it is being
/// exorcised are saved, so a reload haunts the same toilet again.
/// </summary>
public class GameEvent6 : AbstractGameEvent<HauntedToiletsGameEvent>
{
	private readonly List<DooberCreationData> mRewardList = new List<DooberCreationData>();

	private FlushtergeistData mFlushtergeistData;
	private ToiletController mToilet;

	protected override void Destroy()
	{
		Messenger.RemoveListener(EMessengerMessage.FlushtergeistExorcised, OnFlushtergeistExorcised);
	}

	protected override void StartGameEvent()
	{
		// A fresh event haunts a random built toilet without a ghost; a resumed one its saved toilet.
		// With no such toilet the event ends at once.
		mToilet = (mFlushtergeistData == null)
			? ConventionComponent.Instance.Booths.FindAll(IsHauntableToilet).Random() as ToiletController
			: ConventionComponent.Instance.GetBoothByUniqueId(mFlushtergeistData.targetUniqueId) as ToiletController;
		if (mToilet == null)
		{
			RaiseCompleted();
			return;
		}

		if (mFlushtergeistData == null)
		{
			mFlushtergeistData = new FlushtergeistData { ReferenceIdentifier = (byte)GameEventId, targetUniqueId = mToilet.FloorObject.UniqueId };
		}

		mToilet.m_GhostTaskReferenceId = Specialization.taskReferenceId;
		mToilet.FlushtergeistScaredTweetId = Specialization.scaredTweetId;
		mToilet.FlushtergeistEventStarted(mFlushtergeistData.isBeingExorcised);

		Messenger.AddListener(EMessengerMessage.FlushtergeistExorcised, OnFlushtergeistExorcised);
	}

	private static bool IsHauntableToilet(BoothController aBooth)
	{
		ToiletController lToilet = aBooth as ToiletController;
		return lToilet != null && lToilet.FloorObject.IsBuilt && !lToilet.IsFlushtergeistIn;
	}

	private void OnFlushtergeistExorcised()
	{
		// The message names no toilet: another event's toilet still leaves this one haunted.
		if (mToilet.IsFlushtergeistIn)
		{
			return;
		}

		Messenger.RemoveListener(EMessengerMessage.FlushtergeistExorcised, OnFlushtergeistExorcised);
		SpawnDooberReward();
		mToilet.FlushtergeistEventEnded();
		RaiseCompleted();
	}

	private void SpawnDooberReward()
	{
		for (int i = 0; i < Specialization.collectionLootTableList.Count; i++)
		{
			var lLootTable = RewardModule.Instance.GetLootTableById(Specialization.collectionLootTableList[i]);
			RewardData lRewardData = RewardUtil.GetRewardFromProbabilityList(lLootTable.rewardList);
			mRewardList.Add(DooberCreationDataUtil.FromRewardData(lRewardData));
		}

		DooberModule.Instance.SpawnDoober(mToilet.transform.position, mRewardList);
		// mRewardList is a reused buffer, emptied after each spawn.
		mRewardList.Clear();
	}

	public override GameEventData ToSaveData()
	{
		// An event that found no toilet is not saved.
		if (mToilet == null)
		{
			return null;
		}

		// Read off the toilet at save time: a staff sent to it is exorcising the ghost.
		mFlushtergeistData.isBeingExorcised = mToilet.m_IsGettingCleaned;
		return mFlushtergeistData;
	}

	protected override void ApplySaveData(GameEventData aSaveStateData)
	{
		mFlushtergeistData = (FlushtergeistData)aSaveStateData;
	}
}
