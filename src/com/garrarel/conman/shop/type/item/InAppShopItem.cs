/*
 * Extends AbstractShopItem with in-app SKU and full-price SKU strings. ToString prints only
 * inAppSku, not the inherited fields.
 */
using System;
using com.garrarel.conman.shop.bundle;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.shop.type.item
{
    [Serializable]
    public class InAppShopItem : AbstractShopItem
    {
        public string inAppSku;

        public string fullPriceInAppSku;

        public InAppShopItem()
        {
        
        }

        public override string ToString()
        {
            return "[InAppShopItem inAppSku=\"" + inAppSku + "\"]";
        }
    }
}
