/*
 * Describes one VIP character as serializable Template data. It holds numeric and string
 * identifiers, an enabled flag, and name, description and quote localization ids. It also holds a
 * list of buff strings, contract and hiring terms, per-sale income and a sales limit, an offline
 * sale interval and a list of integer loot table ids. ToString prints every field.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.vip.type
{
    [Serializable]
    public class Vip : Template
    {
        public int referenceId;
        
        /// <summary>
        /// A string identifier kept beside the numeric referenceId; nothing in this class keeps the
        /// two in step.
        /// </summary>
        public string referenceString;

        public bool enabled = true;
        
        public int characterIdentifier;
        
        public LocalizationId nameLocalizationId;
        
        public LocalizationId descriptionLocalizationId;
        
        public LocalizationId quoteLocalizationId;
        
        public List<string> vipBuffList;
        
        public int contractDuration;
        
        /// <summary>
        /// Read together with hireCostCurrencyType, which holds the currency code for this cost.
        /// </summary>
        public int hireCost;
        
        public int hireCostCurrencyType;
        
        public int incomePerSale;
        
        public int maximumSales;
        
        public int offlineSaleInterval;
        
        public List<int> collectionLootTableList;
        
        public Vip()
        {
        
        }

        public override string ToString()
        {
            // Both lists print as their type name rather than their contents. Null strings or
            // lists print as empty quotes.
            return "[Vip "
                    + "referenceId=\"" + referenceId + "\", "
                    + "enabled=\"" + enabled + "\", "
                    + "referenceString=\"" + referenceString + "\", "
                    + "characterIdentifier=\"" + characterIdentifier + "\", "
                    + "nameLocalizationId=\"" + nameLocalizationId + "\", "
                    + "descriptionLocalizationId=\"" + descriptionLocalizationId + "\", "
                    + "quoteLocalizationId=\"" + quoteLocalizationId + "\", "
                    + "vipBuffList=\"" + vipBuffList + "\", "
                    + "contractDuration=\"" + contractDuration + "\", "
                    + "hireCost=\"" + hireCost + "\", "
                    + "hireCostCurrencyType=\"" + hireCostCurrencyType + "\", "
                    + "incomePerSale=\"" + incomePerSale + "\", "
                    + "maximumSales=\"" + maximumSales + "\", "
                    + "offlineSaleInterval=\"" + offlineSaleInterval + "\", "
                    + "collectionLootTableList=\"" + collectionLootTableList + "\"]";
        }
    }
}
