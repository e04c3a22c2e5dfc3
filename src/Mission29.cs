/*
 * Advances progress by the quantity of each collected SuperfanButton reward; every other reward
 * type returns without effect. RewardModule's OnRewardCollected is hooked in StartMission and
 * unhooked in Destroy.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission29 : AbstractMission
{
    #region Public methods

    #endregion

    #region Private methods

    protected override void Destroy()
    {
        MonoSingleton<RewardModule>.Instance.OnRewardCollected -= Instance_OnRewardCollected;
    }

    protected override void StartMission()
    {
        MonoSingleton<RewardModule>.Instance.OnRewardCollected += Instance_OnRewardCollected;
    }

    private void Instance_OnRewardCollected(RewardData data)
    {
        switch(data.Type)
        {
            case ERewardType.SuperfanButton:
                // A SuperfanButton reward of quantity 3 advances progress by 3.
                IncrementProgress(data.Quantity);
                break;

            default:
                return;
        }
    }
    #endregion
}
