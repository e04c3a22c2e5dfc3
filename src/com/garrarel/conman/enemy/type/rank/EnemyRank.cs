/*
 * Holds serializable per-rank enemy values: an index, a skin and numeric health, strength, speed
 * and booth damage. It has no Template base, so base() reaches object.
 */
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.enemy.type.rank
{
	[Serializable]
	public class EnemyRank {

		public int rankIndex;

		public string skin;

		public int maximumHealth;

		public int strength;
		
		public double speed;
		
		public int damageToBooths;
		
		public EnemyRank(): base() {
		}

		public override string ToString() {
			return "[EnemyRank rankIndex=\"" + this.rankIndex + "\", skin=\"" + this.skin + "\", maximumHealth=\"" + this.maximumHealth + "\", strength=\"" + this.strength + "\", speed=\"" + this.speed + "\", damageToBooths=\"" + this.damageToBooths + "\"]";
		}
	}
}
