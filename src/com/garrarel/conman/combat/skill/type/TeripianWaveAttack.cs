/*
 * CombatSkill subtype carrying one damage formula string and an int target type, which ToString
 * prints together.
 */
using System;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class TeripianWaveAttack : CombatSkill
	{
		public string damageFormula;
		public int targetType;
						
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[TeripianWaveAttack damageFormula=\"" + damageFormula + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
