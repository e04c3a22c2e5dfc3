/// <summary>
/// Shared inputs for a combat action: its performer and its target-selection type.
/// </summary>
public abstract class AbstractCombatActionData
{
    public CombatTeamMember Performer;
    public ECombatTargetType TargetType;
}
