/// <summary>
/// Combat action data that adds one more team member field, ForcedTarget.
/// </summary>
public abstract class BasicDamageAttack : AbstractCombatActionData
{
    public CombatTeamMember ForcedTarget;
}
