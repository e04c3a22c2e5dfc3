/*
 * Serializable Template subtype with no fields of its own, whose ToString prints only its type
 * tag. CombatSkill keeps a list of these.
 */
using System;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.combat.skill.effect
{
	[Serializable]
	public class CombatSkillEffect : com.garrarel.snowstorm.template.Template
	{
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[CombatSkillEffect ]";
		}
	}
}
