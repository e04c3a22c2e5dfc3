/*
 * CombatSkill subtype that stores a single damage formula string and an int target type for its
 * debug string.
 */
using System;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class MeleeAttack : CombatSkill
	{
		public string damageFormula;
		public int targetType;
						
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[MeleeAttack damageFormula=\"" + damageFormula + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
