/*
 * Serializable Template of collectible settings. It holds an enabled flag and a level requirement,
 * price multipliers for used, mint and signed items, one list of ratio doubles per rarity,
 * localization ids for completion notices, and the weighted CollectibleProbability entries.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.collectible.configuration
{
	[Serializable]
	public class CollectibleConfiguration : com.garrarel.snowstorm.template.Template
	{
		public bool enabled;
		public int levelRequirement;
		public double usedPriceMultiplier;
		public double mintPriceMultiplier;
		public double signedPriceMultiplier;
		/// <summary>
		/// Three lists of doubles, one per rarity tier, which are null on a new instance until
		/// filled.
		/// </summary>
		public List<double> commonConditionRatios;
		public List<double> rareConditionRatios;
		public List<double> legendaryConditionRatios;
		public allalor.localization.driver.messaging.LocalizationId completedSerieNotification;
		public allalor.localization.driver.messaging.LocalizationId completedTaskNotification;
		public List<CollectibleProbability> collectibleProbabilities;
	
	//-----------------------------------
	//	Public Methods
		
		public override String ToString()
		{
			// The List fields print as their type name, not their items, because List<T> does not
			// override ToString.
			return "[CollectibleConfiguration enabled=\"" + enabled + "\", levelRequirement=\"" + levelRequirement + "\", usedPriceMultiplier=\"" + usedPriceMultiplier + "\", mintPriceMultiplier=\"" + mintPriceMultiplier + "\", signedPriceMultiplier=\"" + signedPriceMultiplier + "\", commonConditionRatios=\"" + commonConditionRatios + "\", rareConditionRatios=\"" + rareConditionRatios + "\", legendaryConditionRatios=\"" + legendaryConditionRatios + "\", completedSerieNotification=\"" + completedSerieNotification + "\", completedTaskNotification=\"" + completedTaskNotification + "\", collectibleProbabilities=\"" + collectibleProbabilities + "\"]";
		}
	}
}
