/// <summary>
/// Identifies the different stages a combat team member can be in a combat flow.
/// </summary>
public enum ECombatTeamMemberFlowStage : byte
{
    /// <summary>
    /// Stages follow the listed order in each turn: fill the speed bar, wait for input, get ready,
    /// then attack.
    /// </summary>
    None = 0,
    FillingSpeedBar,
    WaitingForInput,
    ReadyToAttack,
    Attacking,
}
