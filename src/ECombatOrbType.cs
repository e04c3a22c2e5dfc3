/// <summary>
/// Identifies the different styles of orb.
/// </summary>
public enum ECombatOrbType : byte
{
    /// <summary>
    /// None is zero, meaning no orb.
    /// </summary>
    None = 0,
    PowerMeterSmall,
    PowerMeterLarge,
    Healing,
}
