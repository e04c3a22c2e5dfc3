/// <summary>
/// Supplies the damage formula that OdranBeamAttackAction splits across its sixteen beam hits.
/// </summary>
public class OdranBeamAttackData : AbstractCombatActionData {
    public string DamageFormula;
}
