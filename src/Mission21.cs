/*
 * Tracks collected con bags of one particular bag type. Each reward of type ConBag or GoldenConBag
 * is looked up by its specific id. When that bag's type field equals 2, progress grows by the
 * reward's quantity; all other rewards are ignored. The handler is attached in StartMission and
 * detached in Destroy.
 */
using BelmeZa;
using com.garrarel.conman.mission.specialization;

public class Mission21 : AbstractMission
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
        switch (data.Type)
        {
            case ERewardType.ConBag:
            case ERewardType.GoldenConBag:
                var lConBag = MonoSingleton<RewardModule>.Instance.GetConBagById(data.SpecificId);
                if(lConBag.type == 2)
                {
                    IncrementProgress(data.Quantity);
                }                
                break;
        }    
                    
    }
    #endregion
}
