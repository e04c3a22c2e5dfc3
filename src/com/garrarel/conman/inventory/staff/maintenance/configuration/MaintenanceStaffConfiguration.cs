/*
 * Holds serializable maintenance staff settings: slots, starting jobs, a hire price formula and
 * currency type, contract-end tweet ids, male and female name formats with counts, walk and run
 * speed percentages and task ids. PromoStaffConfiguration and SecurityStaffConfiguration declare
 * the same fields without a shared base beyond Template. A change here must therefore be repeated
 * there by hand.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;
using com.garrarel.conman.inventory.staff;

namespace com.garrarel.conman.inventory.staff.maintenance.configuration
{
	[Serializable]
	public class MaintenanceStaffConfiguration : Template {
		
		public List<StaffSlot> staffSlotList;

		public int initialJobsRemaining;

		public string hirePriceFormula;
		
		public int hireCurrencyType;

		public List<int> contractEndTweetIdList;

		/// <summary>
		/// Each name format has its own count; nothing here links the format to that count or
		/// checks that the count is positive.
		/// </summary>
		public string maleNameLocalizationResourceFormat;
		
		public int maleNameLocalizationCount;

		public string femaleNameLocalizationResourceFormat;
		
		public int femaleNameLocalizationCount;

		/// <summary>
		/// Walk and run speeds are whole-number percentages, so a value such as 150 is stored as
		/// given and 12.5 cannot be held.
		/// </summary>
		public int walkSpeedPercentage;

		public int runSpeedPercentage;

		public List<int> staffTaskList;

		public MaintenanceStaffConfiguration(): base() {
		}

		public override string ToString() {
			return "[MaintenanceStaffConfiguration staffSlotList=\"" + this.staffSlotList + "\", initialJobsRemaining=\"" + this.initialJobsRemaining + "\", hirePriceFormula=\"" + this.hirePriceFormula + "\", hireCurrencyType=\"" + this.hireCurrencyType + "\", contractEndTweetIdList=\"" + this.contractEndTweetIdList + "\", maleNameLocalizationResourceFormat=\"" + this.maleNameLocalizationResourceFormat + "\", maleNameLocalizationCount=\"" + this.maleNameLocalizationCount + "\", femaleNameLocalizationResourceFormat=\"" + this.femaleNameLocalizationResourceFormat + "\", femaleNameLocalizationCount=\"" + this.femaleNameLocalizationCount + "\", walkSpeedPercentage=\"" + this.walkSpeedPercentage + "\", runSpeedPercentage=\"" + this.runSpeedPercentage + "\", staffTaskList=\"" + this.staffTaskList + "\"]";
		}
	}
}
