using System;
using System.Linq;
using BelmeZa;
using com.garrarel.conman.doober;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Rewards in the running convention (RewardModule): each reward type granted, the level-up
/// popups, doobers, con bags, the daily reward and the special offer.
/// </summary>
public class RewardTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    /// <summary>Runs frames until the screen of that type is shown and started.</summary>
    internal static UIScreen Shown(EScreen aType, int aMaxFrames = 600)
    {
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(aType) != null, aMaxFrames), aType + " not shown");
        GameRun.Until(() => false, 2);
        return ConManScreenManager.Instance.GetScreen(aType);
    }

    /// <summary>The running convention, its HUDs started (they start on their first frames).</summary>
    internal static void Play()
    {
        GameRun.StartConvention();
        GameRun.Until(() => false, 20);
    }

    internal static RewardData Reward(ERewardType aType, int aQuantity, int aSpecificId = 0)
    {
        return new RewardData { Type = aType, Quantity = aQuantity, SpecificId = aSpecificId };
    }

    /// <summary>
    /// Currencies, a theme booth, a collectible and a cake slice are granted at once; experience past
    /// a level queues the level-up popup, which shows the level's rewards (already given) and closes
    /// back to the convention; then a superfan token.
    /// </summary>
    [Fact]
    public void EachRewardTypeIsGrantedAndTheLevelUpShowsItsRewards()
    {
        Play();
        RewardModule rewards = RewardModule.Instance;
        InventoryModule inventory = InventoryModule.Instance;
        int soft = inventory.SoftCurrency.Quantity, hard = inventory.HardCurrency.Quantity;

        rewards.GiveReward(Reward(ERewardType.SoftCurrency, 100));
        rewards.GiveReward(Reward(ERewardType.HardCurrency, 5));
        rewards.GiveReward(Reward(ERewardType.ThemeBooth, 2, 11));
        rewards.GiveReward(new RewardData { Type = ERewardType.Collectible, Quantity = 1, SpecificId = 1, CustomizationId = (int)ECollectibleCondition.Mint });
        rewards.GiveReward(Reward(ERewardType.DamnBigCakeSlice, 2));

        Assert.Equal(soft + 100, inventory.SoftCurrency.Quantity);
        Assert.Equal(hard + 5, inventory.HardCurrency.Quantity);
        Assert.Equal(2, inventory.GetQuantityForInventoryItemId(11));
        Assert.Equal((int)ECollectibleCondition.Mint, CollectibleModule.Instance.GetUnlockedCollectible(1).GetHighestCondition());
        Assert.Equal(0.4, CollectibleModule.Instance.TaskSystem.GetTask(ECollectibleTask.BigDamnCake).Data.NormalizedProgress, 3);

        // 250 experience reaches level 2, which gives 200 soft currency, and every level 100 more.
        soft = inventory.SoftCurrency.Quantity;
        rewards.GiveReward(Reward(ERewardType.Experience, 250));
        Assert.Equal(2, inventory.UserLevel);
        UIScreen popup = Shown(EScreen.PopupLevelUp);
        Assert.Equal(soft + 300, inventory.SoftCurrency.Quantity);
        Assert.Equal("2", popup.GetComponent<LevelUpPopupView>().m_LevelText.text);

        bool closed = false;
        rewards.LevelUpPopupsClosed += aIsParaCon => closed = true;
        ((LevelUpPopupController)popup).OnCloseButtonClicked();
        Assert.True(GameRun.Until(() => closed, 600));

        rewards.GiveReward(Reward(ERewardType.SuperfanButton, 1, (int)ESuperfan.LordOfTheSeth));
        Assert.Equal(1, SuperfanModule.Instance.GetSuperfan(ESuperfan.LordOfTheSeth).Progression.Tokens);
    }

    /// <summary>
    /// A doober lies on the floor, saved: it comes back after a restart; a tap collects it, it flies to
    /// the HUD and gives its currency there, and leaves the save: after the next restart (the quit saves
    /// the game) the currency is kept and the doober gone.
    /// </summary>
    [Fact]
    public void ADooberIsSavedTappedAndFliesToTheHudWithItsReward()
    {
        Play();
        Vector3 lFloor = CameraUtil.CameraTarget.transform.position;
        DooberModule.Instance.SpawnDoober(lFloor, new DooberCreationData { Type = EDooberType.SoftCurrency, Quantity = 40 });
        DooberSaveData lSaved = Assert.Single(SaveModule.Instance.ActiveSaveState.DooberList);
        Assert.Equal(40, lSaved.Quantity);
        // Written as a booth's reward bubble writes the doobers it spawns.
        SaveModule.Instance.SaveCurrentState(true);

        GameRun.Restart();
        GameRun.Until(() => false, 60);
        Doober lDoober = Assert.Single(Object.FindObjectsOfType<Doober>(), d => d.SaveData != null);
        int lSoft = InventoryModule.Instance.SoftCurrency.Quantity;
        FloorTests.Tap(lDoober.transform.position);
        Assert.Equal(lSoft, InventoryModule.Instance.SoftCurrency.Quantity);
        HudDoober lFlying = Object.FindObjectOfType<HudDoober>();
        Assert.NotNull(lFlying);

        Assert.True(GameRun.Until(() => InventoryModule.Instance.SoftCurrency.Quantity == lSoft + 40, 300));
        Assert.Empty(SaveModule.Instance.ActiveSaveState.DooberList);

        GameRun.Restart();
        GameRun.Until(() => false, 60);
        Assert.Equal(lSoft + 40, InventoryModule.Instance.SoftCurrency.Quantity);
        Assert.DoesNotContain(Object.FindObjectsOfType<Doober>(), d => d.SaveData != null);
    }

    /// <summary>
    /// A golden con bag: its popup opens over the paused convention, rolls one reward per loot table
    /// and gives them piece by piece, one after the other, then closes, clears the bag and resumes
    /// the convention.
    /// </summary>
    [Fact]
    public void AConBagOpensRewardByRewardInItsPopup()
    {
        Play();
        InventoryModule lInventory = InventoryModule.Instance;
        int lCurrencies = lInventory.SoftCurrency.Quantity + lInventory.HardCurrency.Quantity;
        RewardModule.Instance.GiveReward(Reward(ERewardType.GoldenConBag, 1, 2));
        Assert.Equal(2, Assert.Single(SaveModule.Instance.ActiveSaveState.UnopenedConBagList).ReferenceIdentifier);

        ConBagPopupController lPopup = (ConBagPopupController)Shown(EScreen.PopupConBag);
        Assert.True(ConventionModule.Instance.IsConventionPaused);
        // Three loot tables, each reward split in pieces: the pieces come one by one.
        var lGiven = new System.Collections.Generic.List<RewardData>();
        RewardModule.Instance.OnRewardCollected += lGiven.Add;
        Assert.True(GameRun.Until(() => lGiven.Count == 1, 600));
        Assert.Equal(1, lGiven.Count);
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.PopupConBag) == null, 3000));
        // The first table gives currency or experience, the second the theme booth 1 (the third, a
        // collectible, is below its level and dropped).
        Assert.Equal(1, lInventory.GetQuantityForInventoryItemId(1));
        Assert.Equal(lCurrencies + lGiven.Where(r => r.Type == ERewardType.SoftCurrency || r.Type == ERewardType.HardCurrency).Sum(r => r.Quantity),
            lInventory.SoftCurrency.Quantity + lInventory.HardCurrency.Quantity);
        Assert.Empty(SaveModule.Instance.ActiveSaveState.UnopenedConBagList);
        Assert.False(ConventionModule.Instance.IsConventionPaused);
    }

    /// <summary>
    /// Comes back to the game aLater after the first launch (a restart on the saved game, with the
    /// server's clock that far ahead), taps Collect in the daily reward popup it shows and taps the
    /// prize's doober; returns the soft currency it gave.
    /// </summary>
    private static int CollectTheDailyReward(TimeSpan aLater)
    {
        GameRun.Restart(aServer => aServer.ClockOffset = aLater);
        UIScreen lPopup = Shown(EScreen.PopupDailyReward);
        int lSoft = InventoryModule.Instance.SoftCurrency.Quantity;
        lPopup.GetComponentsInChildren<ButtonIgloo>(true).First(b => b.name == "m_CollectButton").onClick.Invoke();
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.PopupDailyReward) == null, 600));
        GameRun.Until(() => false, 40);
        FloorTests.Tap(Object.FindObjectsOfType<Doober>().Single(d => d.SaveData != null).transform.position);
        Assert.True(GameRun.Until(() => InventoryModule.Instance.SoftCurrency.Quantity > lSoft, 300));
        return InventoryModule.Instance.SoftCurrency.Quantity - lSoft;
    }

    /// <summary>
    /// From level 4 the daily reward popup comes at each launch once a day has passed: the first
    /// days' prizes in turn, and the first one again after a day missed.
    /// </summary>
    [Fact]
    public void TheDailyRewardGoesOnOverConsecutiveDaysAndStartsOverAfterAMissedOne()
    {
        Play();
        // Level 4, where the daily reward starts (experience given through the inventory).
        InventoryModule.Instance.AddExperience(InventoryModule.Instance.ExperienceTable.GetLevelLowerLimit(4));

        Assert.Equal(100, CollectTheDailyReward(TimeSpan.Zero));
        Assert.Equal(1, RewardModule.Instance.ContinuousDaysPlayed);
        // A day (and a minute, more than the server clock's second) passes.
        Assert.Equal(200, CollectTheDailyReward(TimeSpan.FromDays(1) + TimeSpan.FromMinutes(1)));
        Assert.Equal(2, RewardModule.Instance.ContinuousDaysPlayed);
        // Three days pass: a day was missed.
        Assert.Equal(100, CollectTheDailyReward(TimeSpan.FromDays(4) + TimeSpan.FromMinutes(2)));
        Assert.Equal(1, RewardModule.Instance.ContinuousDaysPlayed);
    }

    /// <summary>
    /// A day after the game's start the starter offer shows at launch, with the store's price; bought
    /// and paid through the store, it gives its bundle and closes.
    /// </summary>
    [Fact]
    public void TheStarterOfferComesADayAfterTheStartAndIsBoughtThroughTheStore()
    {
        // The store sells the offer: the billing stand-in, open with the offer's product.
        BillingService.Reset();
        BillingService.Open();
        BillingService.SetProduct("starter_offer", 4.99m, "USD");
        try
        {
            Play();
            // The game was started two days ago.
            SaveModule.Instance.ActiveSaveState.StartTimestamp -= 2.0 * RewardModule.OneDay;
            SaveModule.Instance.SaveCurrentState(true);
            GameRun.Restart();

            SpecialOfferPopupView lOffer = Shown(EScreen.PopupSpecialOffer).GetComponent<SpecialOfferPopupView>();
            Assert.Equal(ESpecialOfferType.NoobBooster, RewardModule.Instance.SpecialOfferType);
            Assert.Equal("4.99 USD", lOffer.PriceLabel.text);
            int lHard = InventoryModule.Instance.HardCurrency.Quantity;
            lOffer.BuyButton.onClick.Invoke();
            Assert.True(GameRun.Until(() => BillingService.WaitingPurchase == "starter_offer", 600));
            Assert.True(BillingService.Pay());

            Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.PopupSpecialOffer) == null, 60));
            Assert.Equal(lHard + 50, InventoryModule.Instance.HardCurrency.Quantity);
            Assert.Equal(2, Assert.Single(SaveModule.Instance.ActiveSaveState.UnopenedConBagList).ReferenceIdentifier);
        }
        finally
        {
            BillingService.Reset();
        }
    }
}
