/// <summary>
/// Orb that heals the weakest superfan by Value percent of its maximum health.
/// </summary>
public class HealingCombatOrb : AbstractCombatOrb
{
}
