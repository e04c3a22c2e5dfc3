/// <summary>
/// Adds the damage formula that RangedAttackAction evaluates against the performer's attack power.
/// </summary>
public class RangedAttackActionData : BasicDamageAttack {
    public string DamageFormula;
}
