/// <summary>
/// Music names for use with AudioManager so we don't have to use a big bunch of hard coded strings
/// </summary>
public static class EMusic
{
    /// <summary>
    /// static readonly, unlike ESfx consts: callers read the value at runtime, so it cannot be used
    /// as a switch case label.
    /// </summary>
    public static readonly string convention_theme = "convention_theme";
    public static readonly string battle_full = "battle_full";
    public static readonly string battle_win = "battle_win";
    public static readonly string battle_lost = "battle_lost";
    public static readonly string fever = "fever";
    public static readonly string level_up = "level_up";
}
