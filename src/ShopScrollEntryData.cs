using System;
using BelmeZa;
using com.garrarel.conman.shop.type.item;

/// <summary>
/// What one shop row (ShopItemView) is built from: the shop it belongs to, its place in the list,
/// the item sold, the icon of the buy button's currency and the price settings, plus the
/// handlers the row calls.
/// </summary>
public class ShopScrollEntryData
{
    public EShop Shop;
    public int Index;
    public AbstractShopItem Item;
    public RData BuyButtonIconRData;

    /// <summary>
    /// Applied to the item's price (1 leaves it unchanged).
    /// </summary>
    public float PriceModifier = 1f;
    public bool LimitedTimeSaleActive;

    public Action<ShopItemView> BuyButtonClicked;
    public Action<IVirtualScrollItem> ItemAvailabilityExpiredHandler;
    public Action ConfirmBuyButtonClicked;
    public Action ItemPurchaseSuccessful;

    /// <summary>
    /// A real-money item: no price modifier or sale.
    /// </summary>
    public ShopScrollEntryData(EShop aShop, int aIndex, InAppShopItem aItem,
        Action<ShopItemView> aBuyButtonClicked, RData aBuyButtonIconRData)
    {
        Shop = aShop;
        Index = aIndex;
        Item = aItem;
        BuyButtonClicked = aBuyButtonClicked;
        BuyButtonIconRData = aBuyButtonIconRData;
    }

    public ShopScrollEntryData(EShop aShop, int aIndex, ShopItem aItem,
        Action<ShopItemView> aBuyButtonClicked, RData aBuyButtonIconRData, float aPriceModifier,
        bool aLimitedTimeSaleActive, Action<IVirtualScrollItem> aItemAvailabilityExpiredHandler)
    {
        Shop = aShop;
        Index = aIndex;
        Item = aItem;
        BuyButtonClicked = aBuyButtonClicked;
        BuyButtonIconRData = aBuyButtonIconRData;
        PriceModifier = aPriceModifier;
        LimitedTimeSaleActive = aLimitedTimeSaleActive;
        ItemAvailabilityExpiredHandler = aItemAvailabilityExpiredHandler;
    }
}
