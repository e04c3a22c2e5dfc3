/*
 * CombatSkill subtype that pairs a damage formula string with a list of int hit counts and an int
 * target type. The list prints as its type name.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class BerserkerFury : CombatSkill
	{
		public string damageFormula;
		public List<int> hitsPerRankList;
		public int targetType;
		
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[BerserkerFury damageFormula=\"" + damageFormula + "\", hitsPerRankList=\"" + hitsPerRankList + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
