/*
 * Two tests drive the shop's outside services through the game's own components. Analytics events
 * and Engage decisions go through AnalyticsManager into the DDNA singleton, and purchases go
 * through InAppPurchaseController into BillingService. DDNA, BillingService, EngineLoop and the
 * template cache are process-wide state, so each test resets them before it starts and again when
 * it ends. The purchase test also seeds the template cache with an InAppShop listing the
 * gems_small SKU, which the controller reports as available once the billing service offers it.
 */
using System.Collections.Generic;
using System.Linq;
using allalor.common.patterns;
using BelmeZa;
using com.garrarel.conman.shop.type;
using com.garrarel.conman.shop.type.item;
using DeltaDNA;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using SnowstormTemplateManager = com.garrarel.snowstorm.template.TemplateManager;

/// <summary>
/// Analytics (AnalyticsManager and its DeltaDNA controller, Engage decisions) and in-app purchases
/// (InAppPurchaseController against the billing service stand-in).
/// </summary>
public class ShopTests
{
    /// <summary>
    /// An event logged through the manager reaches DeltaDNA with its parameters; the GameStart
    /// engagement's answer becomes the shop's price modifiers and in-app shop id.
    /// </summary>
    [Fact]
    public void AnalyticsEventsReachDeltaDNAAndEngageDecidesShopModifiers()
    {
        EngineLoop.Reset();
        // The singleton must be emptied here, or events recorded by another test would break the
        // Assert.Single below.
        DDNA.Reset();
        var managers = new GameObject("Managers");
        var controller = managers.AddComponent<DeltaDNAAnalyticController>();
        // The configuration is a freshly created asset, so every setting in it keeps its default
        // value.
        controller.m_Configuration = ScriptableObject.CreateInstance<DeltaDNAConfiguration>();
        AnalyticsManager manager = managers.AddComponent<AnalyticsManager>();

        // The event's properties turn into camel-case parameter keys: Purchase becomes "purchase"
        // and BattleRatio becomes "battleRatio", as checked below.
        manager.LogEvent(new FirstHcPurchaseAnalyticEvent { Purchase = "Starter Pack", BattleRatio = 50 });

        GameEvent recorded = Assert.Single(DDNA.Instance.RecordedEvents);
        Assert.Equal("firstHcPurchase", recorded.Name);
        Assert.Equal("Starter Pack", recorded.Parameters["purchase"]);
        Assert.Equal(50, recorded.Parameters["battleRatio"]);

        // The per-item modifier arrives as a JSON string and the plain numbers arrive as long
        // values; the assertions show that both are converted into the Engage properties.
        DDNA.Instance.EngageResponses["GameStart"] = new Dictionary<string, object>
        {
            { "parameters", new Dictionary<string, object>
                {
                    { "softCurrencyShopItemPriceModifier", "{\"modifier\":[{\"referenceId\":12,\"priceModifier\":80}]}" },
                    { "conBagShopItemPriceGlobalModifier", 50L },
                    { "inAppPurchaseShopId", 7L }
                }
            }
        };
        // No EngineLoop step follows, so the assertions rely on the response being applied within
        // this call.
        manager.Engage.RequestGameStartEngagement();

        ItemModifier modifier = Assert.Single(manager.Engage.SoftCurrencyShopItemPriceModifierList.modifier);
        Assert.Equal(12, modifier.referenceId);
        Assert.Equal(80, modifier.priceModifier);
        Assert.Equal(50, manager.Engage.ConBagShopItemGlobalPriceModifier);
        // The response carries no soft-currency global modifier, so that property keeps -1.
        Assert.Equal(-1, manager.Engage.SoftCurrencyShopItemGlobalPriceModifier);
        Assert.Equal(7, manager.Engage.InAppPurchaseShopId);
        EngineLoop.Reset();
    }

    /// <summary>
    /// The store stays unavailable until it is open; then a purchase completes only once paid, and
    /// a cancelled one reports the user's cancellation.
    /// </summary>
    [Fact]
    public void InAppPurchaseSucceedsOnlyWhenPaid()
    {
        EngineLoop.Reset();
        BillingService.Reset();
        var cache = Singleton<SnowstormTemplateManager>.Instance.TemplateCache.Cache;
        // The cache is cleared before seeding, so the controller sees only the one shop built
        // below.
        cache.Clear();
        cache.Put(new InAppShop
        {
            Id = "InAppShop01",
            shopItemList = new List<InAppShopItem> { new InAppShopItem { inAppSku = "gems_small" } }
        });
        var results = new List<InAppPurchaseController.EPurchaseStatusCode>();
        InitializationFailureReason? failure = null;
        var purchases = new GameObject("Shop").AddComponent<InAppPurchaseController>();
        // Both handlers are attached before the first Initialize, so its failure and every
        // purchase result are captured.
        purchases.InitializationFailed += aReason => failure = aReason;
        purchases.PurchaseProcessCompleted = (aProduct, aStatus) =>
        {
            results.Add(aStatus);
            return PurchaseProcessingResult.Complete;
        };

        purchases.Initialize();
        // After Reset the billing service is closed, so initialization fails with
        // PurchasingUnavailable.
        Assert.Equal(InitializationFailureReason.PurchasingUnavailable, failure);
        Assert.False(purchases.IsProductAvailable("gems_small"));

        BillingService.Open();
        BillingService.SetProduct("gems_small", 0.99m, "USD");
        // Initialize is called a second time once the service is open and the SKU is priced, which
        // shows initialization can be retried.
        purchases.Initialize();
        Assert.True(purchases.IsProductAvailable("gems_small"));
        Assert.Equal(0.99m, purchases.GetInAppPurchasePrice("gems_small").localizedPrice);

        purchases.Purchase("gems_small");
        // Purchase only starts the transaction: nothing is reported until the pending payment is
        // settled by Pay or Cancel.
        Assert.Empty(results);
        Assert.True(BillingService.Pay());
        purchases.Purchase("gems_small");
        Assert.True(BillingService.Cancel());

        // The order of results follows the order in which payments were settled: the paid one
        // first, then the cancelled one.
        Assert.Equal(new[] { InAppPurchaseController.EPurchaseStatusCode.Success, InAppPurchaseController.EPurchaseStatusCode.UserCancelled }, results);
        Assert.Empty(BillingService.UnconfirmedPurchases);
        cache.Clear();
        BillingService.Reset();
        EngineLoop.Reset();
    }
}
