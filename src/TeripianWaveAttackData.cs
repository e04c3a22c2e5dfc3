/// <summary>
/// Supplies the damage formula that TeripianWaveAttackAction evaluates once and applies to every
/// target.
/// </summary>
public class TeripianWaveAttackData : AbstractCombatActionData {
    public string DamageFormula;
}
