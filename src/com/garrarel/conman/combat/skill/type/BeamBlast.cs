/*
 * CombatSkill subtype holding one damage formula string and an int target type, both printed by
 * ToString.
 */
using System;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class BeamBlast : CombatSkill
	{
		public string damageFormula;
		public int targetType;

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[BeamBlast damageFormula=\"" + damageFormula + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
