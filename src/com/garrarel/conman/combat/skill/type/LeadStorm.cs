/*
 * CombatSkill subtype with the same field layout as BerserkerFury: one damage formula, an int list
 * of hits per rank, and an int target type.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class LeadStorm : CombatSkill
	{
		public string damageFormula;
		public List<int> hitsPerRankList;
		public int targetType;

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[LeadStorm damageFormula=\"" + damageFormula + "\", hitsPerRankList=\"" + hitsPerRankList + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
