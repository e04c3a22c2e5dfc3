/*
 * Extends GameEventSpecialization with serializable tip event settings: loot table ids, tweet ids,
 * a hype amount, and dialog ids with a separate list of dialog levels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
	public class KarenTipsGameEvent : GameEventSpecialization {
		
		public List<int> collectionLootTableList;
		
		public List<int> tweetIdList;
		
		public int hype;
		
		/// <summary>
		/// Nothing ties dialogIdList and dialogLevelList to the same length.
		/// </summary>
		public List<int> dialogIdList;

		public List<int> dialogLevelList;
		
		public KarenTipsGameEvent(): base() {
		}
		
		public override string ToString() {
			return "[KarenTipsGameEvent collectionLootTableList=\"" + this.collectionLootTableList + "\", tweetIdList=\"" + this.tweetIdList + "\", hype=\"" + this.hype + "\", dialogIdList=\"" + this.dialogIdList + "\"]";
		}
	}
}
