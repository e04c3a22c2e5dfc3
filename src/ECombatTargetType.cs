/// <summary>
/// TargetType which defines what a combat item can target.
/// </summary>
public enum ECombatTargetType
{
    /// <summary>
    /// Single bits from 1&lt;&lt;1 to 1&lt;&lt;10, so targets combine with bitwise OR. Bit 0 is
    /// unused. For example, Self | OpponentTeam is 2 + 1024 = 1026.
    /// </summary>
    None = 0,
    Self = 1 << 1,
    OwnerTeamMember = 1 << 2,
    OwnerTeamHighestHealth = 1 << 3,
    OwnerTeamLowestHealth = 1 << 4,
    OwnerTeam = 1 << 5,
    OwnerTeamExcludingSelf = 1 << 6,
    OpponentTeamMember = 1 << 7,
    OpponentTeamHighestHealth = 1 << 8,
    OpponentTeamLowestHealth = 1 << 9,
    OpponentTeam = 1 << 10
}
