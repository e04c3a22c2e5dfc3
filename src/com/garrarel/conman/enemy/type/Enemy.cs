/*
 * Defines one enemy kind as serializable data: identifiers, a localized name and description, a
 * skin, combat stats, booth damage and attack speed, attack and skill names, a ranged flag and a
 * specialization id. It only stores these values and formats them as text.
 */
using System;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.enemy.type
{
	[Serializable]
	public class Enemy : Template {
		
		public int referenceId;
		
		public string referenceString;

		public LocalizationId nameLocalizationId;

		public LocalizationId descriptionLocalizationId;

		public string skin;
		
		/// <summary>
		/// Health, strength and speed are held as strings, while EnemyRank keeps the same stats as
		/// numbers; nothing here converts them.
		/// </summary>
		public string maximumHealth;
		
		public string strength;
		
		public string speed;
		
		public int damageToBooths;

		public float boothAttackSpeed;

		public string basicCombatAttack;

		public string combatSkill;

		public bool ranged;

		public string specializationId;

		public Enemy(): base() {
		}

		public override string ToString() {
			return "[Enemy referenceId=\"" + this.referenceId + "\", referenceString=\"" + this.referenceString + "\", nameLocalizationId=\"" + this.nameLocalizationId + "\", descriptionLocalizationId=\"" + this.descriptionLocalizationId + "\", skin=\"" + this.skin + "\", maximumHealth=\"" + this.maximumHealth + "\", strength=\"" + this.strength + "\", speed=\"" + this.speed + "\", damageToBooths=\"" + this.damageToBooths + "\", boothAttackSpeed=\"" + this.boothAttackSpeed + "\", basicCombatAttack=\"" + this.basicCombatAttack + "\", combatSkill=\"" + this.combatSkill + "\", ranged=\"" + this.ranged + "\", specializationId=\"" + this.specializationId + "\"]";
		}
	}
}
