/*
 * Character template adding a body type code and a wheelchair availability flag; its ToString
 * prints only these two.
 */
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.character.type
{
	[System.Serializable]
	public class CrowdCharacter : AbstractCharacter
	{
        public int bodyType;
        public bool wheelChairAvailable;

        public override string ToString()
        {
            return
                "[CrowdCharacter" +
                " bodyType=\"" + this.bodyType + "\"" +
                ", wheelChairAvailable=\"" + this.wheelChairAvailable + "\"" +
                "]";
        }
	}
}
