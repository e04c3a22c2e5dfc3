/// <summary>
/// Exposes both combat teams and is told when a team member dies.
/// </summary>
public interface ICombatActorHandler
{
    CombatTeam PlayerTeam { get; }

    CombatTeam EnemyTeam { get; }

    void OnCombatTeamMemberDeath(CombatTeamMember aCombatTeamMember);
}
