/// <summary>
/// Defines the behavior of combat HUD Data Provider.
/// </summary>
public interface ICombatHUDDataProvider
{
    /// <summary>
    /// Get the current value of power meter.
    /// </summary>
    /// <returns></returns>
    int GetPowerMeterCurrentValue();

    /// <summary>
    /// Get the maximum value of power meter.
    /// </summary>
    /// <returns></returns>
    int GetPowerMeterMaximumValue();
}
