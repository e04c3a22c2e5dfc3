/// <summary>
/// Orb whose Value goes to the power meter (small or large, by its CombatOrbType).
/// </summary>
public class PowerMeterCombatOrb : AbstractCombatOrb
{
}
