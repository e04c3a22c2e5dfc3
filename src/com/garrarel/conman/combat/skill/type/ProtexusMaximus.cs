/*
 * CombatSkill subtype holding healing formulas as a list of strings, plus an int target type.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class ProtexusMaximus : CombatSkill
	{
		public List<string> healingFormula;
		public int targetType;
						
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[ProtexusMaximus healingFormula=\"" + healingFormula + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
