/*
 * Lets a log4net logger be silenced and later restored, keeping each silenced logger's previous
 * level in a static table until it is resumed.
 */
using System.Collections.Generic;
using log4net.Core;
using HierarchyLogger = log4net.Repository.Hierarchy.Logger;

namespace BelmeZa
{
    /// <summary>Suspends a log4net logger by turning its level off; Resume gives it back the level it had.</summary>
    public static class LoggerSuspendExtension
    {
        private static readonly Dictionary<HierarchyLogger, Level> s_Suspended = new Dictionary<HierarchyLogger, Level>();

        public static void Suspend(this log4net.Core.ILogger aLogger)
        {
            HierarchyLogger lLogger = aLogger as HierarchyLogger;
            // Loggers of any other ILogger type are ignored. A second Suspend keeps the first
            // saved level, so Resume returns the level held before the first Suspend; a null
            // level, which log4net inherits from the parent, is saved and restored as null.
            if (lLogger == null || s_Suspended.ContainsKey(lLogger)) return;
            s_Suspended[lLogger] = lLogger.Level;
            lLogger.Level = Level.Off;
        }

        public static void Resume(this log4net.Core.ILogger aLogger)
        {
            HierarchyLogger lLogger = aLogger as HierarchyLogger;
            Level lLevel;
            if (lLogger == null || !s_Suspended.TryGetValue(lLogger, out lLevel)) return;
            s_Suspended.Remove(lLogger);
            lLogger.Level = lLevel;
        }
    }
}
