/*
 * Reward module configuration that adds a daily-reward override flag and a count of views since
 * the big reward.
 */
using com.garrarel.conman.reward.configuration;

public class RewardConfiguration : AbstractModuleConfiguration<com.garrarel.conman.reward.configuration.RewardConfiguration>
{
    public bool IsDailyRewardOverriden;

    public int DailyRewardViewsSinceBigReward;
}
