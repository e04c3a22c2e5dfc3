/*
 * CombatSkill subtype with a damage formula string and an int target type.
 */
using System;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class Thorns : CombatSkill
	{
		public string damageFormula;
		public int targetType;

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[Thorns damageFormula=\"" + damageFormula + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
