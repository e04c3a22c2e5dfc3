using com.garrarel.conman.character.type;

/// <summary>
/// Makes an NPC's clip (Wray, Karen…) from the crowd library, as their convention controllers do
/// (see <see cref="AbstractCharacterMovieClipCreator"/>).
/// </summary>
public class NpcMovieClipCreator : AbstractCharacterMovieClipCreator
{
	public void Create(NpcCharacter aNpcCharacter)
	{
		CreateFor(aNpcCharacter);
	}
}
