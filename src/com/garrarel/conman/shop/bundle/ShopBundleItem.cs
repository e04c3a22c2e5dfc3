/*
 * Describes one item in a shop bundle: an enabled flag, a type code, quantity formula text, a
 * specific id and a customization id. These default to true, 0, "1", 0 and 0.
 */
namespace com.garrarel.conman.shop.bundle
{
    [System.Serializable]
    public class ShopBundleItem
    {
        public bool enabled = true;

        public int type = 0;
        
        public string quantityFormula = "1";

        public int specificId = 0;

        public int customizationId = 0;
        
        public ShopBundleItem()
        {
        
        }
    
        public override string ToString()
        {
            return "[ShopBundleItem " 
                    + "enabled=\"" + enabled + "\", "
                    + "type=\"" + type + "\", "
                    + "quantityFormula=\"" + quantityFormula + "\", "
                    + "specificId=\"" + specificId + "\"]";
        }
    }
}
