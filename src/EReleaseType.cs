/// <summary>
/// The kinds of release the game is built for; a MAPA release has no help button in the options.
/// </summary>
public enum EReleaseType : byte
{
	Standard = 0,
	MAPA,
}
