namespace BelmeZa.Logging
{
    using UnityEngine;


    /// <summary>
    /// Common <see cref="UnityEngine.ILogHandler"/> behaviour proxy.
    /// </summary>
    public class LogHandlerBase : ILogHandler
    {
        #region Data
        /// <summary>
        /// Every message, after the icon is prefixed, is forwarded to this inner handler.
        /// </summary>
        protected readonly ILogHandler m_UnityLogHandler;
        #endregion // Data


        #region Methods
        public LogHandlerBase(ILogHandler aOriginaLogHandler)
        {
            m_UnityLogHandler = aOriginaLogHandler;
        }

        /// <summary>
        /// A variant of <see cref="UnityEngine.Logger.LogFormat"/>.
        /// </summary>
        /// <param name="aLogType">The type of message being logged.</param>
        /// <param name="aContext">Object to which the message applies.</param>
        /// <param name="aFormat">A composite format string.</param>
        /// <param name="aArgs">Format arguments.</param>
        public virtual void LogFormat(UnityEngine.LogType aLogType, Object aContext, string aFormat, params object[] aArgs)
        {
            string formatStr = null;
            // A LogItem in the first slot marks a call from Logger; only these get the level icon.
            // The check reads Length, so a null argument array throws.
            if (aArgs.Length > 0 && (aArgs[0] is LogItem)) // FlatString
            {
                // The icon is escaped because it goes into the format string itself; an icon
                // holding "{b}" becomes "{{b}}" and prints as "{b}".
                formatStr = string.Format("{0} {1}", EscapeString(((LogItem)aArgs[0]).Level.PictogramRtf), aFormat);
            }
            else
            {
                // The arguments are not parsed as format text, so they are passed on unescaped.
                formatStr = aFormat;
            }
            m_UnityLogHandler.LogFormat(aLogType, aContext, formatStr, aArgs);
        }

        /// <summary>
        /// A variant of <see cref="UnityEngine.Logger.LogException(Exception)"/>.
        /// </summary>
        /// <param name="aException">The Exception to be logged.</param>
        /// <param name="aContext">Object to which the message applies.</param>
        public virtual void LogException(System.Exception aException, Object aContext)
        {
            m_UnityLogHandler.LogException(aException, aContext);
        }

        /// <summary>
        /// Escapes for ALL formatted string to prevent logger crash!
        /// </summary>
        /// <param name="aString">String to escape.</param>
        /// <returns>Escaped string.</returns>
        protected virtual string EscapeString(string aString)
        {
            // Doubling braces makes them literal in a composite format; "a{1}" becomes "a{{1}}".
            return aString.Replace("{", "{{").Replace("}", "}}");
        }

        /// <summary>
        /// Escapes for ALL formatted strings to prevent logger crash!
        /// </summary>
        /// <param name="aArgs">Arguments to escape (if string).</param>
        protected virtual void EscapeString(object[] aArgs)
        {
            for (int i = 0; i < aArgs.Length; ++i)
            {
                object arg = aArgs[i];
                if (!ReferenceEquals(arg, null))
                {
                    // Null entries are skipped so they still format as empty text.
                    aArgs[i] = EscapeString( arg.ToString() );
                }
            }
        }
        #endregion // Methods
    }
}
