/*
 * Sends messages to the shared Debug.logger under a fixed tag, wrapping each in a LogItem that
 * records the BelmeZa level.
 */
using UnityEngine;

namespace BelmeZa.Logging
{
    public class TaggedLogger : ILog
    {
        private UnityEngine.ILogger m_Logger;
        private string m_Tag;

        public TaggedLogger(string aTag)
        {
            m_Logger = BelmeZa.Logging.Debug.logger;
            m_Tag = aTag;
        }

        public void Trace(object message)
        {
            // LogType.Log here names BelmeZa's level, which the implicit conversion turns into
            // UnityEngine.LogType.Log for the Unity logger.
            m_Logger.Log(LogType.Log, m_Tag, new LogItem(LogType.Trace, m_Tag, "{0}", message));
        }

        public bool IsTraceEnabled { get; private set; }

        public bool IsDebugEnabled { get; private set; }

        public bool IsErrorEnabled { get; private set; }

        public bool IsFatalEnabled { get; private set; }

        public bool IsInfoEnabled { get; private set; }

        public bool IsWarnEnabled { get; private set; }
    }
}
