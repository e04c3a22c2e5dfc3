/*
 * Adapts a named logger to the ILogger interface: each level method forwards its message, with an
 * optional Unity object, to an InternalLogWrapper fetched lazily on first use. That wrapper is
 * looked up by the constructor's name, or by a name generated from the constructor's type when the
 * name is null or empty.
 */
namespace BelmeZa
{
	using System;
	using UnityEngine;

	/// <summary>
	/// Logger igloo.
	/// </summary>
	public class LoggerIgloo : ILogger
    {
        /// <summary>
        /// Cached wrapper; it is protected, and once it is non-null LogWrapper returns it as is
        /// without any lookup.
        /// </summary>
        protected InternalLogWrapper m_Log;
        private string m_LoggerName;
        private Type m_LoggerType;

        public LoggerIgloo(string aLoggerName)
        {
            m_LoggerName = aLoggerName;
            m_LoggerType = null;
        }

        public LoggerIgloo(Type aType)
        {
            m_LoggerName = null;
            m_LoggerType = aType;
        }

        private InternalLogWrapper LogWrapper
        {
            get
            {
                if(m_Log != null)
                    return m_Log;

                // Assigning inside the return caches the wrapper, so only the first log call
                // performs the lookup.
                return m_Log = global::Debug.GetInternalLogger(string.IsNullOrEmpty(m_LoggerName) ? global::Debug.GenerateLoggerName(m_LoggerType, "") : m_LoggerName);
            }
        }

        public void Log(string aMessage)
        {
            // Single-argument overloads pass null for the object, so each level funnels through
            // its two-argument form.
            Log(aMessage, null);
        }

        public void Log(string aMessage, UnityEngine.Object aObject)
        {
            LogWrapper.Debug(aMessage, aObject);
        }

        public void Info(string aMessage)
        {
            Info(aMessage, null);
        }

        public void Info(string aMessage, UnityEngine.Object aObject)
        {
            LogWrapper.Info(aMessage, aObject);
        }

        public void Warn(string aMessage)
        {
            Warn(aMessage, null);
        }

        public void Warn(string aMessage, UnityEngine.Object aObject)
        {
            LogWrapper.Warn(aMessage, aObject);
        }

        public void Error(string aMessage)
        {
            Error(aMessage, null);
        }

        public void Error(string aMessage, UnityEngine.Object aObject)
        {
            LogWrapper.Error(aMessage, aObject);
        }

        public void Fatal(string aMessage)
        {
            Fatal(aMessage, null);
        }

        public void Fatal(string aMessage, UnityEngine.Object aObject)
        {
            LogWrapper.Fatal(aMessage, aObject);
        }
    }
}
