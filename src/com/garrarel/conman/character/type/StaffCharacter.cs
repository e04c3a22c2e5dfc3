/*
 * Character template adding a unique name localization id, which is the only field its ToString
 * prints.
 */
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.character.type
{
	[System.Serializable]
	public class StaffCharacter : AbstractCharacter
    {
        public LocalizationId uniqueNameLocalizationId;

        public override string ToString()
        {
            return
                "[StaffCharacter" +
                " uniqueNameLocalizationId=\"" + this.uniqueNameLocalizationId + "\"" +
                "]";
        }
    }
}
