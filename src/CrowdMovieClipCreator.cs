using com.garrarel.conman.character.type;

/// <summary>
/// Makes a crowd attendee's clip (see <see cref="AbstractCharacterMovieClipCreator"/>).
/// </summary>
public class CrowdMovieClipCreator : AbstractCharacterMovieClipCreator
{
	public void Create(CrowdCharacter aCrowdCharacter)
	{
		CreateFor(aCrowdCharacter);
	}
}
