/*
 * While active, this mission may drop a BobbieRoomKey doober at each collected reward bubble, with
 * the chance DropRate read from the DropRateMission specialization. Each drop advances progress.
 * StartMission subscribes to RewardModule's collection event, and Destroy unsubscribes only while
 * that module still exists.
 */
using BelmeZa;
using UnityEngine;
using com.garrarel.conman.mission.specialization;

public class Mission19 : AbstractMission<DropRateMission> 
{
    public float DropRate;

    #region Public methods
 
    #endregion

    #region Private methods

    protected override void Destroy()
    {
        if (MonoSingleton<RewardModule>.IsInstantiated)
        {
            MonoSingleton<RewardModule>.Instance.CollectableRewardCollected -= OnCollectableRewardCollected;
        }
    }

    protected override void StartMission()
    {
        DropRate = (float)Specialization.dropRate;

        MonoSingleton<RewardModule>.Instance.CollectableRewardCollected += OnCollectableRewardCollected;
    }

    private void OnCollectableRewardCollected(NotificationBubble aBubble)
    {
        // Once the objective count is reached, no more keys drop.
        if(ProgressCount >= ObjectiveCount)
        {
            return;
        }

        // Random.value lies in [0,1]. With DropRate 0.25, a roll of 0.3 returns early and a roll
        // of 0.2 drops a key, so about a quarter of collections drop one.
        if(Random.value > DropRate)
        {
            return;
        }

        DooberCreationData lDooberData = new DooberCreationData()
        {
            Type = EDooberType.BobbieRoomKey,
            Quantity = 1
        };

        MonoSingleton<DooberModule>.Instance.SpawnDoober(aBubble.transform.position, lDooberData, true);

        IncrementProgress();
    }

    #endregion
}
