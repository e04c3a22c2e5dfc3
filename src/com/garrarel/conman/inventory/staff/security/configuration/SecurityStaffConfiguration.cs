/*
 * Holds serializable security staff settings: the same slot, hiring, name, speed and task fields
 * as the maintenance and promo staff types, plus frisking loot table ids and a frisking drop
 * chance. The shared fields are declared separately in each type rather than inherited. Edits to
 * the shared set must therefore be made in all three.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;
using com.garrarel.conman.inventory.staff;

namespace com.garrarel.conman.inventory.staff.security.configuration
{
	[Serializable]
	public class SecurityStaffConfiguration : Template {
		
		public List<StaffSlot> staffSlotList;

		public int initialJobsRemaining;

		public string hirePriceFormula;
		
		public int hireCurrencyType;

		public List<int> contractEndTweetIdList;

		public string maleNameLocalizationResourceFormat;
		
		public int maleNameLocalizationCount;

		public string femaleNameLocalizationResourceFormat;
		
		public int femaleNameLocalizationCount;

		public int walkSpeedPercentage;

		public int runSpeedPercentage;

		public List<int> staffTaskList;

		public List<int> friskingLootTableList;

		/// <summary>
		/// The drop chance is a double with no range check, so nothing here keeps it between 0 and
		/// 1 or between 0 and 100; whatever reads it sets its scale.
		/// </summary>
		public double friskingDropChance;

		public SecurityStaffConfiguration(): base() {
		}

		public override string ToString() {
			return "[SecurityStaffConfiguration staffSlotList=\"" + this.staffSlotList + "\", initialJobsRemaining=\"" + this.initialJobsRemaining + "\", hirePriceFormula=\"" + this.hirePriceFormula + "\", hireCurrencyType=\"" + this.hireCurrencyType + "\", contractEndTweetIdList=\"" + this.contractEndTweetIdList + "\", maleNameLocalizationResourceFormat=\"" + this.maleNameLocalizationResourceFormat + "\", maleNameLocalizationCount=\"" + this.maleNameLocalizationCount + "\", femaleNameLocalizationResourceFormat=\"" + this.femaleNameLocalizationResourceFormat + "\", femaleNameLocalizationCount=\"" + this.femaleNameLocalizationCount + "\", walkSpeedPercentage=\"" + this.walkSpeedPercentage + "\", runSpeedPercentage=\"" + this.runSpeedPercentage + "\", staffTaskList=\"" + this.staffTaskList + "\", friskingLootTableList=\"" + this.friskingLootTableList + "\", friskingDropChance=\"" + this.friskingDropChance + "\"]";
		}
	}
}
