/*
 * Character template adding an enemy reference identifier, which is the only field its ToString
 * prints.
 */
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.character.type
{
	[System.Serializable]
	public class EnemyCharacter : AbstractCharacter
	{
		public int enemyReferenceIdentifier;

        public override string ToString()
        {
            return
                "[EnemyCharacter" +
                " enemyReferenceIdentifier=\"" + this.enemyReferenceIdentifier + "\"" +
                "]";
        }
	}
}
