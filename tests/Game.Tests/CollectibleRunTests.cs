using System;
using System.Linq;
using BelmeZa;
using Xunit;

/// <summary>Collectibles in the running convention: the cake task, the bobble head series, the office and its collection screen.</summary>
public class CollectibleRunTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    /// <summary>
    /// Five cake slices complete the cake task's first target (its collectible, used); the two bobble
    /// heads complete their series at the worse of their conditions; the office, opened by the HUD's button,
    /// opens the series' collection, which shows its count, and both close again.
    /// </summary>
    [Fact]
    public void ATaskAndASeriesCompleteAndTheOfficeShowsTheSeriesCollection()
    {
        RewardTests.Play();
        CollectibleModule lCollectibles = CollectibleModule.Instance;
        RewardModule.Instance.GiveReward(RewardTests.Reward(ERewardType.DamnBigCakeSlice, 5));
        Assert.Equal((int)ECollectibleCondition.Used, lCollectibles.GetUnlockedCollectible(3).GetHighestCondition());

        RewardModule.Instance.GiveReward(new RewardData { Type = ERewardType.Collectible, Quantity = 1, SpecificId = 1, CustomizationId = (int)ECollectibleCondition.Signed });
        Assert.False(lCollectibles.SeriesSystem.GetSeries(1).IsComplete);
        RewardModule.Instance.GiveReward(new RewardData { Type = ERewardType.Collectible, Quantity = 1, SpecificId = 2, CustomizationId = (int)ECollectibleCondition.Mint });
        Assert.True(lCollectibles.SeriesSystem.GetSeries(1).IsComplete);
        Assert.Equal(ECollectibleCondition.Mint, lCollectibles.SeriesSystem.GetSeries(1).Condition);

        // The office opens at level 1 instead of 8; its HUD button unlocks on the next frame.
        lCollectibles.Configuration.levelRequirement = 1;
        GameRun.Until(() => false, 1);
        CheatTests.Tap(HUDManager.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>().CollectibleOfficeButton);
        CollectibleOfficeController lOffice = (CollectibleOfficeController)RewardTests.Shown(EScreen.CollectibleOffice);
        lOffice.OnCollectibleSeriesButtonClicked(1);
        CollectibleCollectionView lCollection = RewardTests.Shown(EScreen.CollectibleCollection).GetComponent<CollectibleCollectionView>();
        Assert.Equal("2/2", lCollection.SeriesCollectionProgress.text);
        // The series' two collectibles make one row; the series set again (a second Ready) rebuilds it.
        Assert.True(GameRun.Until(() => lCollection.CollectibleRowScrollList.Count == 1, 300));
        ((CollectibleCollectionController)RewardTests.Shown(EScreen.CollectibleCollection)).Model.SetTargetSeries(1, 2);
        GameRun.Until(() => false, 30);
        Assert.Equal(1, lCollection.CollectibleRowScrollList.Count);

        lCollection.ExecuteBackButton();
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.CollectibleCollection) == null, 300));
        lOffice.OnCloseButtonClicked();
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.CollectibleOffice) == null, 300));
    }

    /// <summary>
    /// The cake task's first target (five slices, the collectible used) gives its booth earnings buff, 5%:
    /// a comic stand one sale short of its full bank, filled by the attendants, has its 50 soft currency
    /// reward raised to 53.
    /// </summary>
    [Fact]
    public void TheCakeTasksBuffRaisesABoothsEarningsByFivePercent()
    {
        AttendantTests.RestartWithSave(aState =>
        {
            aState.UserLevel = 2;
            aState.BoothList.Add(new BoothData { UniqueId = SaveUtil.GetUniqueId(), ReferenceIdentifier = 1, GridX = 10, GridZ = 10, IsBuilt = true, NormalizedHealth = 1, TotalSales = 19 });
        });
        // The stand's loot table draws its soft currency reward.
        RewardModule.Instance.GetLootTableById(1).rewardList.RemoveAll(aReward => aReward.type != (int)ERewardType.SoftCurrency);
        BoothController lStand = CrowdComponent.Instance.ConventionComponent.Booths.Single(aBooth => aBooth.Template.referenceId == 1);
        RewardModule.Instance.GiveReward(RewardTests.Reward(ERewardType.DamnBigCakeSlice, 5));

        Assert.True(GameRun.Until(() => lStand.RewardSystem.IsWaitingRewardCollection, 3000));
        Assert.Equal(53, lStand.RewardSystem.Rewards.Single(aReward => aReward.Type == EDooberType.SoftCurrency).Quantity);
    }
}
