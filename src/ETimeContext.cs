/// <summary>
/// Different type of context linked to the timemanager.
/// </summary>
public enum ETimeContext : byte
{
    /// <summary>
    /// Default context used.
    /// </summary>
    General = 0,

    /// <summary>
    /// The time context for the convention gameplay is running.
    /// </summary>
    Convention,

    /// <summary>
    /// The time context for the combat mode is running.
    /// </summary>
    Combat,

    /// <summary>
    /// A context apart from the convention and combat ones; TimeModule creates it at start.
    /// </summary>
    Unscaled,
}
