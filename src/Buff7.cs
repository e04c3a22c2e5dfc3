using BelmeZa;

/// <summary>
/// Extra con bag buff (EBuff.ExtraConBag, reference id 7): Multiplier is the chance that a booth
/// collection also drops the con bag named by BuffConfiguration.buffSevenConBagId.
/// </summary>
public class Buff7 : MultiplierBuff
{
    public RewardData GetReward()
    {
        return new RewardData {
            Type = ERewardType.ConBag,
            Quantity = 1,
            SpecificId = MonoSingleton<BuffModule>.Instance.Configuration.buffSevenConBagId
        };
    }
}
