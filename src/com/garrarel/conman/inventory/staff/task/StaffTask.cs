/*
 * Defines one staff task as serializable data: an identifier, an enabled flag and a rushable flag
 * that start true, a level requirement that starts at 1, a localized name and description, a
 * duration, a flag for unique staff, collection loot tables and reply tweet ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.inventory.staff.task
{
    [Serializable]
	public class StaffTask : Template {

		public int referenceId;

		public bool enabled = true;

		public int levelRequirement = 1;

        public LocalizationId nameLocalizationId;

		public LocalizationId descriptionLocalizationId;

		public int duration;

		public bool rushable = true;
		
		/// <summary>
		/// exclusiveToUnique has no initializer, so it starts false, unlike the other two flags.
		/// </summary>
		public bool exclusiveToUnique;
		
        public List<int> collectionLootTableList;

        public List<int> replyTweetIdList;

        public StaffTask(): base() {
		}

		public override string ToString() {
			return "[StaffTask referenceId=\"" + this.referenceId + "\", enabled=\"" + this.enabled + "\", levelRequirement=\"" + this.levelRequirement + "\", nameLocalizationId=\"" + this.nameLocalizationId + "\", descriptionLocalizationId=\"" + this.descriptionLocalizationId + "\", duration=\"" + this.duration + "\", rushable=\"" + this.rushable + "\", exclusiveToUnique=\"" + this.exclusiveToUnique + "\", collectionLootTableList=\"" + this.collectionLootTableList + "\", replyTweetIdList=\"" + this.replyTweetIdList + "\"]";
		}
	}
}
