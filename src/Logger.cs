/// <summary>
/// Holds level presets and an optional shared ConsoleLog. Log forwards to the shared logger and
/// does nothing until CreateDefaultConsoleLog has been called.
/// </summary>
public static class Logger
{
    public const ELogLevel LogMajor = ELogLevel.Warning | ELogLevel.Error | ELogLevel.Critical;
    public const ELogLevel LogAllNoDebug = ELogLevel.Info | ELogLevel.Warning | ELogLevel.Error | ELogLevel.Critical;
    public const ELogLevel LogAll = ELogLevel.Debug | ELogLevel.Info | ELogLevel.Warning | ELogLevel.Error | ELogLevel.Critical;

    static ConsoleLog sDefaultConsoleLog = null;

    public static void CreateDefaultConsoleLog(LogCategory aLogCategory)
    {
        // Calling this again replaces the shared logger, and the prefix is taken from the
        // category.
        sDefaultConsoleLog = new ConsoleLog(aLogCategory.LogPrefix, aLogCategory);
    }

    /// <summary>
    /// Return a new instance of ConsoleLog with specific context.
    /// </summary>
    public static ConsoleLog GetConsoleLog(LogCategory aLogCategory)
    {
        // The shared logger is left untouched, and each call returns a separate instance.
        return new ConsoleLog(aLogCategory.LogPrefix, aLogCategory);
    }

    public static void Log(string aMessage, ELogLevel aLogLevel)
    {
        if(sDefaultConsoleLog == null)
        {
            return;
        }

        sDefaultConsoleLog.Log(aMessage, aLogLevel);
    }
}
