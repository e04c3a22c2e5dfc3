/*
 * Serializable base template for booth kinds: identity, localized name and description, type and
 * theme codes, build cost, currency, refund and time, health and auto-repair, the sales economy,
 * attendee capacity, loot tables and availability strings. Subclasses add fields for each booth
 * kind.
 */
using System.Collections.Generic;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.booth.type
{
	[System.Serializable]
    public class AbstractBooth : com.garrarel.snowstorm.template.Template
    {
        /// <summary>
        /// A newly constructed template is enabled.
        /// </summary>
        public bool enabled = true;
        public int referenceId;
        public string referenceString;
        public LocalizationId nameLocalizationId;
        public LocalizationId descriptionLocalizationId;
        public int boothType;
        public int boothTheme;
        public int levelRequirement;
        public int buildCost;
        public int buildCurrencyType;
        public int refundPercentage;
        public int buildExperience;
        public int buildingTime;
        public int health;
        public int autoRepairRestore;
        public double autoRepairInterval;
        public int incomePerSale;
        public int maximumSales;
        public int offlineSaleInterval;
        public int attendeeCapacity;
        public double timeSpentAtBooth;
        /// <summary>
        /// Holds loot table ids. ToString prints this list through List's own ToString, which gives
        /// the type name.
        /// </summary>
        public List<int> collectionLootTableList;
        public bool stackable;
		public string availabilityStart;
		public string availabilityEnd;

        /// <summary>
        /// Builds a one-line bracketed listing of name="value" pairs.
        /// </summary>
        public override string ToString()
        {
            return
                "[AbstractBooth" +
                " enabled=\"" + this.enabled + "\"" +
                ", referenceId=\"" + this.referenceId + "\"" +
                ", referenceString=\"" + this.referenceString + "\"" +
                ", nameLocalizationId=\"" + this.nameLocalizationId + "\"" +
                ", descriptionLocalizationId=\"" + this.descriptionLocalizationId + "\"" +
                ", boothType=\"" + this.boothType + "\"" +
                ", boothTheme=\"" + this.boothTheme + "\"" +
                ", levelRequirement=\"" + this.levelRequirement + "\"" +
                ", buildCost=\"" + this.buildCost + "\"" +
                ", buildCurrencyType=\"" + this.buildCurrencyType + "\"" +
                ", refundPercentage=\"" + this.refundPercentage + "\"" +
                ", buildExperience=\"" + this.buildExperience + "\"" +
                ", buildingTime=\"" + this.buildingTime + "\"" +
                ", health=\"" + this.health + "\"" +
                ", autoRepairRestore=\"" + this.autoRepairRestore + "\"" +
                ", autoRepairInterval=\"" + this.autoRepairInterval + "\"" +
                ", incomePerSale=\"" + this.incomePerSale + "\"" +
                ", maximumSales=\"" + this.maximumSales + "\"" +
                ", offlineSaleInterval=\"" + this.offlineSaleInterval + "\"" +
                ", attendeeCapacity=\"" + this.attendeeCapacity + "\"" +
                ", timeSpentAtBooth=\"" + this.timeSpentAtBooth + "\"" +
                ", collectionLootTableList=\"" + this.collectionLootTableList + "\"" +
                ", stackable=\"" + this.stackable + "\"" +
                "]";
        }
    }
}
