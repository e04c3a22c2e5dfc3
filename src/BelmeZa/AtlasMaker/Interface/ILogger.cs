/*
 * Logging contract with separate entry points for messages, warnings, errors and exceptions.
 */
namespace BelmeZa.AtlasMaker.Interface
{
    using System;

    public interface ILogger
    {
        void Log(string aMessage);

        void LogWarning(string aMessage);

        void LogError(string aMessage);

        void LogException(Exception aException);
    }
}
