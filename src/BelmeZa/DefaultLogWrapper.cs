/*
 * Adapts a log4net ILog to the InternalLogWrapper interface by sending every call to the wrapped
 * ILogger.Log with an explicit Level. Format overloads run string.Format before log4net checks the
 * level, so formatting is paid even for disabled levels; the Is*Enabled properties, which defer to
 * the wrapped ILog, let callers avoid that. Overloads taking a UnityEngine.Object wrap message and
 * context in a LogMessageWithContext, which ConsolePlusAppender unpacks in the editor. The five
 * level groups are identical apart from the Level passed.
 */
namespace BelmeZa
{
    using System;


    using log4net;
    using log4net.Core;
    
    using UnityEngine;


    public class DefaultLogWrapper : InternalLogWrapper
    {
        /// <summary>
        /// Passed to every Log call as the stack boundary type: log4net takes location info from
        /// the frame that called into this type, so file and line point at the caller, not at these
        /// methods.
        /// </summary>
        private static Type mThisType = typeof(DefaultLogWrapper);

        /// <summary>
        /// Log and Logger are set once in the constructor and have private setters, so they stay
        /// fixed for the wrapper's life.
        /// </summary>
        internal log4net.ILog Log
        {
            get;
            private set;
        }
        // Log

        internal log4net.Core.ILogger Logger
        {
            get;
            private set;
        }
        // Logger

        public DefaultLogWrapper(log4net.ILog aLog)
        {
            // A null log falls back to the logger named root, so the wrapper still has a target.
            Log = aLog ?? LogManager.GetLogger("root");

            // The ILogger is cached so each call goes straight to ILogger.Log without going
            // through the ILog again.
            Logger = Log.Logger;
        }
		// DefaultLogWrapper(log4net.ILog)

        public override void Debug(object aMessage)
        {
            // A null exception tells log4net the event carries none.
            Logger.Log(mThisType, Level.Debug, aMessage, null);
        }
		// Debug(object)

        public override void Debug(object aMessage, Exception aException)
        {
            Logger.Log(mThisType, Level.Debug, aMessage, aException);
        }
		// Debug(object, Exception)
		
		public override void DebugFormat(string aFormat, params object[] aArgs)
        {
            // string.Format throws on a null format or on a placeholder with no argument; e.g.
            // "{1}" with one argument raises FormatException before anything is logged.
            Logger.Log( mThisType, Level.Debug, string.Format(aFormat, aArgs), null );
        }
		// DebugFormat(string, params object[]

        public override void DebugFormat(string aFormat, object aArg0)
        {
            // The one-, two- and three-argument forms avoid allocating a params array; they format
            // exactly like the params form.
            Logger.Log( mThisType, Level.Debug, string.Format(aFormat, aArg0), null );
        }
		// DebugFormat(string, object)

        public override void DebugFormat(string aFormat, object aArg0, object aArg1)
        {
            Logger.Log( mThisType, Level.Debug, string.Format(aFormat, aArg0, aArg1), null );
        }
		// DebugFormat(string, object, object)

        public override void DebugFormat(string aFormat, object aArg0, object aArg1, object aArg2)
        {
            Logger.Log( mThisType, Level.Debug, string.Format(aFormat, aArg0, aArg1, aArg2), null );
        }
		// DebugFormat(string, object, object, object)

        public override void DebugFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
        {
            // The provider decides culture-specific output; e.g. with
            // CultureInfo.InvariantCulture, 1.5 with format {0} renders as 1.5 whatever the
            // current culture.
            Logger.Log(mThisType, Level.Debug, string.Format(aProvider, aFormat, aArgs), null);
        }
		// DebugFormat(IFormatProvider, string, params object[]

        public override void Debug(object aMessage, UnityEngine.Object context)
        {
            // The context is carried inside the message object, so the rendered text comes from
            // the LogMessageWithContext rather than from aMessage directly; ConsolePlusAppender
            // reads the context back only in the Unity editor.
            Logger.Log(mThisType, Level.Debug, new LogMessageWithContext(aMessage, context), null);
        }
		// Debug(object, Object)

        public override void Debug(object aMessage, UnityEngine.Object context, Exception aException)
        {
            // Message, context and exception travel together: the context in the wrapper, the
            // exception in log4net's own exception field.
            Logger.Log(mThisType, Level.Debug, new LogMessageWithContext(aMessage, context), aException);
        }
		// Debug(object, Object, Exception)

        public override void Info(object aMessage)
        {
            // The Info group mirrors the Debug group one for one with Level.Info; a change to one
            // group needs the same change in the other four.
            Logger.Log(mThisType, Level.Info, aMessage, null);
        }
		// Info(object)

        public override void Info(object aMessage, Exception aException)
        {
            Logger.Log(mThisType, Level.Info, aMessage, aException);
        }
		// Info(object, Exception)
		
		public override void InfoFormat(string aFormat, params object[] aArgs)
        {
            // As with DebugFormat, the text is built before log4net compares Level.Info with the
            // logger's effective level.
            Logger.Log( mThisType, Level.Info, string.Format(aFormat, aArgs), null );
        }
		// InfoFormat(string, params object[]

        public override void InfoFormat(string aFormat, object aArg0)
        {
            Logger.Log( mThisType, Level.Info, string.Format(aFormat, aArg0), null );
        }
		// InfoFormat(string, object)

        public override void InfoFormat(string aFormat, object aArg0, object aArg1)
        {
            Logger.Log( mThisType, Level.Info, string.Format(aFormat, aArg0, aArg1), null );
        }
		// InfoFormat(string, object, object)

        public override void InfoFormat(string aFormat, object aArg0, object aArg1, object aArg2)
        {
            Logger.Log( mThisType, Level.Info, string.Format(aFormat, aArg0, aArg1, aArg2), null );
        }
		// InfoFormat(string, object, object, object)

        public override void InfoFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
        {
            // Provider form for Info; with a null provider string.Format uses the current culture.
            Logger.Log(mThisType, Level.Info, string.Format(aProvider, aFormat, aArgs), null);
        }
		// InfoFormat(IFormatProvider, string, params object[]

        public override void Info(object aMessage, UnityEngine.Object context)
        {
            // Context form at Info level; outside the editor ConsolePlusAppender leaves
            // UnityContext unset.
            Logger.Log(mThisType, Level.Info, new LogMessageWithContext(aMessage, context), null);
        }
		// Info(object, Object)

        public override void Info(object aMessage, UnityEngine.Object context, Exception aException)
        {
            Logger.Log(mThisType, Level.Info, new LogMessageWithContext(aMessage, context), aException);
        }
		// Info(object, Object, Exception)

        public override void Warn(object aMessage)
        {
            // Warn group with Level.Warn; whether it is written depends on the logger's configured
            // level, checked inside ILogger.Log.
            Logger.Log(mThisType, Level.Warn, aMessage, null);
        }
		// Warn(object)

        public override void Warn(object aMessage, Exception aException)
        {
            Logger.Log(mThisType, Level.Warn, aMessage, aException);
        }
		// Warn(object, Exception)
		
		public override void WarnFormat(string aFormat, params object[] aArgs)
        {
            // Formatted before the Warn level check, so the message is built even if Warn is
            // filtered out.
            Logger.Log( mThisType, Level.Warn, string.Format(aFormat, aArgs), null );
        }
		// WarnFormat(string, params object[]

        public override void WarnFormat(string aFormat, object aArg0)
        {
            Logger.Log( mThisType, Level.Warn, string.Format(aFormat, aArg0), null );
        }
		// WarnFormat(string, object)

        public override void WarnFormat(string aFormat, object aArg0, object aArg1)
        {
            Logger.Log( mThisType, Level.Warn, string.Format(aFormat, aArg0, aArg1), null );
        }
		// WarnFormat(string, object, object)

        public override void WarnFormat(string aFormat, object aArg0, object aArg1, object aArg2)
        {
            Logger.Log( mThisType, Level.Warn, string.Format(aFormat, aArg0, aArg1, aArg2), null );
        }
		// WarnFormat(string, object, object, object)

        public override void WarnFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
        {
            Logger.Log(mThisType, Level.Warn, string.Format(aProvider, aFormat, aArgs), null);
        }
		// WarnFormat(IFormatProvider, string, params object[]

        public override void Warn(object aMessage, UnityEngine.Object context)
        {
            // A null context is still wrapped, and the wrapper object is created on every call,
            // even when Warn is disabled.
            Logger.Log(mThisType, Level.Warn, new LogMessageWithContext(aMessage, context), null);
        }
		// Warn(object, Object)

        public override void Warn(object aMessage, UnityEngine.Object context, Exception aException)
        {
            Logger.Log(mThisType, Level.Warn, new LogMessageWithContext(aMessage, context), aException);
        }
		// Warn(object, Object, Exception)

        public override void Error(object aMessage)
        {
            // Error group with Level.Error; an exception passed here is stored on the event, and
            // ConsolePlusAppender copies it as ExceptionObject.
            Logger.Log(mThisType, Level.Error, aMessage, null);
        }
		// Error(object)

        public override void Error(object aMessage, Exception aException)
        {
            Logger.Log(mThisType, Level.Error, aMessage, aException);
        }
		// Error(object, Exception)
		
		public override void ErrorFormat(string aFormat, params object[] aArgs)
        {
            // Same formatting rules as the other Format methods: a bad format string throws here
            // instead of logging.
            Logger.Log( mThisType, Level.Error, string.Format(aFormat, aArgs), null );
        }
		// ErrorFormat(string, params object[]

        public override void ErrorFormat(string aFormat, object aArg0)
        {
            Logger.Log( mThisType, Level.Error, string.Format(aFormat, aArg0), null );
        }
		// ErrorFormat(string, object)

        public override void ErrorFormat(string aFormat, object aArg0, object aArg1)
        {
            Logger.Log( mThisType, Level.Error, string.Format(aFormat, aArg0, aArg1), null );
        }
		// ErrorFormat(string, object, object)

        public override void ErrorFormat(string aFormat, object aArg0, object aArg1, object aArg2)
        {
            Logger.Log( mThisType, Level.Error, string.Format(aFormat, aArg0, aArg1, aArg2), null );
        }
		// ErrorFormat(string, object, object, object)

        public override void ErrorFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
        {
            // Provider form at Error level; the provider affects only this message's formatting,
            // not the layout.
            Logger.Log(mThisType, Level.Error, string.Format(aProvider, aFormat, aArgs), null);
        }
		// ErrorFormat(IFormatProvider, string, params object[]

        public override void Error(object aMessage, UnityEngine.Object context)
        {
            // Error with a Unity context; ConsolePlusAppender fills UnityContext from it only when
            // running in the editor.
            Logger.Log(mThisType, Level.Error, new LogMessageWithContext(aMessage, context), null);
        }
		// Error(object, Object)

        public override void Error(object aMessage, UnityEngine.Object context, Exception aException)
        {
            Logger.Log(mThisType, Level.Error, new LogMessageWithContext(aMessage, context), aException);
        }
		// Error(object, Object, Exception

        public override void Fatal(object aMessage)
        {
            // Fatal group with Level.Fatal, the highest of the five; logging here only records the
            // event and does not stop the application.
            Logger.Log(mThisType, Level.Fatal, aMessage, null);
        }
		// Fatal(object)

        public override void Fatal(object aMessage, Exception aException)
        {
            Logger.Log(mThisType, Level.Fatal, aMessage, aException);
        }
		// Fatal(object, Exception)
		
		public override void FatalFormat(string aFormat, params object[] aArgs)
        {
            // Formatted before the Fatal check; the fixed-arity forms below skip the params array.
            Logger.Log( mThisType, Level.Fatal, string.Format(aFormat, aArgs), null );
        }
		// FatalFormat(string, params object[]

        public override void FatalFormat(string aFormat, object aArg0)
        {
            Logger.Log( mThisType, Level.Fatal, string.Format(aFormat, aArg0), null );
        }
		// FatalFormat(string, object)

        public override void FatalFormat(string aFormat, object aArg0, object aArg1)
        {
            Logger.Log( mThisType, Level.Fatal, string.Format(aFormat, aArg0, aArg1), null );
        }
		// FatalFormat(string, object, object)

        public override void FatalFormat(string aFormat, object aArg0, object aArg1, object aArg2)
        {
            Logger.Log( mThisType, Level.Fatal, string.Format(aFormat, aArg0, aArg1, aArg2), null );
        }
		// FatalFormat(string, object, object, object)

        public override void FatalFormat(IFormatProvider aProvider, string aFormat, params object[] aArgs)
        {
            // Provider form at Fatal level; a null format argument throws ArgumentNullException
            // before logging.
            Logger.Log(mThisType, Level.Fatal, string.Format(aProvider, aFormat, aArgs), null);
        }
        // FatalFormat(IFormatProvider, string, params object[]

        public override void Fatal(object aMessage, UnityEngine.Object context)
        {
            // Context forms at Fatal level, wrapping message and context in a new
            // LogMessageWithContext on each call.
            Logger.Log(mThisType, Level.Fatal, new LogMessageWithContext(aMessage, context), null);
        }
		// Fatal(object, Object)

        public override void Fatal(object aMessage, UnityEngine.Object context, Exception aException)
        {
            Logger.Log(mThisType, Level.Fatal, new LogMessageWithContext(aMessage, context), aException);
        }
		// Fatal(object, Object, Exception

        // Logger's flags

        public override bool IsDebugEnabled
        {
            get
            {
                // Each Is*Enabled flag asks the wrapped ILog, so it reflects the repository's
                // configuration at the moment of the read; callers can test it before a Format
                // call to skip building the string.
                return Log.IsDebugEnabled;
            }
        }
        
        public override bool IsInfoEnabled
        {
            get
            {
                return Log.IsInfoEnabled;
            }
        }
        
        public override bool IsWarnEnabled
        {
            get
            {
                return Log.IsWarnEnabled;
            }
        }
        
        public override bool IsErrorEnabled
        {
            get
            {
                return Log.IsErrorEnabled;
            }
        }
        
        public override bool IsFatalEnabled
        {
            get
            {
                // Fatal is enabled unless the effective level or the repository threshold is above
                // Fatal, e.g. Off.
                return Log.IsFatalEnabled;
            }
        }
        
    } //  class DefaultLogWrapper
}
