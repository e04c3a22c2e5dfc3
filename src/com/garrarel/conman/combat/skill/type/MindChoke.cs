/*
 * CombatSkill subtype holding incapacitation durations as a list of strings, plus an int target
 * type.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class MindChoke : CombatSkill
	{
		public List<string> incapacitationDuration;
		public int targetType;
						
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[MindChoke incapacitationDuration=\"" + incapacitationDuration + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
