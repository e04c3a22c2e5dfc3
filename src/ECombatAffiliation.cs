// Define an affiliation, shows which team a combat item belongs to.
public enum ECombatAffiliation
{
    /// <summary>
    /// Friendly is zero, so a default affiliation is the player side.
    /// </summary>
    Friendly,
    Enemy,
}
