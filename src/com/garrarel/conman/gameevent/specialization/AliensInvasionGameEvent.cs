/*
 * Extends GameEventSpecialization with serializable settings for an alien invasion event: a list
 * of EnemiesSpawnTier entries, hype per destroyed booth, and three lists of loot table ids for
 * first, victory and defeat outcomes. The class only stores these values and formats them as text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;
using com.garrarel.conman.gameevent.specialization.util;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
	public class AliensInvasionGameEvent : GameEventSpecialization {
		
		public List<EnemiesSpawnTier> spawnTierList;
		
		public int hypePerBoothDestroyed;

		public List<int> firstLootTableList;

		public List<int> victoryLootTableList;

		public List<int> defeatLootTableList;

		public AliensInvasionGameEvent(): base() {
		}

		public override string ToString() {
			return "[AliensInvasionGameEvent spawnTierList=\"" + this.spawnTierList + "\", hypePerBoothDestroyed=\"" + this.hypePerBoothDestroyed + "\", victoryLootTableList=\"" + this.victoryLootTableList + "\", defeatLootTableList=\"" + this.defeatLootTableList + "\"]";
		}
	}
}
