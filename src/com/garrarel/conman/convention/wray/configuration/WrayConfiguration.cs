/*
 * Carries a serializable record of text and number settings tied to three localization
 * identifiers, and runs no logic beyond formatting itself as text.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.convention.wray.configuration
{
	[Serializable]
	public class WrayConfiguration : Template {

		public string referenceString;

		public LocalizationId nameLocalizationId;

		public LocalizationId titleLocalizationId;

		public LocalizationId descriptionLocalizationId;

		public int characterIdentifier;

		public WrayConfiguration(): base() {
		}

		public override string ToString() {
			// Null strings and identifiers print as empty quotes, because string concatenation
			// turns null into an empty string.
			return "[WrayConfiguration referenceString=\"" + this.referenceString + "\", nameLocalizationId=\"" + this.nameLocalizationId + "\", titleLocalizationId=\"" + this.titleLocalizationId + "\", descriptionLocalizationId=\"" + this.descriptionLocalizationId + "\", characterIdentifier=\"" + this.characterIdentifier + "\"]";
		}
	}
}
