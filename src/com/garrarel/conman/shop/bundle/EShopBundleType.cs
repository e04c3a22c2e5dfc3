namespace com.garrarel.conman.shop.bundle
{
    /// <summary>
    /// Values of ShopBundleItem.type that the code names; a bundle item's type is an ERewardType.
    /// </summary>
    public static class EShopBundleType
    {
        /// <summary>The in-app currency a purchase brings (the hard currency).</summary>
        public const int ECurrency = (int)ERewardType.HardCurrency;
    }
}
