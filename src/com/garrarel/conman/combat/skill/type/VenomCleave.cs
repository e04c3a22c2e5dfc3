/*
 * CombatSkill subtype with three lists of formula strings (poison damage, poison duration and tick
 * interval), a flag for ticking when applied, and an int target type.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class VenomCleave : CombatSkill
	{
		public List<string> poisonDamageFormula;
		public List<string> poisonDurationFormula;
		public List<string> tickIntervalFormula;
		public bool tickWhenApplied;
		public int targetType;

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[VenomCleave poisonDamageFormula=\"" + poisonDamageFormula + "\", poisonDurationFormula=\"" + poisonDurationFormula + "\", tickIntervalFormula=\"" + tickIntervalFormula + "\", tickWhenApplied=\"" + tickWhenApplied + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
