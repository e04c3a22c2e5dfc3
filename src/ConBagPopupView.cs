using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Con bag popup: shows the rewards of the open bag one after the other (currencies and experience
/// through the stacking target, the rest through the unique target), giving each to the player as it
/// flies off, then tells the controller the bag is empty; once no bag is left the controller asks it
/// to collect everything and close.
/// </summary>
public class ConBagPopupView : BasePopupView
{
    private const float DelayBetweenRewards = 1.0f;

    public ConBagUniqueRewardsTarget m_UniqueRewardsTarget;
    public ConBagMultipleRewardsTarget m_MultipleRewardsTarget;

    private readonly List<RewardData> mRewardBuffer = new List<RewardData>();

    private new ConBagPopupController Controller
    {
        get { return (ConBagPopupController)mController; }
    }

    public void OpenActiveConBag()
    {
        mRewardBuffer.Clear();
        Controller.Model.GrabActiveConBagContent(mRewardBuffer);
        StartCoroutine(ShowRewardsCoroutine());
    }

    public void CollectAllRewards()
    {
        Controller.OnAllRewardsCollected();
    }

    private IEnumerator ShowRewardsCoroutine()
    {
        for (int i = 0; i < mRewardBuffer.Count; i++) {
            RewardData lReward = mRewardBuffer[i];
            if (IsStackable(lReward.Type) && m_MultipleRewardsTarget != null) {
                m_MultipleRewardsTarget.Reset(lReward.Type, 1);
                m_MultipleRewardsTarget.AddBatch(lReward.Quantity);
                yield return new WaitForSeconds(DelayBetweenRewards);
                m_MultipleRewardsTarget.GiveRewardToUser();
            } else if (m_UniqueRewardsTarget != null) {
                m_UniqueRewardsTarget.Reset(lReward);
                m_UniqueRewardsTarget.Collect();
                yield return new WaitForSeconds(DelayBetweenRewards);
                m_UniqueRewardsTarget.GiveRewardToUser();
            }
            BelmeZa.MonoSingleton<RewardModule>.Instance.GiveReward(lReward);
        }

        Controller.OnConBagEmptied();
    }

    private static bool IsStackable(ERewardType aRewardType)
    {
        return aRewardType == ERewardType.SoftCurrency
            || aRewardType == ERewardType.HardCurrency
            || aRewardType == ERewardType.Experience;
    }

    protected override void Destroy()
    {
    }

    protected override void Localize()
    {
    }

    protected override void OnStart()
    {
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    public override void OnModelReady(BaseModel aModel)
    {
        ConBagPopupModel lModel = (ConBagPopupModel)aModel;
        if (m_UniqueRewardsTarget != null) {
            m_UniqueRewardsTarget.SetCachedBoothIcons(lModel.CachedBoothIcons);
            m_UniqueRewardsTarget.SetCachedCollectibleIcon(lModel.CachedCollectibleIcon);
            m_UniqueRewardsTarget.SetCachedCollectibleMintSparkle(lModel.CachedCollectibleMintSparkle);
            m_UniqueRewardsTarget.SetCachedCollectibleSignedIcon(lModel.CachedCollectibleSignedIcon);
        }
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
    }
}
