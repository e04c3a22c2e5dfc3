/*
 * Turns every log call into a LogItem and hands it to a pluggable ILogHandler, with filtering left
 * to an inner Unity logger. Each Log, LogWarning, LogError and LogFormat overload first asks the
 * inner logger whether the type is allowed, then wraps the message or format and arguments in a
 * LogItem. It passes the handler the fixed format "{0}" with that item as the only argument, so
 * the text is produced when the handler formats the item. LogException skips LogItem and goes
 * straight to the handler. A handler such as LogHandlerBase can spot the LogItem in the arguments
 * and prefix its level pictogram.
 */
namespace BelmeZa.Logging
{
    using System;


    /// <summary>
    /// Drop-in replacement for UnityEngine.Logger that provides better logging control.
    /// </summary>
    public class Logger : UnityEngine.ILogger, UnityEngine.ILogHandler
    {
        #region Constants
        /// <summary>
        /// The outer format the handler sees. Its single placeholder is filled by the LogItem's
        /// ToString, so a message like "a{b}" never reaches the handler as format text.
        /// </summary>
        protected const string FLAT_FORMAT_STR = "{0}";
        #endregion // Constants


        #region Data

        /// <summary>
        /// Holds the enabled flag and the type filter. The Debug class passes
        /// UnityEngine.Debug.logger here, so toggling logEnabled on that instance also changes
        /// Unity's own default logger.
        /// </summary>
        protected readonly UnityEngine.ILogger m_UnityLoggerIntf;
        /// <summary>
        /// Receives every message that passes the filter. The setter replaces it without any check.
        /// </summary>
        protected UnityEngine.ILogHandler m_LogHandler;
        #endregion // Data


        #region Construction

        /// <summary>
        /// Only the Unity logger is checked for null. The handler may be null here and set later
        /// through logHandler, but it must be set before any allowed message is logged.
        /// </summary>
        public Logger(UnityEngine.ILogger aUnityLoggerIntf, UnityEngine.ILogHandler aLogHandlerIntf)
        {
            if (object.ReferenceEquals(aUnityLoggerIntf, null))
            {
                throw new ArgumentNullException("aUnityLoggerIntf");
            }

            m_UnityLoggerIntf = aUnityLoggerIntf;
            logHandler = aLogHandlerIntf;
        }
        #endregion // Construction


        #region Properties

        public UnityEngine.ILogHandler logHandler
        {
            get { return m_LogHandler; }
            set { m_LogHandler = value; }
        }

        /// <summary>
        /// Reads and writes straight through to the inner logger, so this logger keeps no enabled
        /// state of its own.
        /// </summary>
        public bool logEnabled
        {
            get { return m_UnityLoggerIntf.logEnabled; }
            set { m_UnityLoggerIntf.logEnabled = value; }
        }

        /// <summary>
        /// Forwarded like logEnabled. Through IsLogTypeAllowed, this filter decides which of this
        /// class's Log, LogWarning, LogError and LogFormat calls reach the handler.
        /// </summary>
        public UnityEngine.LogType filterLogType
        {
            get { return m_UnityLoggerIntf.filterLogType; }
            set { m_UnityLoggerIntf.filterLogType = value; }
        }
        #endregion // Properties


        #region Methods

        /// <summary>
        /// Every Log, LogWarning, LogError and LogFormat overload calls this gate before building a
        /// LogItem, so a blocked type allocates nothing.
        /// </summary>
        public bool IsLogTypeAllowed(UnityEngine.LogType aLogType)
        {
            return m_UnityLoggerIntf.IsLogTypeAllowed(aLogType);
        }

        #region Log

        public void Log(UnityEngine.LogType aLogType, object aMessage)
        {
            if (IsLogTypeAllowed(aLogType))
            {
                // The message is stored as the only argument of a "{0}" format. ToString then
                // yields the message's own string form, or "" when aMessage is null.
                LogItem logItem = new LogItem()
                {
                    Level = (LogType)aLogType,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                // The handler is given "{0}" plus the item, so Unity-style handlers print
                // item.ToString(). LogHandlerBase also detects the LogItem and puts the escaped
                // pictogram in front.
                logHandler.LogFormat(aLogType, null, FLAT_FORMAT_STR, logItem);
            }
        }

        /// <summary>
        /// Logs a Unity-style formatted message.
        /// </summary>
        public void Log(UnityEngine.LogType aLogType, object aMessage, UnityEngine.Object aContext)
        {
            if (IsLogTypeAllowed(aLogType))
            {
                LogItem logItem = new LogItem()
                {
                    Level = (LogType)aLogType,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                logHandler.LogFormat(aLogType, aContext, FLAT_FORMAT_STR, logItem);
            }
        }

        /// <summary>
        /// Logs a Unity-style formatted message with a tag that indicates the source of the message.
        /// More details <see href="http://docs.unity3d.com/Manual/Logging.html">here</see>.
        /// </summary>
        public void Log(UnityEngine.LogType aLogType, string aTag, object aMessage)
        {
            if (IsLogTypeAllowed(aLogType))
            {
                // With a tag set, LogItem.ToString emits "tag: message". For example, tag "Net"
                // and message "timeout" produce "Net: timeout".
                LogItem logItem = new LogItem()
                {
                    Level = (LogType)aLogType,
                    Tag = aTag,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                logHandler.LogFormat(aLogType, null, FLAT_FORMAT_STR, logItem);
            }
        }

        /// <summary>
        /// Logs a Unity-style formatted message with a tag that indicates the source of the message.
        /// More details <see href="http://docs.unity3d.com/Manual/Logging.html">here</see>.
        /// </summary>
        public void Log(UnityEngine.LogType aLogType, string aTag, object aMessage, UnityEngine.Object aContext)
        {
            if (IsLogTypeAllowed(aLogType))
            {
                LogItem logItem = new LogItem()
                {
                    Level = (LogType)aLogType,
                    Tag = aTag,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                logHandler.LogFormat(aLogType, aContext, FLAT_FORMAT_STR, logItem);
            }
        }

        /// <summary>
        /// Logs a Unity-style formatted message.
        /// </summary>
        public void Log(object aMessage)
        {
            if (IsLogTypeAllowed(UnityEngine.LogType.Log))
            {
                LogItem logItem = new LogItem()
                {
                    Level = LogType.Log,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                // The level is cast back to Unity's enum so the handler receives the same Log type
                // that passed the filter.
                logHandler.LogFormat((UnityEngine.LogType)logItem.Level, null, FLAT_FORMAT_STR, logItem);
            }
        }

        /// <summary>
        /// Logs a Unity-style formatted message.
        /// </summary>
        public void Log(string aTag, object aMessage)
        {
            if (IsLogTypeAllowed(UnityEngine.LogType.Log))
            {
                LogItem logItem = new LogItem()
                {
                    Level = LogType.Log,
                    Tag = aTag,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                logHandler.LogFormat(UnityEngine.LogType.Log, null, FLAT_FORMAT_STR, logItem);
            }
        }

        /// <summary>
        /// Logs a Unity-style formatted message.
        /// </summary>
        public void Log(string aTag, object aMessage, UnityEngine.Object aContext)
        {
            if (IsLogTypeAllowed(UnityEngine.LogType.Log))
            {
                LogItem logItem = new LogItem()
                {
                    Level = LogType.Log,
                    Tag = aTag,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                logHandler.LogFormat(UnityEngine.LogType.Log, aContext, FLAT_FORMAT_STR, logItem);
            }
        }
        #endregion // Log


        #region LogWarning

        /// <summary>
        /// Logs a Unity-style formatted warning message with a tag that indicates the source of the message.
        /// More details <see href="http://docs.unity3d.com/Manual/Logging.html">here</see>.
        /// </summary>
        public void LogWarning(string aTag, object aMessage)
        {
            if (IsLogTypeAllowed(UnityEngine.LogType.Warning))
            {
                LogItem logItem = new LogItem()
                {
                    Level = LogType.Warning,
                    Tag = aTag,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                logHandler.LogFormat(UnityEngine.LogType.Warning, null, FLAT_FORMAT_STR, logItem);
            }
        }

        /// <summary>
        /// Logs a Unity-style formatted warning message with a tag that indicates the source of the message.
        /// More details <see href="http://docs.unity3d.com/Manual/Logging.html">here</see>.
        /// </summary>
        public void LogWarning(string aTag, object aMessage, UnityEngine.Object aContext)
        {
            if (IsLogTypeAllowed(UnityEngine.LogType.Warning))
            {
                LogItem logItem = new LogItem()
                {
                    Level = LogType.Warning,
                    Tag = aTag,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                logHandler.LogFormat(UnityEngine.LogType.Warning, aContext, FLAT_FORMAT_STR, logItem);
            }
        }
        #endregion // LogWarning


        #region LogError

        /// <summary>
        /// Logs a Unity-style formatted error message with a tag that indicates the source of the message.
        /// More details <see href="http://docs.unity3d.com/Manual/Logging.html">here</see>.
        /// </summary>
        public void LogError(string aTag, object aMessage)
        {
            if (IsLogTypeAllowed(UnityEngine.LogType.Error))
            {
                LogItem logItem = new LogItem()
                {
                    Level = LogType.Error,
                    Tag = aTag,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                logHandler.LogFormat(UnityEngine.LogType.Error, null, FLAT_FORMAT_STR, logItem);
            }
        }

        /// <summary>
        /// Logs a Unity-style formatted error message with a tag that indicates the source of the message.
        /// More details <see href="http://docs.unity3d.com/Manual/Logging.html">here</see>.
        /// </summary>
        public void LogError(string aTag, object aMessage, UnityEngine.Object aContext)
        {
            if (IsLogTypeAllowed(UnityEngine.LogType.Error))
            {
                LogItem logItem = new LogItem()
                {
                    Level = LogType.Error,
                    Tag = aTag,
                    Format = FLAT_FORMAT_STR,
                    Args = new object[] { aMessage }
                };
                logHandler.LogFormat(UnityEngine.LogType.Error, aContext, FLAT_FORMAT_STR, logItem);
            }
        }
        #endregion // LogError


        #region LogFormat

        /// <summary>
        /// Logs a Unity-style formatted message.
        /// </summary>
        public void LogFormat(UnityEngine.LogType aLogType, string aFormat, params object[] aArgs)
        {
            if (IsLogTypeAllowed(aLogType))
            {
                // Format and arguments are stored unformatted, so string.Format runs only when the
                // handler stringifies the item. For example, "hp={0}" with 5 becomes "hp=5" at
                // that point.
                LogItem logItem = new LogItem()
                {
                    Level = (LogType)aLogType,
                    Format = aFormat,
                    Args = aArgs
                };
                // aFormat is not passed as the handler's format. Braces in it are applied only
                // once, inside LogItem.ToString, and not again by the handler.
                logHandler.LogFormat(aLogType, null, FLAT_FORMAT_STR, logItem);
            }
        }

        /// <summary>
        /// Logs a Unity-style formatted message.
        /// </summary>
        public void LogFormat(UnityEngine.LogType aLogType, UnityEngine.Object aContext, string aFormat, params object[] aArgs)
        {
            if (IsLogTypeAllowed(aLogType))
            {
                LogItem logItem = new LogItem()
                {
                    Level = (LogType)aLogType,
                    Format = aFormat,
                    Args = aArgs
                };
                logHandler.LogFormat(aLogType, aContext, FLAT_FORMAT_STR, logItem);
            }
        }
        #endregion // LogFormat


        #region LogException

        /// <summary>
        /// Logs an exception message.
        /// </summary>
        public void LogException(Exception aException)
        {
            // Exceptions are gated by logEnabled only, not by IsLogTypeAllowed, so filterLogType
            // does not suppress them here. No LogItem is built, which means LogHandlerBase
            // forwards them without a pictogram.
            if (logEnabled)
            {
                logHandler.LogException(aException, null);
            }
        }

        /// <summary>
        /// Logs an exception message.
        /// </summary>
        public void LogException(Exception aException, UnityEngine.Object aContext)
        {
            if (logEnabled)
            {
                // Same path as the context-free overload, with aContext passed through to the
                // handler.
                logHandler.LogException(aException, aContext);
            }
        }
        #endregion // LogException
        #endregion // Methods
    }
}
