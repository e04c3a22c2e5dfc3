/*
 * CombatSkill subtype whose damage formula is a list of strings rather than a single one, plus an
 * int target type.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class BombBlitz : CombatSkill
	{
		public List<string> damageFormula;
		public int targetType;
		
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[BombBlitz damageFormula=\"" + damageFormula + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
