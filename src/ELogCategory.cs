/// <summary>
/// The game's log categories, one per system, for Logger.GetConsoleLog. Each prints every level
/// but Debug; LogCategory.EnableDetailedLogs turns Debug on for all of them.
/// </summary>
public static class ELogCategory
{
    /// <summary>
    /// Each category is one shared LogCategory instance, built once when ELogCategory is first
    /// used, so every caller gets the same object; the name passed is the field's own name.
    /// </summary>
    public static readonly LogCategory Cloud = new LogCategory("Cloud", Logger.LogAllNoDebug);
    public static readonly LogCategory Combat = new LogCategory("Combat", Logger.LogAllNoDebug);
    public static readonly LogCategory Economy = new LogCategory("Economy", Logger.LogAllNoDebug);
    public static readonly LogCategory Game = new LogCategory("Game", Logger.LogAllNoDebug);
    public static readonly LogCategory GameEvent = new LogCategory("GameEvent", Logger.LogAllNoDebug);
    public static readonly LogCategory Mission = new LogCategory("Mission", Logger.LogAllNoDebug);
    public static readonly LogCategory Reward = new LogCategory("Reward", Logger.LogAllNoDebug);
    public static readonly LogCategory Shop = new LogCategory("Shop", Logger.LogAllNoDebug);
    public static readonly LogCategory Snowstorm = new LogCategory("Snowstorm", Logger.LogAllNoDebug);
    public static readonly LogCategory Social = new LogCategory("Social", Logger.LogAllNoDebug);
    public static readonly LogCategory Template = new LogCategory("Template", Logger.LogAllNoDebug);
    /// <summary>
    /// All twelve categories pass the same level setting, Logger.LogAllNoDebug, so a category that
    /// needs other levels by default would pass a different value as the second argument.
    /// </summary>
    public static readonly LogCategory Vip = new LogCategory("Vip", Logger.LogAllNoDebug);
}
