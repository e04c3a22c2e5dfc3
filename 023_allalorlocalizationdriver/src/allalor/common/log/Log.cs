using System;

namespace allalor.common.log
{
    /// <summary>
    /// Logging for the allalor/Snowstorm libraries: formats the message like string.Format and
    /// hands it to the game's log (global::Debug, which writes through log4net).
    /// </summary>
    public static partial class Log
    {
        public static void Debug(string format, params object[] args)
        {
            global::Debug.Log(Format(format, args));
        }

        public static void Info(string format, params object[] args)
        {
            global::Debug.Log(Format(format, args));
        }

        public static void Warning(string format, params object[] args)
        {
            global::Debug.LogWarning(Format(format, args));
        }

        public static void Error(string format, params object[] args)
        {
            global::Debug.LogError(Format(format, args));
        }

        public static void Fatal(string format, params object[] args)
        {
            global::Debug.LogError("FATAL: " + Format(format, args));
        }

        private static string Format(string format, object[] args)
        {
            // Without arguments the message is used as is, so braces in it need no escaping.
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
