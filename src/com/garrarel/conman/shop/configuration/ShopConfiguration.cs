/*
 * Stores six integer shop settings, in iOS and Android pairs, for the soft currency, hard currency
 * and con bag shops, as serializable Template data.
 */
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.shop.configuration
{
    [System.Serializable]
    public class ShopConfiguration : Template
    {
        /// <summary>
        /// Both platform sets sit side by side; this class has no logic that picks one of them.
        /// </summary>
        public int softCurrencyShopiOS;
        
        public int hardCurrencyShopiOS;

        public int conBagShopiOS;
        
        public int softCurrencyShopAndroid;
        
        public int hardCurrencyShopAndroid;
        
        public int conBagShopAndroid;
        
        public ShopConfiguration()
        {
        
        }
    
        public override string ToString()
        {
            return "[ShopConfiguration " 
                    + "softCurrencyShopiOS=\"" + softCurrencyShopiOS + "\", "
                    + "hardCurrencyShopiOS=\"" + hardCurrencyShopiOS + "\", "
                    + "conBagShopiOS=\"" + conBagShopiOS + "\", "
                    + "softCurrencyShopAndroid=\"" + softCurrencyShopAndroid + "\", "
                    + "hardCurrencyShopAndroid=\"" + hardCurrencyShopAndroid + "\", "
                    + "conBagShopAndroid=\"" + conBagShopAndroid + "\"]";
        }
    }
}
