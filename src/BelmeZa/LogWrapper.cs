/*
 * Forwards log calls at five levels, Debug through Fatal, to a log4net ILogger taken from the
 * wrapped ILog, and passes mCallerStackBoundaryDeclaringType on every call so that log4net reports
 * the caller's location rather than a frame inside this class. Each level has three kinds of
 * overload: plain object, format string and Unity context. The format overloads build the text
 * with string.Format before handing it on. The context overloads wrap the message in a
 * LogMessageWithContext, which UnityDebugAppender later unpacks. The IsXxxEnabled properties query
 * the wrapped ILog at runtime, while the Conditional attributes decide at compile time whether a
 * call exists at all, so the two are independent.
 */
using System;
using System.Diagnostics;
using BelmeZa.Extension.Dotnet;
using JetBrains.Annotations;
using log4net;
using log4net.Core;
using UnityEngine;
using ConditionalAttribute = System.Diagnostics.ConditionalAttribute;

namespace BelmeZa
{
  /// <summary>
  /// Wraps log4net.ILog and logs straight through its ILogger, using a configurable
  /// CallerStackBoundaryDeclaringType for the location information.
  /// </summary>
  /// <remarks>
  /// Every logging method is conditional: it is only compiled in when LOG_ALL or a
  /// LOG_&lt;LEVEL&gt; symbol at or below its level is defined.
  /// </remarks>
  public class LogWrapper
  {
    /// <summary>
    /// Kept for the IsXxxEnabled queries; the logging methods themselves go through mLogger
    /// instead.
    /// </summary>
    private readonly ILog mLog;
    private readonly log4net.Core.ILogger mLogger;
    /// <summary>
    /// Starts as this class so that stack frames inside LogWrapper are skipped. If another wrapper
    /// calls into this one, set it to that wrapper's type so the reported location lands on that
    /// wrapper's caller.
    /// </summary>
    private Type mCallerStackBoundaryDeclaringType = typeof(LogWrapper);

    /// <summary>
    /// Blocked so that every instance comes through the public constructor and has both mLog and
    /// mLogger set.
    /// </summary>
    private LogWrapper() { /** never */ }

    public LogWrapper([CanBeNull] ILog aLog)
    {
      // The field initializer has already run at this point, so a null aLog resolves to the "root"
      // logger of the assembly that GetAssemblyExt gives for typeof(LogWrapper), whatever the
      // property is set to later.
      mLog = aLog ?? LogManager.GetLogger(mCallerStackBoundaryDeclaringType.GetAssemblyExt(), "root");
      // The cast throws InvalidCastException for any ILog that does not implement ILoggerWrapper.
      // The inner ILogger is used because its Log method accepts the boundary type on each call.
      mLogger = ((ILoggerWrapper) mLog).Logger;
    }

    /// <summary>
    /// Can be changed at any time and each later call reads the current value, but the logger
    /// chosen in the constructor stays the same.
    /// </summary>
    public Type CallerStackBoundaryDeclaringType
    {
      get { return mCallerStackBoundaryDeclaringType; }
      set { mCallerStackBoundaryDeclaringType = value; }
    }

    /// <summary>
    /// Internal accessors let the rest of the assembly reach the wrapped objects directly.
    /// </summary>
    internal ILog Log { get { return mLog; } }
    internal log4net.Core.ILogger Logger { get { return mLogger; } }

    #region Debug

    #region object-based message event methods

    /// <summary>
    /// Conditional symbols are checked where the call is compiled, not here. If none of the listed
    /// symbols is defined in the calling code, the whole call and the evaluation of its arguments
    /// are dropped. Debug is the lowest level, so only LOG_DEBUG or LOG_ALL keep it.
    /// </summary>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Debug(object aMessage)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, aMessage, null);
    }

    /// <summary>
    /// A null aException logs the message on its own, the same as the one-argument overload.
    /// </summary>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Debug(object aMessage, Exception aException)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, aMessage, aException);
    }

    #endregion

    #region String-format message methods

    /// <summary>
    /// Formatting happens before the call to mLogger, so it runs whenever the call is compiled in,
    /// even if the logger drops Debug at runtime; guard with IsDebugEnabled when the arguments are
    /// costly to format. A null aFormat makes string.Format throw ArgumentNullException, and a
    /// placeholder index past the supplied arguments throws FormatException, both straight to the
    /// caller.
    /// </summary>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void DebugFormat(string aFormat, params object[] aArgs)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, string.Format(aFormat, aArgs), null);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void DebugFormat(string aFormat, object aArg0)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, string.Format(aFormat, aArg0), null);
    }

    /// <summary>
    /// The fixed-arity overloads avoid building a params array. For example, DebugFormat("{0} of
    /// {1}", 3, 5) binds to this two-argument form and logs "3 of 5".
    /// </summary>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void DebugFormat(string aFormat, object aArg0, object aArg1)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, string.Format(aFormat, aArg0, aArg1), null);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void DebugFormat(string aFormat, object aArg0, object aArg1, object aArg2)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, string.Format(aFormat, aArg0, aArg1, aArg2), null);
    }

    /// <summary>
    /// aProvider controls culture-dependent formatting. For example, with
    /// CultureInfo.InvariantCulture, "{0:N1}" and 1234.5 give "1,234.5" whatever the thread culture
    /// is.
    /// </summary>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void DebugFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, string.Format(aProvider, aFormat, aArgs), null);
    }

    #endregion

    #region Unity debug methods

    /// <summary>
    /// Wraps the message so that UnityDebugAppender can pass aContext on to Unity's log handler;
    /// other appenders see the LogMessageWithContext itself as the event's message object.
    /// </summary>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Debug(object aMessage, UnityEngine.Object aContext)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, new LogMessageWithContext(aMessage, aContext), null);
    }

    /// <summary>
    /// Same as the two-argument context overload, with the exception attached to the event.
    /// </summary>
    [Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Debug(object aMessage, UnityEngine.Object aContext, Exception aException)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Debug, new LogMessageWithContext(aMessage, aContext), aException);
    }

    #endregion

    #endregion

    #region Info

    #region Object-based message event methods

    /// <summary>
    /// Each level lists its own symbol plus every lower-level symbol. Defining LOG_INFO keeps Info,
    /// Warn, Error and Fatal calls but drops Debug calls.
    /// </summary>
    [Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Info(object aMessage)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, aMessage, null);
    }

    /// <summary>
    /// A null aException logs the message alone.
    /// </summary>
    [Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Info(object aMessage, Exception aException)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, aMessage, aException);
    }

    #endregion

    #region String-format message methods

    /// <summary>
    /// As with DebugFormat, string.Format runs eagerly and its exceptions reach the caller.
    /// </summary>
    [Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void InfoFormat(string aFormat, params object[] aArgs)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, string.Format(aFormat, aArgs), null);
    }

    [Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void InfoFormat(string aFormat, object aArg0)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, string.Format(aFormat, aArg0), null);
    }

    [Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void InfoFormat(string aFormat, object aArg0, object aArg1)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, string.Format(aFormat, aArg0, aArg1), null);
    }

    [Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void InfoFormat(string aFormat, object aArg0, object aArg1, object aArg2)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, string.Format(aFormat, aArg0, aArg1, aArg2), null);
    }

    [Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void InfoFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, string.Format(aProvider, aFormat, aArgs), null);
    }

    #endregion

    #region Unity debug methods

    /// <summary>
    /// Same wrapping as the Debug context overloads, at Level.Info, which UnityDebugAppender sends
    /// as LogType.Log.
    /// </summary>
    [Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Info(object aMessage, UnityEngine.Object aContext)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, new LogMessageWithContext(aMessage, aContext), null);
    }

    [Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Info(object aMessage, UnityEngine.Object aContext, Exception aException)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Info, new LogMessageWithContext(aMessage, aContext), aException);
    }

    #endregion

    #endregion

    #region Warn

    #region Object-based message event methods

    /// <summary>
    /// With LOG_WARN alone, Warn, Error and Fatal calls survive, and Debug and Info calls vanish
    /// from the calling code.
    /// </summary>
    [Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Warn(object aMessage)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, aMessage, null);
    }

    [Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Warn(object aMessage, Exception aException)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, aMessage, aException);
    }

    #endregion

    #region String-format message methods

    [Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void WarnFormat(string aFormat, params object[] aArgs)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, string.Format(aFormat, aArgs), null);
    }

    [Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void WarnFormat(string aFormat, object aArg0)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, string.Format(aFormat, aArg0), null);
    }

    [Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void WarnFormat(string aFormat, object aArg0, object aArg1)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, string.Format(aFormat, aArg0, aArg1), null);
    }

    [Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void WarnFormat(string aFormat, object aArg0, object aArg1, object aArg2)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, string.Format(aFormat, aArg0, aArg1, aArg2), null);
    }

    [Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void WarnFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, string.Format(aProvider, aFormat, aArgs), null);
    }

    #endregion

    #region Unity debug methods

    /// <summary>
    /// UnityDebugAppender maps Level.Warn to LogType.Warning, so these calls reach Unity as
    /// warnings carrying aContext.
    /// </summary>
    [Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Warn(object aMessage, UnityEngine.Object aContext)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, new LogMessageWithContext(aMessage, aContext), null);
    }

    [Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Warn(object aMessage, UnityEngine.Object aContext, Exception aException)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Warn, new LogMessageWithContext(aMessage, aContext), aException);
    }

    #endregion

    #endregion

    #region Error

    #region Object-based message event methods

    /// <summary>
    /// Defining LOG_ERROR alone keeps only Error and Fatal calls.
    /// </summary>
    [Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Error(object aMessage)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, aMessage, null);
    }

    [Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Error(object aMessage, Exception aException)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, aMessage, aException);
    }

    #endregion

    #region String-format message methods

    [Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void ErrorFormat(string aFormat, params object[] aArgs)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, string.Format(aFormat, aArgs), null);
    }

    [Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void ErrorFormat(string aFormat, object aArg0)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, string.Format(aFormat, aArg0), null);
    }

    [Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void ErrorFormat(string aFormat, object aArg0, object aArg1)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, string.Format(aFormat, aArg0, aArg1), null);
    }

    [Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void ErrorFormat(string aFormat, object aArg0, object aArg1, object aArg2)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, string.Format(aFormat, aArg0, aArg1, aArg2), null);
    }

    [Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void ErrorFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, string.Format(aProvider, aFormat, aArgs), null);
    }
    #endregion

    #region Unity debug methods

    /// <summary>
    /// UnityDebugAppender sends both Error and Fatal events as LogType.Error.
    /// </summary>
    [Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Error(object aMessage, UnityEngine.Object aContext)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, new LogMessageWithContext(aMessage, aContext), null);
    }

    [Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Error(object aMessage, UnityEngine.Object aContext, Exception aException)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Error, new LogMessageWithContext(aMessage, aContext), aException);
    }

    #endregion

    #endregion

    #region Fatal

    #region Object-based message event methods

    /// <summary>
    /// Fatal is dropped only when none of the six symbols is defined, so it is the last level to
    /// disappear from calling code.
    /// </summary>
    [Conditional("LOG_FATAL"), Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Fatal(object aMessage)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, aMessage, null);
    }

    [Conditional("LOG_FATAL"), Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Fatal(object aMessage, Exception aException)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, aMessage, aException);
    }

    #endregion

    #region String-format message methods

    [Conditional("LOG_FATAL"), Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void FatalFormat(string aFormat, params object[] aArgs)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, string.Format(aFormat, aArgs), null);
    }

    [Conditional("LOG_FATAL"), Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void FatalFormat(string aFormat, object aArg0)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, string.Format(aFormat, aArg0), null);
    }

    [Conditional("LOG_FATAL"), Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void FatalFormat(string aFormat, object aArg0, object aArg1)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, string.Format(aFormat, aArg0, aArg1), null);
    }

    [Conditional("LOG_FATAL"), Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void FatalFormat(string aFormat, object aArg0, object aArg1, object aArg2)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, string.Format(aFormat, aArg0, aArg1, aArg2), null);
    }

    [Conditional("LOG_FATAL"), Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void FatalFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, string.Format(aProvider, aFormat, aArgs), null);
    }

    #endregion

    #region Unity debug methods

    [Conditional("LOG_FATAL"), Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Fatal(object aMessage, UnityEngine.Object aContext)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, new LogMessageWithContext(aMessage, aContext), null);
    }

    [Conditional("LOG_FATAL"), Conditional("LOG_ERROR"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
    public void Fatal(object aMessage, UnityEngine.Object aContext, Exception aException)
    {
      mLogger.Log(mCallerStackBoundaryDeclaringType, Level.Fatal, new LogMessageWithContext(aMessage, aContext), aException);
    }

    #endregion

    #endregion

    #region Logger Eligibility

    /// <summary>
    /// These read the wrapped ILog's runtime configuration and are not affected by the Conditional
    /// symbols. IsDebugEnabled can be true while Debug calls have been compiled out, and the
    /// reverse can also happen.
    /// </summary>
    public bool IsDebugEnabled { get { return mLog.IsDebugEnabled; } }
    public bool IsInfoEnabled { get { return mLog.IsInfoEnabled; } }
    public bool IsWarnEnabled { get { return mLog.IsWarnEnabled; } }
    public bool IsErrorEnabled { get { return mLog.IsErrorEnabled; } }
    public bool IsFatalEnabled { get { return mLog.IsFatalEnabled; } }

    #endregion

    /// <summary>
    /// Both calls are passed straight to the ILogger obtained in the constructor; this class keeps
    /// no suspended flag of its own.
    /// </summary>
    public void Suspend() { mLogger.Suspend(); }
    public void Resume() { mLogger.Resume(); }
  }
}
