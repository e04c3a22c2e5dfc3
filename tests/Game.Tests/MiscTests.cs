/*
 * Calls shared helpers directly, with no game running: a weighted loot roll with its quantity
 * formula, JSON text read into a dictionary, and Messenger broadcasts to listeners of two
 * different signatures.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using MiveDor;
using com.garrarel.conman.reward.loot;
using Xunit;

/// <summary>
/// Shared game helpers: loot table rolls and the game-wide messages missions and tasks count.
/// </summary>
public class MiscTests
{
    [Fact]
    public void LootRollDrawsOnlyEnabledWeightedEntriesAndEvaluatesQuantity()
    {
        // Only the third entry can be drawn: the first is disabled and the second has weight 0.
        // The 50 rolls check this repeatedly.
        var lList = new List<RewardProbability>
        {
            new RewardProbability { enabled = false, weight = 100, type = (int)ERewardType.HardCurrency, quantityFormula = "1" },
            new RewardProbability { enabled = true, weight = 0, type = (int)ERewardType.Experience, quantityFormula = "1" },
            new RewardProbability { enabled = true, weight = 1, type = (int)ERewardType.SoftCurrency, quantityFormula = "2*5" },
        };
        for (int i = 0; i < 50; i++)
        {
            RewardData lReward = RewardUtil.GetRewardFromProbabilityList(lList);
            Assert.Equal(ERewardType.SoftCurrency, lReward.Type);
            // The formula "2*5" is evaluated to 10.
            Assert.Equal(10, lReward.Quantity);
        }
        // An empty list gives no reward at all (null).
        Assert.Null(RewardUtil.GetRewardFromProbabilityList(new List<RewardProbability>()));
    }

    [Fact]
    public void JsonObjectTextGivesItsDictionary()
    {
        Dictionary<string, object> lData = MiveDor.DictionaryExtensions.getDictionaryFromJSON("{\"code\":\"GIFT\",\"gift\":{\"gems\":5}}");
        Assert.Equal("GIFT", lData.getString("code"));
        // Numbers come back from the JSON as doubles, so the value is 5.0 and not 5.
        Assert.Equal(5.0, lData.getDictionary("gift")["gems"]);
    }

    [Fact]
    public void MessengerReachesListenersOfTheSignatureUntilRemoved()
    {
        int lCount = 0;
        int lSales = 0;
        Action lCounter = () => lCount++;
        Action<int> lSale = aAmount => lSales += aAmount;
        // The event name has a class prefix so it stays apart from the game's own events.
        Messenger.AddListener("MiscTests.Sale", lCounter);
        Messenger.AddListener("MiscTests.Sale", lSale);

        Messenger.Broadcast("MiscTests.Sale", 25);
        Messenger.RemoveListener("MiscTests.Sale", lCounter);
        Messenger.RemoveListener("MiscTests.Sale", lSale);
        Messenger.Broadcast("MiscTests.Sale", 25);

        // One broadcast with an int reached both the parameterless listener and the int listener.
        // After both were removed, the second broadcast reached neither.
        Assert.Equal(1, lCount);
        Assert.Equal(25, lSales);
    }
}
