/*
 * Each collected reward bubble has a DropRate chance to spawn one BourbonBall doober at its
 * position and add a progress step. DropRate is copied from the typed specialization when the
 * mission starts.
 */
using System;
using UnityEngine;


public class Mission18 : AbstractMission<com.garrarel.conman.mission.specialization.DropRateMission>
{
    public Single DropRate;

    protected override void Destroy()
    {
        if (RewardModule.IsInstantiated)
        {
            RewardModule.Instance.CollectableRewardCollected -= OnCollectableRewardCollected;
        }
    }

    protected override void StartMission()
    {
        DropRate = (Single)Specialization.dropRate;
        RewardModule.Instance.CollectableRewardCollected += OnCollectableRewardCollected;
    }

    private void OnCollectableRewardCollected(NotificationBubble aBubble)
    {
        // Stops drops once the target is reached, so no doober spawns after completion.
        if (ProgressCount >= ObjectiveCount) { return; }
        if (UnityEngine.Random.value > DropRate) { return; }

        DooberCreationData doorCreationData = new DooberCreationData { Type = EDooberType.BourbonBall, Quantity = 1 };
        DooberModule.Instance.SpawnDoober(aBubble.transform.position, doorCreationData, true);
        
        IncrementProgress();
    }
}
