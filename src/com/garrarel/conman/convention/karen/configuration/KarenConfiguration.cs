/*
 * Serializable Template with the same five fields as JerryConfiguration: a reference string,
 * localization ids for a name, a title and a description, and an int character identifier.
 */
using System;

namespace com.garrarel.conman.convention.karen.configuration
{
	[Serializable]
	public class KarenConfiguration : com.garrarel.snowstorm.template.Template
	{
		public string referenceString;
		public allalor.localization.driver.messaging.LocalizationId nameLocalizationId;
		public allalor.localization.driver.messaging.LocalizationId titleLocalizationId;
		public allalor.localization.driver.messaging.LocalizationId descriptionLocalizationId;
		/// <summary>
		/// The identifier is a plain int and is not resolved to any character here.
		/// </summary>
		public int characterIdentifier;
	
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			// Every field appears in this string, in declaration order.
			return "[KarenConfiguration referenceString=\"" + referenceString + "\", nameLocalizationId=\"" + nameLocalizationId + "\", titleLocalizationId=\"" + titleLocalizationId + "\", descriptionLocalizationId=\"" + descriptionLocalizationId + "\", characterIdentifier=\"" + characterIdentifier + "\"]";
		}
	}
}
