/// <summary>
/// The metadata keys the game attaches to an Everyplay recording (Everyplay.SetMetadata).
/// </summary>
public static class EEveryplayMetaData
{
	/// <summary>
	/// The player's level when the recording stopped.
	/// </summary>
	public static readonly string Level = "level";
}
