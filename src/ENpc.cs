/// <summary>
/// Define the NPC characters.
/// </summary>
public enum ENpc : byte
{
    /// <summary>
    /// None is zero, the default meaning no NPC.
    /// </summary>
    None = 0,
    Wray,
    Karen,
    Jerry,
}
