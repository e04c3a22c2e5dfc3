/*
 * Extends AbstractShopItem with a currency type, price formula text defaulting to "1" and a
 * promotion ratio defaulting to 1.0. ToString prints only these three.
 */
using System;
using com.garrarel.conman.shop.bundle;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.shop.type.item
{
    [Serializable]
    public class ShopItem : AbstractShopItem
    {
        public int currencyType;

        public string priceFormula = "1";

        public double promotionRatio = 1.0;

        public ShopItem()
        {
        
        }

        public override string ToString()
        {
            return "[ShopItem priceFormula=\"" + priceFormula + "\", currencyType=\"" + currencyType + "\", promotionRatio=\"" + promotionRatio + "\"]";
        }
    }
}
