/// <summary>
/// The save slot of each way of playing.
/// </summary>
public static class ChallengeType
{
    /// <summary>
    /// The main game, in the first slot (the one TitleController loads).
    /// </summary>
    public const int Campaign = 0;
}
