/*
 * Writes messages to the Unity console as "[prefix] message", filtered by a LogCategory. Log drops
 * None and any level the category rejects, then picks the Unity call by level; Critical is sent as
 * a new exception through LogException.
 */
using UnityEngine;
using System;


public class ConsoleLog
{
    const string OutputStringFormat = "[{0}] {1}";

    /// <summary>
    /// Kept apart from the category, so the printed prefix need not match the category's LogPrefix.
    /// </summary>
    readonly string mLogPrefix;
    readonly LogCategory mLogCategory;

    // LOG BODY --------------------------
    public ConsoleLog(string aLogPrefix, LogCategory aLogCategory)
    {
        mLogPrefix = aLogPrefix;
        mLogCategory = aLogCategory;
    }
    
    public void Log(string aMessage, ELogLevel aLogLevel = ELogLevel.Info)
    {
        // Check if must be logged
        if(aLogLevel == ELogLevel.None)
        {
            // None has to be rejected here because None & flags always equals None, so
            // IsLevelAuthorized would accept it.
            return;
        }
        // Priority management
        if(!mLogCategory.IsLevelAuthorized(aLogLevel))
        {
            return;
        }

        // Show Log
        string log = string.Format(OutputStringFormat, mLogPrefix, aMessage);
        // A combined value such as Debug | Warning matches no case and writes nothing, even when
        // it is authorized.
        switch (aLogLevel)
        {
            case ELogLevel.Debug:
            case ELogLevel.Info:
                Debug.Log(log);
                break;
            case ELogLevel.Warning:
                Debug.LogWarning(log);
                break;
            case ELogLevel.Error:
                Debug.LogError(log);
                break;
            case ELogLevel.Critical:
				// We create a dummy exception to show the stack trace and have more informations
				Exception exception = new Exception(log);
                Debug.LogException(exception);
                break;
        }
    }
}
