/*
 * Serializable Template that ties a reference string and a character identifier to localization
 * ids for a name, a title and a description. It carries data only and prints every field in
 * ToString.
 */
using System;

namespace com.garrarel.conman.convention.jerry.configuration
{
	[Serializable]
	public class JerryConfiguration : com.garrarel.snowstorm.template.Template
	{
		public string referenceString;
		public allalor.localization.driver.messaging.LocalizationId nameLocalizationId;
		public allalor.localization.driver.messaging.LocalizationId titleLocalizationId;
		public allalor.localization.driver.messaging.LocalizationId descriptionLocalizationId;
		/// <summary>
		/// This is a plain int, and nothing here resolves it to a character.
		/// </summary>
		public int characterIdentifier;
	
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			return "[JerryConfiguration referenceString=\"" + referenceString + "\", nameLocalizationId=\"" + nameLocalizationId + "\", titleLocalizationId=\"" + titleLocalizationId + "\", descriptionLocalizationId=\"" + descriptionLocalizationId + "\", characterIdentifier=\"" + characterIdentifier + "\"]";
		}
	}
}
