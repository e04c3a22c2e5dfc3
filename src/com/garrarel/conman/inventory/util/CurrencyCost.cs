/*
 * Pairs a currency type code with a quantity as serializable data. ToString prints both for
 * logging.
 */
namespace com.garrarel.conman.inventory.util
{
    [System.Serializable]
    public class CurrencyCost
    {
        /// <summary>
        /// A plain int; no mapping from codes to currencies exists in this class.
        /// </summary>
        public int currencyType;
        
        public int quantity;
        
        public CurrencyCost()
        {
        
        }
    
        public override string ToString()
        {
            return "[CurrencyCost " 
                    + "currencyType=\"" + currencyType + "\", "
                    + "quantity=\"" + quantity + "\"]";
        }
    }
}
