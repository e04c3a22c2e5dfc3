/*
 * Forwards AtlasMaker log calls to a Unity ILogger, tagging each message with a fixed tag and
 * mapping each method to the matching Unity LogType. Destroy drops the wrapped logger, so no
 * logging call may follow it. Exceptions are passed to the logger as objects rather than as text.
 */
using System;
using BelmeZa.AtlasMaker.Interface;

namespace BelmeZa.AtlasMaker
{
    /// <summary>
    /// Unity Logger wrapper for AtlasMaker
    /// </summary>
    public class Logger : Interface.ILogger
    {
        private UnityEngine.ILogger m_Logger;
        private const string LOGGER_TAG = "BelmeZa.AtlasMaker";

        public Logger(UnityEngine.ILogger aLogger)
        {
            this.m_Logger = aLogger;
        }

        public void Destroy()
        {
            m_Logger = null;
        }

        public void Log(string aMessage)
        {
            m_Logger.Log(UnityEngine.LogType.Log, LOGGER_TAG, aMessage);
        }

        public void LogWarning(string aMessage)
        {
            m_Logger.Log(UnityEngine.LogType.Warning, LOGGER_TAG, aMessage);
        }

        public void LogError(string aMessage)
        {
            m_Logger.Log(UnityEngine.LogType.Error, LOGGER_TAG, aMessage);
        }

        public void LogException(Exception aException)
        {
            m_Logger.Log(UnityEngine.LogType.Exception, LOGGER_TAG, aException);
        }
    }
}
