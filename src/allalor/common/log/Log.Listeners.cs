using System;
using System.Collections.Generic;
using allalor.common.log.listeners;

namespace allalor.common.log
{
    /// <summary>
    /// The listeners of the library log and the level below which messages are dropped.
    /// </summary>
    public static partial class Log
    {
        private static readonly List<LogListener> sListenerList = new List<LogListener>();

        /// <summary>
        /// Messages below this level reach no listener.
        /// </summary>
        public static LogLevel Level = LogLevel.VERBOSE;

        /// <summary>
        /// Registers one listener of type T; a type already registered is not added twice.
        /// </summary>
        public static void AddListener<T>() where T : LogListener, new()
        {
            if (sListenerList.Exists(aListener => aListener.GetType() == typeof(T)))
                return;
            sListenerList.Add(new T());
        }

        public static void RemoveListener<T>() where T : LogListener
        {
            sListenerList.RemoveAll(aListener => aListener.GetType() == typeof(T));
        }

        /// <summary>
        /// Hands the message to every listener when its level is at least Level; with no listener it goes to the game's log.
        /// </summary>
        private static void Write(string aMessage, LogLevel aLevel)
        {
            if (aLevel < Level)
                return;
            for (int i = 0; i < sListenerList.Count; i++)
            {
                sListenerList[i].Write(aMessage, aLevel);
            }
            if (sListenerList.Count == 0)
            {
                if (aLevel >= LogLevel.ERROR) global::Debug.LogError(aMessage);
                else if (aLevel == LogLevel.WARNING) global::Debug.LogWarning(aMessage);
                else global::Debug.Log(aMessage);
            }
        }
    }
}
