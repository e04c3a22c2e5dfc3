/*
 * Serializable Template base for combat skills, holding a reference id, localization ids for a
 * name and a description, and a list of CombatSkillEffect entries. Each skill type in this
 * namespace derives from it and adds its own formula fields and an int target type.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.combat.skill.type
{
	[Serializable]
	public class CombatSkill : com.garrarel.snowstorm.template.Template
	{
		public int referenceId;
		public allalor.localization.driver.messaging.LocalizationId nameLocalizationId;
		public allalor.localization.driver.messaging.LocalizationId descriptionLocalizationId;
		public List<com.garrarel.conman.combat.skill.effect.CombatSkillEffect> addedEffectList;

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			// addedEffectList prints as its type name. Subclass overrides replace this string and
			// omit these fields.
			return "[CombatSkill referenceId=\"" + referenceId + "\", nameLocalizationId=\"" + nameLocalizationId + "\", descriptionLocalizationId=\"" + descriptionLocalizationId + "\", addedEffectList=\"" + addedEffectList + "\"]";
		}
	}
}
