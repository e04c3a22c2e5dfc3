/*
 * Serializable Template record for a collectible buff, holding data only. It has a reference id, a
 * buff type number, separate multipliers for the used, mint and signed variants, and localization
 * ids for a name and a description.
 */
using System;

namespace com.garrarel.conman.collectible.buff
{
	[Serializable]
	public class CollectibleBuff : com.garrarel.snowstorm.template.Template
	{
		public int referenceId;
		/// <summary>
		/// The ECollectibleBuff this bonus raises.
		/// </summary>
		public int buffType;
		
		/// <summary>
		/// These are doubles, so each multiplier may be fractional.
		/// </summary>
		public double usedBuffMultiplier;
		public double mintBuffMultiplier;
		public double signedBuffMultiplier;

		public allalor.localization.driver.messaging.LocalizationId nameLocalizationId;
		public allalor.localization.driver.messaging.LocalizationId descriptionLocalizationId;
	
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			// buffType is not included in this string.
			return "[CollectibleBuff referenceId=\"" + referenceId + "\", usedBuffMultiplier=\"" + usedBuffMultiplier + "\", mintBuffMultiplier=\"" + mintBuffMultiplier + "\", signedBuffMultiplier=\"" + signedBuffMultiplier + "\", nameLocalizationId=\"" + nameLocalizationId + "\", descriptionLocalizationId=\"" + descriptionLocalizationId + "\"]";
		}
	}
}
