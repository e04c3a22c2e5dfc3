/*
 * Character template with no fields of its own; its ToString prints just its bracketed name.
 */
namespace com.garrarel.conman.character.type
{
	[System.Serializable]
	public class NpcCharacter : AbstractCharacter
	{
        public override string ToString()
        {
            return
                "[NpcCharacter " +
                "]";
        }
	}
}
