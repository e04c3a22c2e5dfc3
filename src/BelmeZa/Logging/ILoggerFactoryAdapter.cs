using System;
using UnityEngine;

namespace BelmeZa.Logging
{
    /// <summary>
    /// ILogger adapter interface to allow switching logging implementations
    /// </summary>
    public interface ILoggerFactoryAdapter
    {
        /// <summary>
        /// Creates a new <see cref="ILog" /> instance.
        /// </summary>
        /// <returns>An ILog instance with the specified name.</returns>
        ILog GetLogger(Type type);

        /// <summary>
        /// Creates a new <see cref="ILog" /> instance.
        /// </summary>
        /// <param name="name">The name of the logger.</param>
        /// <returns>An ILog instance with the specified name.</returns>
        ILog GetLogger(string name);
    }
}
