/*
 * CombatSkill subtype holding a list of doubles for health percentage after the attack, plus an
 * int target type.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class TouchOfDeath : CombatSkill
	{
		public List<double> healthPercentageAfterAttackList;
		public int targetType;

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[TouchOfDeath healthPercentageAfterAttackList=\"" + healthPercentageAfterAttackList + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
