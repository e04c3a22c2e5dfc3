/// <summary>
/// A Result following the attempt of executing a <see cref="ICombatAction"/>.
/// </summary>
public enum ECombatActionResult : byte
{
    /// <summary>
    /// Success is zero, so a default result reads as success.
    /// </summary>
    Success = 0,
    InvalidData,
    CouldNotBePerformed,
}
