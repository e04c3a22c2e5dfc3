/*
 * Groups ShopItem entries under a reference id, with promotion start and end strings, as
 * serializable Template data.
 */
using System;
using System.Collections.Generic;
using com.garrarel.conman.shop.type.item;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.shop.type
{
    [Serializable]
    public class Shop : Template
    {
        public int referenceId;
        
        public List<ShopItem> shopItemList;
        
        /// <summary>
        /// The promotion bounds stay raw strings. No parsing or date check happens in this class.
        /// </summary>
        public string promotionStart;
        
        public string promotionEnd;
        
        public Shop()
        {
        
        }

        public override string ToString()
        {
            return "[Shop "
                    + "referenceId=\"" + referenceId + "\", "
                    + "shopItemList=\"" + shopItemList + "\", "
                    + "promotionStart=\"" + promotionStart + "\", "
                    + "promotionEnd=\"" + promotionEnd + "\"]";
        }
    }
}
