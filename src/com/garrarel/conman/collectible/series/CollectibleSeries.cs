/*
 * Serializable Template record for a collectible series, holding its reference id, an int buff
 * reference, and localization ids for its name and description.
 */
using System;

namespace com.garrarel.conman.collectible.series
{
	[Serializable]
	public class CollectibleSeries : com.garrarel.snowstorm.template.Template
	{
		public int referenceId;
		/// <summary>
		/// This is stored as a plain int, and nothing in this class resolves it.
		/// </summary>
		public int buffReferenceId;
		public allalor.localization.driver.messaging.LocalizationId nameLocalizationId;
		public allalor.localization.driver.messaging.LocalizationId descriptionLocalizationId;
	
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[CollectibleSeries referenceId=\"" + referenceId + "\", buffReferenceId=\"" + buffReferenceId + "\", nameLocalizationId=\"" + nameLocalizationId + "\", descriptionLocalizationId=\"" + descriptionLocalizationId + "\"]";
		}
	}
}
