/*
 * CombatSkill subtype with the same two fields as BeamBlast: a damage formula string and an int
 * target type.
 */
using System;

namespace com.garrarel.conman.combat.skill.type 
{
	[Serializable]
	public class OdranBeamAttack : CombatSkill
	{
		public string damageFormula;
		public int targetType;
						
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[OdranBeamAttack damageFormula=\"" + damageFormula + "\", targetType=\"" + targetType + "\"]";
		}
	}
}
