/*
 * Collects rewards for one object and shows them behind a single notification bubble. Once that
 * bubble is collected, the rewards are spawned as doobers and the game saves. Rewards from further
 * calls accumulate in Rewards until collection, and IsWaitingRewardCollection stops a second
 * bubble from spawning in the meantime. Collection adds a merchant's bank money and a possible
 * buff bag, fires the stored callback, then clears the list.
 */
using com.garrarel.conman.reward.loot;
using BelmeZa;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RewardSystem : MonoBehaviour
{
	public event Action RewardAssembled;

	public Transform BubbleTransform;

	public List<DooberCreationData> Rewards = new List<DooberCreationData>();

	public bool IsWaitingRewardCollection;

	public NotificationBubble ActiveNotificationBubble;

	private Action mCallback;

	private void Start()
	{
		// Falls back to the BoothController's rewards container only when no transform was
		// assigned.
		if (!BubbleTransform)
		{
			BoothController component = GetComponent<BoothController>();
			if (component != null)
			{
				BubbleTransform = component.Properties.RewardsContainer;
			}
		}
	}

	public void AddCollectableReward(List<int> aLootTableIdList, Action aCallback = null, object id = null)
	{
		List<RewardData> list = aLootTableIdList.CreateListNonNull((int lootTableId) =>
		{
			LootTable lootTable = MonoSingleton<RewardModule>.Instance.GetLootTableById(lootTableId);
			RewardData reward = RewardUtil.GetRewardFromProbabilityList(lootTable.rewardList);
			// Each loot table yields one rolled reward. The lambda returns null for an empty roll,
			// a None type, a non-positive quantity, or any con bag while the user level is 3 or
			// lower.
			if (reward == null || reward.Type == ERewardType.None || reward.Quantity <= 0 || ((reward.Type == ERewardType.ConBag || reward.Type == ERewardType.GoldenConBag) && MonoSingleton<InventoryModule>.Instance.UserLevel <= 3))
			{
				return null;
			}
			return reward;
		});
		AddCollectableReward(list, aCallback, id);
	}

	public void AddCollectableReward(List<RewardData> aRewardDatalist, Action aCallback = null, object id = null)
	{
		if (!BubbleTransform)
		{
			BubbleTransform = GetComponent<BoothController>().Properties.RewardsContainer;
		}
		// Only the latest callback is kept, so an earlier pending one is replaced.
		mCallback = aCallback;
		Rewards.AddRange(aRewardDatalist.CreateList((RewardData data) => DooberCreationDataUtil.FromRewardData(data)));
		// With nothing to show, the callback runs at once and no bubble appears.
		if (Rewards.Count <= 0)
		{
			if (mCallback != null)
			{
				mCallback();
			}
		}
		else
		{
			// While a bubble is pending, new rewards just join the list, without a second bubble
			// or the experience multiplier below.
			if (IsWaitingRewardCollection)
			{
				return;
			}
			Rewards.ForAll((DooberCreationData reward) => reward.Type == EDooberType.Experience, delegate(DooberCreationData reward)
			{
				// Example: 15 experience with a multiplier of 1.5 gives 22.5, rounded up to 23.
				reward.Quantity = (int)Math.Ceiling((float)reward.Quantity * MonoSingleton<EconomyModule>.Instance.ExperienceEarningBuffProvider.Multiplier);
			});
			if (this.RewardAssembled != null)
			{
				this.RewardAssembled();
			}
			IsWaitingRewardCollection = true;
			MonoSingleton<ConventionNotificationManager>.Instance.SpawnNotificationBubble(base.transform, BubbleTransform, OnRewardCollected, SetCollectableBubble, id);
		}
	}

	private void SetCollectableBubble(NotificationBubble aBubble)
	{
		ActiveNotificationBubble = aBubble;
	}

	private void OnRewardCollected(Vector3 aPosition)
	{
		// Bonus money and the buff bag are appended before spawning, so they are included in the
		// doobers and cleared with the rest.
		AddCollectMoneyToReward();
		AddBuffExtraConBag();
		IsWaitingRewardCollection = false;
		MonoSingleton<DooberModule>.Instance.SpawnDoober(base.transform.position, Rewards);
		Rewards.Clear();
		if (mCallback != null)
		{
			mCallback();
		}
		ActiveNotificationBubble = null;
		if (MonoSingleton<Allalor.ConMan.Tutorial.TutorialModule>.Instance.IsTutorialActive(ETutorial.Money))
		{
			MonoSingleton<Allalor.ConMan.Tutorial.TutorialModule>.Instance.RaiseTutorialEvent("rewardBubble");
		}
		MonoSingleton<SaveModule>.Instance.SaveCurrentState(true);
	}

	private void AddCollectMoneyToReward()
	{
		Merchand component = GetComponent<Merchand>();
		if (!(bool)component)
		{
			return;
		}
		DooberCreationData dooberCreationData = new DooberCreationData
		{
			Quantity = component.BankCollectionReward,
			Type = EDooberType.SoftCurrency
		};
		if (dooberCreationData.Quantity > 0)
		{
			Rewards.Add(dooberCreationData);
		}
	}

	private void AddBuffExtraConBag()
	{
		if (!MonoSingleton<BuffModule>.Instance.IsBuffActive(EBuff.ExtraConBag))
		{
			return;
		}
		Buff7 buff = MonoSingleton<BuffModule>.Instance.GetBuff<Buff7>(EBuff.ExtraConBag);
		// Unity's Random.value lies in the range 0 to 1, so Multiplier acts as the chance of a
		// bonus bag; 0.25 gives roughly one in four.
		if (UnityEngine.Random.value >= buff.Multiplier)
		{
			return;
		}
		RewardData reward = buff.GetReward();
		Rewards.Add(DooberCreationDataUtil.FromRewardData(reward));
	}

	public NotificationBubble PopNotification(object id)
	{
		return MonoSingleton<ConventionNotificationManager>.Instance.PopNotification(id);
	}
}
