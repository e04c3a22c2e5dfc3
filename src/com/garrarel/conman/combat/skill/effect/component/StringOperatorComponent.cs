/*
 * Serializable effect component holding one formula string, which is kept as text and printed by
 * ToString. Nothing here evaluates it.
 */
using System;

namespace com.garrarel.conman.combat.skill.effect.component
{
	[Serializable]
	public class StringOperatorComponent : AbstractCombatSkillEffectComponent
	{
		public string formula;

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[StringOperatorComponent formula=\"" + formula + "\"]";
		}
	}
}
