/*
 * Serializable Template of combat settings. It holds an enabled flag, the power meter's start
 * value and maximum, orb values and spawn percentages, orb timing as doubles, and orb drop counts
 * for superfan attack, superfan defense and enemy attack.
 */
using System;

namespace com.garrarel.conman.combat.configuration
{
	[Serializable]
	public class CombatConfiguration : com.garrarel.snowstorm.template.Template
	{
		/// <summary>
		/// Combat starts enabled on a new instance, and every other field starts at zero.
		/// </summary>
		public bool combatEnabled = true;

		//Power meter
		public int powerMeterStartValue;
		public int powerMeterMaximum;

		//Power orb
		public int smallOrbValue;
		public int bigOrbValue;
		/// <summary>
		/// Percentages are stored as ints, so fractional percentages cannot be expressed.
		/// </summary>
		public int percentageOfBigOrb;
		public int healingOrbValue;
		public int percentageOfHealingOrb;
		/// <summary>
		/// The orb timing fields are the only doubles here, so they allow fractional values.
		/// </summary>
		public double orbSpawnInterval;
		public double orbDisplayDuration;
		public int orbDroppedBySuperfanAttack;
		public int orbDroppedBySuperfanDefense;
		public int orbDroppedByEnemyAttack;
		
	//-----------------------------------
	//	Public Methods
		
		public override String ToString()
		{
			return "[CombatConfiguration combatEnabled=\"" + combatEnabled + "\", powerMeterStartValue=\"" + powerMeterStartValue + "\", powerMeterMaximum=\"" + powerMeterMaximum + "\", smallOrbValue=\"" + smallOrbValue + "\", bigOrbValue=\"" + bigOrbValue + "\", percentageOfBigOrb=\"" + percentageOfBigOrb + "\", healingOrbValue=\"" + healingOrbValue + "\", percentageOfHealingOrb=\"" + percentageOfHealingOrb + "\", orbSpawnInterval=\"" + orbSpawnInterval + "\", orbDisplayDuration=\"" + orbDisplayDuration + "\", orbDroppedBySuperfanAttack=\"" + orbDroppedBySuperfanAttack + "\", orbDroppedBySuperfanDefense=\"" + orbDroppedBySuperfanDefense + "\", orbDroppedByEnemyAttack=\"" + orbDroppedByEnemyAttack + "\"]";
		}
	}
}
