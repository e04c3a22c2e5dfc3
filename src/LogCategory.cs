public class LogCategory
{
    // Combination of ELogLevel flags.
    // Examples:
    // Info will authorize only Info logs
    // Debug | Warning will autorize Debug and Warning
    // Debug | Info | Warning | Error | Critical will authorize Debug, Info, Warning, Error, Critical
    // None will disable all
    ELogLevel mAuthorizedLogLevelsFlag;

    public readonly string LogPrefix = null;
            
    public LogCategory(string aLogPrefix, ELogLevel aAuthorizedLogLevelsFlag)
    {
        LogPrefix = aLogPrefix;
        mAuthorizedLogLevelsFlag = aAuthorizedLogLevelsFlag;
    }

    public bool IsLevelAuthorized(ELogLevel aLogLevel)
    {
        if(IsDetailedLogs)
        {
            return true;
        }
        // A combined flag passes only if every one of its bits is authorized: Debug|Info against
        // Debug|Warning gives Debug, so it is refused.
        return (mAuthorizedLogLevelsFlag & aLogLevel) == aLogLevel;
    }

    /// <summary>
    /// Replaces the whole flag set rather than adding to it.
    /// </summary>
    public void ChangeAuthorizedLevel(ELogLevel aLogLevel)
    {
        mAuthorizedLogLevelsFlag = aLogLevel;
    }

    /// <summary>
    /// Activates detailed logs: while active, every log level is authorized for all log categories,<br />
    /// whatever their own authorized levels are.
    /// </summary>
    public static void EnableDetailedLogs()
    {
        IsDetailedLogs = true;
    }

    /// <summary>
    /// Look at description of EnableDetailedLogs().
    /// </summary>
    public static void DisableDetailedLogs()
    {
        IsDetailedLogs = false;
    }

    /// <summary>
    /// Look at description of EnableDetailedLogs().
    /// </summary>
    public static void ToggleDetailedLogs()
    {
        IsDetailedLogs = !IsDetailedLogs;
    }
    
    /// <summary>
    /// Shared by all categories, so switching it affects every logger at once.
    /// </summary>
    public static bool IsDetailedLogs {get; private set;} = false;
}
