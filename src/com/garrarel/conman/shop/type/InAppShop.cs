/*
 * Groups InAppShopItem entries under a reference id as serializable Template data.
 */
using System;
using System.Collections.Generic;
using com.garrarel.conman.shop.type.item;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.shop.type
{
    [Serializable]
    public class InAppShop : Template
    {
        public int referenceId;
        
        public List<InAppShopItem> shopItemList;
        
        public InAppShop()
        {
        
        }

        public override string ToString()
        {
            // shopItemList prints as the list's type name, and a null list prints as empty quotes.
            return "[InAppShop "
                    + "referenceId=\"" + referenceId + "\", "
                    + "shopItemList=\"" + shopItemList + "\"]";
        }
    }
}
