/*
 * CombatSkill subtype with a list of restoration formula strings and an int target type. ToString
 * shows the list's type name, not its formulas.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class Arisen : CombatSkill
	{
		public List<string> restorationFormula;
		public int targetType;

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[Arisen restorationFormula=\"" + restorationFormula + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
