/*
 * Describes one serializable spawn tier for AliensInvasionGameEvent: a difficulty limit, ranges of
 * targeted booths and enemy counts, and spawnable enemy ids. Each range is stored as given, with
 * no minimum-versus-maximum check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.gameevent.specialization.util
{
	[Serializable]
	public class EnemiesSpawnTier {
		
		public int difficultyLimit;

		public int minimumTargetedBooths;

		public int maximumTargetedBooths;
		
		public int minimumEnemiesCount;
		
		public int maximumEnemiesCount;
		
		public List<int> availableEnemies;
		
		public EnemiesSpawnTier() {
		}
		
		public override string ToString() {
			return "[EnemiesSpawnTier difficultyLimit=\"" + this.difficultyLimit + "\", minimumTargetedBooths=\"" + this.minimumTargetedBooths + "\", maximumTargetedBooths=\"" + this.maximumTargetedBooths + "\", minimumEnemiesCount=\"" + this.minimumEnemiesCount + "\", maximumEnemiesCount=\"" + this.maximumEnemiesCount + "\", availableEnemies=\"" + this.availableEnemies + "\"]";
		}
	}
}
