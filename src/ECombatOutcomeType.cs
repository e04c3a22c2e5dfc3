using System.Linq;

/// <summary>
/// A Result describing the outcome the combat read from.
/// </summary>
public enum ECombatOutcomeType : byte
{
    /// <summary>
    /// None is zero and means the combat has no outcome yet.
    /// </summary>
    None = 0,
    Victory,
    Defeat,
    Draw,
}
