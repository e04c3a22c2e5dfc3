/*
 * Defines one superfan as serializable data: display order, identifiers, an enabled flag, a
 * localized name and description, rarity, tokens needed to unlock, a theme and a list of
 * SuperfanRank entries. It also holds attack and skill names, collection loot tables, tweet ids,
 * and a regeneration value and interval.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;
using com.garrarel.snowstorm.template;
using com.garrarel.conman.reward.type;
using com.garrarel.conman.inventory.superfan.type.rank;

namespace com.garrarel.conman.inventory.superfan.type
{
    [Serializable]
	public class Superfan : Template {

		public int order;
		
		public int referenceId;

		public string referenceString;
		
		public bool enabled = true;
		
		public LocalizationId nameLocalizationId;

		public LocalizationId descriptionLocalizationId;

		public int rarity;

		public int requiredTokensToUnlock;

        public int theme;

        public List<SuperfanRank> rankList;

		public string basicCombatAttack;

		public string combatSkill;

		public List<int> collectionLootTableList;

		public List<int> collectionTweetIdList;

		/// <summary>
		/// regenValue is an int and regenInterval a double; nothing here fixes the interval's unit
		/// or keeps either value positive.
		/// </summary>
		public int regenValue;

		public double regenInterval;

        public Superfan(): base() {
		}

		public override string ToString() {
			// Null strings and ids print as empty quotes, lists print only their type name, and
			// the double follows the current culture's number format.
			return "[Superfan enabled=\"" + this.enabled + "\", order=\"" + this.order + "\", referenceId=\"" + this.referenceId + "\", referenceString=\"" + this.referenceString + "\", nameLocalizationId=\"" + this.nameLocalizationId + "\", descriptionLocalizationId=\"" + this.descriptionLocalizationId + "\", rarity=\"" + this.rarity + "\", requiredTokensToUnlock=\"" + this.requiredTokensToUnlock + "\", theme=\"" + this.theme + "\", rankList=\"" + this.rankList + "\", basicCombatAttack=\"" + this.basicCombatAttack + "\", combatSkill=\"" + this.combatSkill + "\", collectionLootTableList=\"" + this.collectionLootTableList + "\", collectionTweetIdList=\"" + this.collectionTweetIdList + "\", regenValue=\"" + this.regenValue + "\", regenInterval=\"" + this.regenInterval + "\"]";
		}
	}
}
