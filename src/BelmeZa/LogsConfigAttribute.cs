/*
 * Marker that Debug's startup scan requires, alongside ILogsConfig, on a logging setup class.
 */
using System;

namespace BelmeZa
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class LogsConfigAttribute : Attribute { }
}
