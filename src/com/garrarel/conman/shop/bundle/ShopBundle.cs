/*
 * Lists the ShopBundleItem entries of a bundle under a reference id as serializable Template data.
 * ToString shows itemList as its type name.
 */
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.shop.bundle
{
    [System.Serializable]
    public class ShopBundle : Template
    {
        public int referenceId;

        public List<ShopBundleItem> itemList;
        
        public ShopBundle()
        {
        
        }
    
        public override string ToString()
        {
            return "[ShopBundle " 
                    + "referenceId=\"" + referenceId + "\", "
                    + "itemList=\"" + itemList + "\"]";
        }
    }
}
