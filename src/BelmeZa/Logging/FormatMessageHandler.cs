using System;

namespace BelmeZa.Logging
{
    /// <summary>
    /// Delegate used to handle creation of log messages
    /// </summary>
    public delegate string FormatMessageHandler(string format, params object[] args);
}
