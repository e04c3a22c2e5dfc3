using System;
using System.Linq;
using BelmeZa;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The shop popup in the running convention (ShopPopupView, ShopItemView, ShopModule).</summary>
public class ShopRunTests : IDisposable
{
    public void Dispose()
    {
        GameRun.Stop();
        BillingService.Reset();
    }

    /// <summary>Taps a button of the showdown HUD (the shop buttons) and returns the shop popup's items once listed.</summary>
    private static ShopItemView[] OpenShop(string aHudButton)
    {
        UIScreen lHud = HUDManager.Instance.GetHudScreen(EScreen.HudShowdown);
        lHud.GetComponentsInChildren<ButtonIgloo>(true).First(b => b.name == aHudButton).onClick.Invoke();
        UIScreen lShop = RewardTests.Shown(EScreen.PopupShop);
        Assert.True(GameRun.Until(() => lShop.GetComponentsInChildren<ShopItemView>().Length > 0, 300));
        return lShop.GetComponentsInChildren<ShopItemView>();
    }

    /// <summary>The item's buy button, then its confirmation (the handler its confirm button calls).</summary>
    private static void Buy(ShopItemView aItem)
    {
        CheatTests.Tap(aItem.m_BuyButton);
        aItem.OnConfirmBuyButtonClicked();
    }

    private static void CloseShop()
    {
        ((ShopPopupController)ConManScreenManager.Instance.GetScreen(EScreen.PopupShop)).OnCloseButtonClicked();
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.PopupShop) == null, 120));
    }

    /// <summary>
    /// With 1000 soft and 20 hard currency: the soft currency pack costs 10 hard; then the con bag for
    /// 20 hard is refused (the not-enough popup offers the shop) and the one for 1500 soft is bought,
    /// its bag waiting to be opened.
    /// </summary>
    [Fact]
    public void ItemsAreBoughtWithSoftAndHardCurrencyAndRefusedWhenShort()
    {
        RewardTests.Play();
        InventoryModule lInventory = InventoryModule.Instance;

        Buy(Assert.Single(OpenShop("m_SoftCurrencyButton")));
        Assert.Equal((2000, 10), (lInventory.SoftCurrency.Quantity, lInventory.HardCurrency.Quantity));
        CloseShop();

        // A promotion ratio set for a later sale: with no sale on, the bag shows and costs its full price.
        ShopModule.Instance.GetShop(EShop.ConBag).shopItemList.ForEach(i => i.promotionRatio = 0.5);
        ShopItemView[] lConBags = OpenShop("m_ConBagButton");
        CheatTests.Tap(lConBags.Single(i => i.m_BundlePriceText.text == "20").m_BuyButton);
        GenericQuestionPopupView lShort = RewardTests.Shown(EScreen.PopupGenericQuestion).GetComponent<GenericQuestionPopupView>();
        lShort.CancelButton.onClick.Invoke();
        Assert.Equal(10, lInventory.HardCurrency.Quantity);

        Buy(lConBags.Single(i => i.m_BundlePriceText.text == "1,500" || i.m_BundlePriceText.text == "1500"));
        Assert.Equal((500, 10), (lInventory.SoftCurrency.Quantity, lInventory.HardCurrency.Quantity));
        Assert.Equal(1, Assert.Single(SaveModule.Instance.ActiveSaveState.UnopenedConBagList).ReferenceIdentifier);
    }

    /// <summary>
    /// The store sells the hard currency pack; bought in the hard currency shop, the store does not
    /// take the payment (the stand-in's purchase ends cancelled) and no currency comes.
    /// </summary>
    [Fact]
    public void AnInAppPurchaseTheStoreRefusesGivesNothing()
    {
        BillingService.Open();
        BillingService.SetProduct("hard_currency_pack", 1.99m, "USD");
        RewardTests.Play();
        int lHard = InventoryModule.Instance.HardCurrency.Quantity;

        ShopItemView lPack = Assert.Single(OpenShop("m_HardCurrencyButton"));
        Assert.Equal("1.99 USD", lPack.m_BundlePriceText.text);
        var lAnswers = new System.Collections.Generic.List<ShopModule.ETransactionStatusCode>();
        ShopModule.Instance.TransactionProcessed += lAnswers.Add;
        Buy(lPack);
        Assert.True(GameRun.Until(() => BillingService.WaitingPurchase == "hard_currency_pack", 600));
        Assert.True(BillingService.Cancel());

        Assert.Equal(new[] { ShopModule.ETransactionStatusCode.CancelledByUser }, lAnswers);
        Assert.Equal(lHard, InventoryModule.Instance.HardCurrency.Quantity);
    }

    /// <summary>
    /// A day after the game's start the starter offer shows while the store is closed: its Buy is answered
    /// as a failed purchase (the shop done processing) and the in-app purchase error message tells of it.
    /// </summary>
    [Fact]
    public void TheSpecialOfferBoughtWithTheStoreClosedIsAnsweredAsAFailure()
    {
        RewardTests.Play();
        SaveModule.Instance.ActiveSaveState.StartTimestamp -= 2.0 * RewardModule.OneDay;
        SaveModule.Instance.SaveCurrentState(true);
        GameRun.Restart();
        SpecialOfferPopupView lOffer = RewardTests.Shown(EScreen.PopupSpecialOffer).GetComponent<SpecialOfferPopupView>();
        var lAnswers = new System.Collections.Generic.List<ShopModule.ETransactionStatusCode>();
        ShopModule.Instance.TransactionProcessed += lAnswers.Add;

        lOffer.BuyButton.onClick.Invoke();
        var lMessage = (GenericMessagePopupData)RewardTests.Shown(EScreen.PopupGenericMessage).GetComponent<BasePopupController>().PopupData;
        Assert.Equal(new[] { ShopModule.ETransactionStatusCode.UnknownError }, lAnswers);
        Assert.Equal(EUiStringId.GetString(EUiStringId.In_App_Purchase_Error_Popup_Text), lMessage.MessageText);
    }
}
