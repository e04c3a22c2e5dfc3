/*
 * Serializable Template base for collectibles, holding an enabled flag, a reference id and string,
 * localization ids, a duplicate-price formula kept as text, an int rarity and a ShopItem.
 * NormalCollectible, SeriesCollectible and TaskCollectible derive from it.
 */
using System;

namespace com.garrarel.conman.collectible.type
{
    [Serializable]
    public class AbstractCollectible : com.garrarel.snowstorm.template.Template
    {
        public bool enabled;
        public int referenceId;
        public string referenceString;
        public allalor.localization.driver.messaging.LocalizationId nameLocalizationId;
        public allalor.localization.driver.messaging.LocalizationId descriptionLocalizationId;
        public string duplicatePriceFormula;
        public int rarity;
        public com.garrarel.conman.shop.type.item.ShopItem shopItem;

        //-----------------------------------
        //	Public Methods

        public override String ToString()
        {
            // shopItem is left out of this string. The subclasses override ToString and print none
            // of these fields.
            return "[AbstractCollectible enabled=\"" + enabled + "\", referenceId=\"" + referenceId + "\", referenceString=\"" + referenceString + "\", nameLocalizationId=\"" + nameLocalizationId + "\", descriptionLocalizationId=\"" + descriptionLocalizationId + "\", duplicatePriceFormula=\"" + duplicatePriceFormula + "\", rarity=\"" + rarity + "\"]";
        }
    }
}
