/*
 * Holds the fields shared by InAppShopItem and ShopItem: an enabled flag, an order, an id, a
 * bundle, an icon name, best-offer and most-popular flags, a message localization id and
 * availability start and end strings. The class is not marked abstract, and it can be constructed
 * directly.
 */
using AllalorTools;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.shop.type.item
{
    [System.Serializable]
    public class AbstractShopItem
    {
        public bool enabled = true;
        
        /// <summary>
        /// Defaults to 1 for items made by the constructor; enabled defaults to true.
        /// </summary>
        public int order = 1;
        
        public string id;
        
        public string bundle;

        public string iconName;

        public bool bestOffer;

        public bool mostPopular;
        
        public LocalizationId messageLocalizationId;

        public string availabilityStart;

        public string availabilityEnd;

        public AbstractShopItem()
        {
        }
        
        public override string ToString()
        {
            return "[AbstractShopItem " 
                   + "enabled=\"" + enabled + "\", "
                   + "order=\"" + order + "\", "
                   + "bundle=\"" + bundle + "\", "
                   + "iconName=\"" + iconName + "\", "
                   + "bestOffer=\"" + bestOffer + "\", "
                   + "mostPopular=\"" + mostPopular + "\", "
                   + "messageLocalizationId=\"" + messageLocalizationId + "\", "
                   + "availabilityStart=\"" + availabilityStart + "\", "
                   + "availabilityEnd=\"" + availabilityEnd + "\"]";
        }
    }
}
