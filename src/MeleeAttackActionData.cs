/// <summary>
/// Adds the damage formula that MeleeAttackAction evaluates with the performer's attack power.
/// </summary>
public class MeleeAttackActionData : BasicDamageAttack {
    public string DamageFormula;
}
