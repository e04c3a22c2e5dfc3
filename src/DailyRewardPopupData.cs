using com.garrarel.conman.reward.configuration;

/// <summary>
/// Shows the daily reward popup with the reward configuration that lists the days' rewards.
/// </summary>
public class DailyRewardPopupData : AbstractPopupData
{
    public com.garrarel.conman.reward.configuration.RewardConfiguration RewardConfiguration;

    public override EScreen GetPopupType()
    {
        return EScreen.PopupDailyReward;
    }
}
