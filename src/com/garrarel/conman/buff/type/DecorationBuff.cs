/*
 * Serializable decoration buff template: a reference id, an enabled flag that defaults to false, a
 * localized name and description, a double value, a float interval, a specific id, a buff type
 * code and a stackable flag. ToString prints all nine fields in declaration order.
 */
using allalor.localization.driver.messaging;
using com.garrarel.conman.buff;

namespace com.garrarel.conman.buff.type
{
	[System.Serializable]
	public class DecorationBuff : com.garrarel.snowstorm.template.Template
	{
        public int referenceIdentifier;
        public bool enabled;
        public LocalizationId nameLocalizationId;
        public LocalizationId descriptionLocalizationId;
        public double value;
        public float interval;
        public int specificId;
        public int buffType;
        public bool stackable;

        public override string ToString()
        {
            return
                "[DecorationBuff" +
                " referenceIdentifier=\"" + this.referenceIdentifier + "\"" +
                ", enabled=\"" + this.enabled + "\"" +
                ", nameLocalizationId=\"" + this.nameLocalizationId + "\"" +
                ", descriptionLocalizationId=\"" + this.descriptionLocalizationId + "\"" +
                ", value=\"" + this.value + "\"" +
                ", interval=\"" + this.interval + "\"" +
                ", specificId=\"" + this.specificId + "\"" +
                ", buffType=\"" + buffType + "\"" +
                ", stackable=\"" + this.stackable + "\"" +
                "]";
        }
    }
}
