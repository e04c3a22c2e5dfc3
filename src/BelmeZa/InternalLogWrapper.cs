using UnityEngine;

namespace BelmeZa {
    /// <summary>
    /// Wrapper for log4net ILog class.
    /// </summary>
    public abstract class InternalLogWrapper {
        #region Properties
        #region Boolean Property

        /// <summary>
        /// Gets a value indicating whether current threshold is &lt;= Level.Debug, which indicates logging
        /// of debug messages is turned on
        /// </summary>
        public abstract bool IsDebugEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether current threshold is &lt;= Level.Info, which indicates logging
        /// of info messages is turned on
        /// </summary>
        public abstract bool IsInfoEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether current threshold is &lt;= Level.Warn, which indicates logging
        /// of warning messages is turned on
        /// </summary>
        public abstract bool IsWarnEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether current threshold is &lt;= Level.Error, which indicates logging
        /// of error messages is turned on
        /// </summary>
        public abstract bool IsErrorEnabled { get; }

        /// <summary>
        /// Gets a value indicating whether current threshold is &lt;= Level.Fatal, which indicates logging
        /// of fatal messages is turned on
        /// </summary>
        public abstract bool IsFatalEnabled { get; }

        #endregion
        #endregion

        #region DebugMethod
        /// <summary>
        ///  Logs a message with <c>Level.Debug</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        public abstract void Debug(object aMessage);

        /// <summary>
        /// Logs a message with <c>Level.Debug</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="aException">The exception to be logged</param>
        public abstract void Debug(object aMessage, System.Exception aException);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Debug</c> level.
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArgs">
        /// An Object array containing zero or more objects to format.
        /// </param>
        public abstract void DebugFormat(string aFormat, params object[] aArgs);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Debug</c> level.
        /// Equivalent to <see cref="DebugFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        public abstract void DebugFormat(string aFormat, object aArg0);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Debug</c> level.
        /// Equivalent to <see cref="DebugFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        /// <param name="aArg1">
        /// An object to format.
        /// </param>
        public abstract void DebugFormat(string aFormat, object aArg0, object aArg1);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Debug</c> level.
        /// Equivalent to <see cref="DebugFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        /// <param name="aArg1">
        /// An object to format.
        /// </param>
        /// <param name="aArg2">
        /// An object to format.
        /// </param>
        public abstract void DebugFormat(string aFormat, object aArg0, object aArg1, object aArg2);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Debug</c> level.
        /// </summary>
        /// <param name="aProvider">An <see cref="System.IFormatProvider"/> that supplies culture-specific formatting information.</param>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArgs">
        /// An Object array containing zero or more objects to format.
        /// </param>
        public abstract void DebugFormat(System.IFormatProvider aProvider, string aFormat, params object[] aArgs);

        /// <summary>
        ///  Logs a message with <c>Level.Debug</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="context">UnityEngine.Object to use as context</param>
        public abstract void Debug(object aMessage, Object context);

        /// <summary>
        /// Logs a message with <c>Level.Debug</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="context">UnityEngine.Object to use as context</param>
        /// <param name="aException">The exception to be logged</param>
        public abstract void Debug(object aMessage, Object context, System.Exception aException);
        #endregion

        #region InfoMethod
        /// <summary>
        ///  Logs a message with <c>Level.Info</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        public abstract void Info(object aMessage);

        /// <summary>
        /// Logs a message with <c>Level.Info</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="aException">The exception to be logged</param>
        public abstract void Info(object aMessage, System.Exception aException);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Info</c> level.
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArgs">
        /// An Object array containing zero or more objects to format.
        /// </param>
        public abstract void InfoFormat(string aFormat, params object[] aArgs);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Info</c> level.
        /// Equivalent to <see cref="InfoFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        public abstract void InfoFormat(string aFormat, object aArg0);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Info</c> level.
        /// Equivalent to <see cref="InfoFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        /// <param name="aArg1">
        /// An object to format.
        /// </param>
        public abstract void InfoFormat(string aFormat, object aArg0, object aArg1);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Info</c> level.
        /// Equivalent to <see cref="InfoFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        /// <param name="aArg1">
        /// An object to format.
        /// </param>
        /// <param name="aArg2">
        /// An object to format.
        /// </param>
        public abstract void InfoFormat(string aFormat, object aArg0, object aArg1, object aArg2);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Info</c> level.
        /// </summary>
        /// <param name="aProvider">An <see cref="System.IFormatProvider"/> that supplies culture-specific formatting information.</param>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArgs">
        /// An Object array containing zero or more objects to format.
        /// </param>
        public abstract void InfoFormat(System.IFormatProvider aProvider, string aFormat, params object[] aArgs);

        /// <summary>
        ///  Logs a message with <c>Level.Info</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="context">UnityEngine.Object to use as context</param>
        public abstract void Info(object aMessage, Object context);

        /// <summary>
        /// Logs a message with <c>Level.Info</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="context">UnityEngine.Object to use as context</param>
        /// <param name="aException">The exception to be logged</param>
        public abstract void Info(object aMessage, Object context, System.Exception aException);
        #endregion

        #region WarningMethod
        /// <summary>
        ///  Logs a message with <c>Level.Warn</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        public abstract void Warn(object aMessage);

        /// <summary>
        /// Logs a message with <c>Level.Warn</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="aException">The exception to be logged</param>
        public abstract void Warn(object aMessage, System.Exception aException);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Warn</c> level.
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArgs">
        /// An Object array containing zero or more objects to format.
        /// </param>
        public abstract void WarnFormat(string aFormat, params object[] aArgs);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Warn</c> level.
        /// Equivalent to <see cref="WarnFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        public abstract void WarnFormat(string aFormat, object aArg0);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Warn</c> level.
        /// Equivalent to <see cref="WarnFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        /// <param name="aArg1">
        /// An object to format.
        /// </param>
        public abstract void WarnFormat(string aFormat, object aArg0, object aArg1);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Warn</c> level.
        /// Equivalent to <see cref="WarnFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        /// <param name="aArg1">
        /// An object to format.
        /// </param>
        /// <param name="aArg2">
        /// An object to format.
        /// </param>
        public abstract void WarnFormat(string aFormat, object aArg0, object aArg1, object aArg2);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Warn</c> level.
        /// </summary>
        /// <param name="aProvider">An <see cref="System.IFormatProvider"/> that supplies culture-specific formatting information.</param>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArgs">
        /// An Object array containing zero or more objects to format.
        /// </param>
        public abstract void WarnFormat(System.IFormatProvider aProvider, string aFormat, params object[] aArgs);

        /// <summary>
        ///  Logs a message with <c>Level.Warn</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="context">UnityEngine.Object to use as context</param>
        public abstract void Warn(object aMessage, Object context);

        /// <summary>
        /// Logs a message with <c>Level.Warn</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="context">UnityEngine.Object to use as context</param>
        /// <param name="aException">The exception to be logged</param>
        public abstract void Warn(object aMessage, Object context, System.Exception aException);
        #endregion

        #region ErrorMethod
        /// <summary>
        ///  Logs a message with <c>Level.Error</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        public abstract void Error(object aMessage);

        /// <summary>
        /// Logs a message with <c>Level.Error</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="aException">The exception to be logged</param>
        public abstract void Error(object aMessage, System.Exception aException);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Error</c> level.
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArgs">
        /// An Object array containing zero or more objects to format.
        /// </param>
        public abstract void ErrorFormat(string aFormat, params object[] aArgs);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Error</c> level.
        /// Equivalent to <see cref="ErrorFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        public abstract void ErrorFormat(string aFormat, object aArg0);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Error</c> level.
        /// Equivalent to <see cref="ErrorFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        /// <param name="aArg1">
        /// An object to format.
        /// </param>
        public abstract void ErrorFormat(string aFormat, object aArg0, object aArg1);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Error</c> level.
        /// Equivalent to <see cref="ErrorFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        /// <param name="aArg1">
        /// An object to format.
        /// </param>
        /// <param name="aArg2">
        /// An object to format.
        /// </param>
        public abstract void ErrorFormat(string aFormat, object aArg0, object aArg1, object aArg2);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Error</c> level.
        /// </summary>
        /// <param name="aProvider">An <see cref="System.IFormatProvider"/> that supplies culture-specific formatting information.</param>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArgs">
        /// An Object array containing zero or more objects to format.
        /// </param>
        public abstract void ErrorFormat(System.IFormatProvider aProvider, string aFormat, params object[] aArgs);

        /// <summary>
        ///  Logs a message with <c>Level.Error</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="context">UnityEngine.Object to use as context</param>
        public abstract void Error(object aMessage, Object context);

        /// <summary>
        /// Logs a message with <c>Level.Error</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="context">UnityEngine.Object to use as context</param>
        /// <param name="aException">The exception to be logged</param>
        public abstract void Error(object aMessage, Object context, System.Exception aException);
        #endregion

        #region FatalMethod
        /// <summary>
        ///  Logs a message with <c>Level.Fatal</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        public abstract void Fatal(object aMessage);

        /// <summary>
        /// Logs a message with <c>Level.Fatal</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="aException">The exception to be logged</param>
        public abstract void Fatal(object aMessage, System.Exception aException);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Fatal</c> level.
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArgs">
        /// An Object array containing zero or more objects to format.
        /// </param>
        public abstract void FatalFormat(string aFormat, params object[] aArgs);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Fatal</c> level.
        /// Equivalent to <see cref="FatalFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        public abstract void FatalFormat(string aFormat, object aArg0);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Fatal</c> level.
        /// Equivalent to <see cref="FatalFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        /// <param name="aArg1">
        /// An object to format.
        /// </param>
        public abstract void FatalFormat(string aFormat, object aArg0, object aArg1);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Fatal</c> level.
        /// Equivalent to <see cref="FatalFormat(string,object[])"/> method
        /// </summary>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArg0">
        /// An object to format.
        /// </param>
        /// <param name="aArg1">
        /// An object to format.
        /// </param>
        /// <param name="aArg2">
        /// An object to format.
        /// </param>
        public abstract void FatalFormat(string aFormat, object aArg0, object aArg1, object aArg2);

        /// <summary>
        /// Logs a formatted message string with <c>Level.Fatal</c> level.
        /// </summary>
        /// <param name="aProvider">An <see cref="System.IFormatProvider"/> that supplies culture-specific formatting information.</param>
        /// <param name="aFormat">
        /// A String containing zero or more format items.
        /// </param>
        /// <param name="aArgs">
        /// An Object array containing zero or more objects to format.
        /// </param>
        public abstract void FatalFormat(System.IFormatProvider aProvider, string aFormat, params object[] aArgs);

        /// <summary>
        ///  Logs a message with <c>Level.Fatal</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="context">UnityEngine.Object to use as context</param>
        public abstract void Fatal(object aMessage, Object context);

        /// <summary>
        /// Logs a message with <c>Level.Fatal</c> level.
        /// </summary>
        /// <param name="aMessage">The message to be logged.</param>
        /// <param name="context">UnityEngine.Object to use as context</param>
        /// <param name="aException">The exception to be logged</param>
        public abstract void Fatal(object aMessage, Object context, System.Exception aException);
        #endregion
    }
}
