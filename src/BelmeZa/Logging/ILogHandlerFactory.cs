using UnityEngine;

namespace BelmeZa.Logging
{
    /// <summary>
    /// Component that is able to create log handlers.
    /// </summary>
    public interface ILogHandlerFactory
    {
        /// <summary>
        /// Creates a new <see cref="ILogHandler" /> instance.
        /// </summary>
        /// <returns>A new ILogHandler instance.</returns>
        ILogHandler CreateLogHandler();
    }
}
