/*
 * Creates a Log4NetLogHandler with default logger "Debug", wrapping the handler that Unity's
 * Debug.logger holds when the factory is called.
 */
using BelmeZa.Logging;
using UnityEngine;

namespace BelmeZa.Log4Net.L4N.Core {
    internal class Log4netLogHandlerFactory : ILogHandlerFactory {


        #region Implementation of ILogHandlerFactory

        public ILogHandler CreateLogHandler() {
            return new Log4NetLogHandler("Debug", UnityEngine.Debug.logger.logHandler);
        }

        #endregion
    }
}
