using System;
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

        lCollection.ExecuteBackButton();
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.CollectibleCollection) == null, 300));
        lOffice.OnCloseButtonClicked();
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.CollectibleOffice) == null, 300));
    }
}
