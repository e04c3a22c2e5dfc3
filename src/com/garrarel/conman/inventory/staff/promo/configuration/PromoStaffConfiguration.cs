/*
 * Holds serializable promo staff settings, field for field the same as
 * MaintenanceStaffConfiguration: slots, starting jobs, a hire price formula and currency type,
 * contract-end tweet ids, male and female name formats with counts, speed percentages and task
 * ids. Only the class name in the ToString output differs, and that name is how log lines tell the
 * two apart.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;
using com.garrarel.conman.inventory.staff;

namespace com.garrarel.conman.inventory.staff.promo.configuration
{
	[Serializable]
	public class PromoStaffConfiguration : Template {
		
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

		public PromoStaffConfiguration(): base() {
		}

		public override string ToString() {
			return "[PromoStaffConfiguration staffSlotList=\"" + this.staffSlotList + "\", initialJobsRemaining=\"" + this.initialJobsRemaining + "\", hirePriceFormula=\"" + this.hirePriceFormula + "\", hireCurrencyType=\"" + this.hireCurrencyType + "\", contractEndTweetIdList=\"" + this.contractEndTweetIdList + "\", maleNameLocalizationResourceFormat=\"" + this.maleNameLocalizationResourceFormat + "\", maleNameLocalizationCount=\"" + this.maleNameLocalizationCount + "\", femaleNameLocalizationResourceFormat=\"" + this.femaleNameLocalizationResourceFormat + "\", femaleNameLocalizationCount=\"" + this.femaleNameLocalizationCount + "\", walkSpeedPercentage=\"" + this.walkSpeedPercentage + "\", runSpeedPercentage=\"" + this.runSpeedPercentage + "\", staffTaskList=\"" + this.staffTaskList + "\"]";
		}
	}
}
