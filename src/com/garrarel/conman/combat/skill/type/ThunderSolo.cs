/*
 * CombatSkill subtype with two lists of formula strings, for speed increase and duration, plus an
 * int target type. Both lists print as type names.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class ThunderSolo : CombatSkill
	{
		public List<string> speedIncreaseFormula;
		public List<string> durationFormula;
		public int targetType;

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[ThunderSolo speedIncreaseFormula=\"" + speedIncreaseFormula + "\", durationFormula=\"" + durationFormula + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
