/*
 * Serializable Template subtype with no fields, from which StringOperatorComponent derives. Its
 * ToString prints only the type tag.
 */
using System;

namespace com.garrarel.conman.combat.skill.effect.component
{
	[Serializable]
	public class AbstractCombatSkillEffectComponent : com.garrarel.snowstorm.template.Template
	{
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[AbstractCombatSkillEffectComponent ]";
		}
	}
}
