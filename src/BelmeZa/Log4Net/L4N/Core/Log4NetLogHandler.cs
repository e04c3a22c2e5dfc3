/*
 * Routes Unity-style log calls into log4net. LogFormat chooses a logger, a message and a level.
 * When the first argument is a LogItem, its tag, format, arguments and level decide all three;
 * otherwise the default logger gets the Unity format string with a level mapped from the Unity log
 * type. A non-null context wraps the formatted text in LogMessageWithContext so the context
 * travels with the event. Exceptions always go to the default logger at Error.
 */
using System;
using System.Collections.Generic;
using log4net;
using log4net.Core;
using BelmeZa.Logging;
using UnityEngine;
using LogManager = log4net.LogManager;
using LogType = BelmeZa.Logging.LogType;
using Object = UnityEngine.Object;
using UnityLogType = UnityEngine.LogType;

namespace BelmeZa.Log4Net.L4N.Core {
    using ILogger = log4net.Core.ILogger;
    public class Log4NetLogHandler : LogHandlerBase {
        private readonly ILogger m_DefaultLogger;
        /// <summary>
        /// Passed to log4net as the boundary type so that location info skips this class's frames
        /// and reports the caller instead.
        /// </summary>
        private static readonly Type CALLER_STACK_BOUNDARY_TYPE = typeof(Log4NetLogHandler);
        public Log4NetLogHandler(string aDefaultLogger, ILogHandler aOriginaLogHandler) : base(aOriginaLogHandler) {
            // Resolved once here; untagged messages and every exception are written through this
            // logger.
            m_DefaultLogger = LogManager.GetLogger(aDefaultLogger).Logger;
        }
        public override void LogFormat(UnityLogType aLogType, Object aContext, string aFormat, params object[] aArgs) {
            ILogger log;
            object msg;
            Level level;
            if (aArgs.Length > 0) {
                // Example: a LogItem with Tag "Net" and Level Warning goes to logger "Net" at
                // Level.Warn, and its own Format and Args replace aFormat and aArgs.
                var logItem = aArgs[0] as LogItem;
                if (logItem != null) {
                    var myLogItem = logItem;
                    // A null or empty tag falls back to the default logger.
                    log = string.IsNullOrEmpty(myLogItem.Tag)
                        ? m_DefaultLogger
                        : LogManager.GetLogger(myLogItem.Tag).Logger;
                    if (aContext != null)
                        msg = new LogMessageWithContext(
                            string.Format(myLogItem.Format, myLogItem.Args),
                            aContext);
                    else
                        msg = string.Format(myLogItem.Format, myLogItem.Args);
                    // A LogItem level that is missing from ALLALOR_TO_LOG4NET_LEVEL throws
                    // KeyNotFoundException.
                    level = ALLALOR_TO_LOG4NET_LEVEL[myLogItem.Level];
                } else {
                    log = m_DefaultLogger;
                    if (aContext != null)
                        msg = new LogMessageWithContext(
                            string.Format(aFormat, aArgs),
                            aContext);
                    else
                        msg = string.Format(aFormat, aArgs);
                    level = UNITY_TO_LOG4NET_LEVEL[aLogType];
                }
            } else {
                log = m_DefaultLogger;
                if (aContext != null)
                    msg = new LogMessageWithContext(
                        string.Format(aFormat, aArgs),
                        aContext);
                else
                    msg = string.Format(aFormat, aArgs);
                level = UNITY_TO_LOG4NET_LEVEL[aLogType];
            }
            log.Log(CALLER_STACK_BOUNDARY_TYPE, level, msg, null);
        }

        public override void LogException(Exception aException, Object aContext) {
            if (aContext != null) {
                // The wrapper has a null message, so only the context reaches the event; the
                // exception is passed separately.
                m_DefaultLogger.Log(CALLER_STACK_BOUNDARY_TYPE, Level.Error, new LogMessageWithContext(null, aContext), aException);
            } else {
                m_DefaultLogger.Log(CALLER_STACK_BOUNDARY_TYPE, Level.Error, null, aException);
            }
        }

        #region Map From BelmeZa.Logging.LogType to log4net Level

        /// <summary>
        /// LogType.Log becomes Debug, while Trace maps to log4net's Trace, which is below Debug.
        /// </summary>
        private static readonly Dictionary<LogType, Level>
            ALLALOR_TO_LOG4NET_LEVEL = new Dictionary<LogType, Level> {
                {LogType.Trace, Level.Trace},
                {LogType.Log, Level.Debug},
                {LogType.Info, Level.Info},
                {LogType.Warning, Level.Warn},
                {LogType.Error, Level.Error},
                {LogType.Fatal, Level.Fatal}
            };

        #endregion

        #region Map from Unity's native LogType to log4net Level

        /// <summary>
        /// All five Unity log types are covered; Assert and Exception both collapse to Error.
        /// </summary>
        private static readonly Dictionary<UnityLogType, Level> UNITY_TO_LOG4NET_LEVEL =
            new Dictionary<UnityLogType, Level> {
                {UnityLogType.Log, Level.Debug},
                {UnityLogType.Warning, Level.Warn},
                {UnityLogType.Error, Level.Error},
                {UnityLogType.Assert, Level.Error},
                {UnityLogType.Exception, Level.Error}
            };

        #endregion
    }
}
