/*
 * Serializable buff template: a reference id and string, three localization ids and a multiplier.
 * ToString prints all six fields.
 */
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.buff.type
{
	[System.Serializable]
	public class Buff : com.garrarel.snowstorm.template.Template
	{
        public int referenceId;
        public string referenceString;
        public LocalizationId nameLocalizationId;
        public LocalizationId descriptionLocalizationId;
        public LocalizationId shortDescriptionLocalizationId;

        /// <summary>
        /// Defaults to 1.0 on construction, a neutral factor that leaves any value it multiplies
        /// unchanged unless the template sets another.
        /// </summary>
        public double multiplier = 1.0;

        public override string ToString()
        {
            return
                "[Buff" +
                " referenceId=\"" + this.referenceId + "\"" +
                ", referenceString=\"" + this.referenceString + "\"" +
                ", nameLocalizationId=\"" + this.nameLocalizationId + "\"" +
                ", descriptionLocalizationId=\"" + this.descriptionLocalizationId + "\"" +
                ", shortDescriptionLocalizationId=\"" + this.shortDescriptionLocalizationId + "\"" +
                  ", multiplier=\"" + this.multiplier + "\"" +
                "]";
        }
    }
}
