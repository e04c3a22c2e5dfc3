using System;

namespace allalor.common.log
{
    /// <summary>
    /// Logging for the allalor/Snowstorm libraries: formats the message like string.Format and
    /// hands it to the registered listeners (Log.Listeners.cs), or to the game's log (global::Debug)
    /// while none is registered.
    /// </summary>
    public static partial class Log
    {
        public static void Debug(string format, params object[] args)
        {
            Write(Format(format, args), LogLevel.DEBUG);
        }

        public static void Info(string format, params object[] args)
        {
            Write(Format(format, args), LogLevel.IMPORTANT);
        }

        public static void Warning(string format, params object[] args)
        {
            Write(Format(format, args), LogLevel.WARNING);
        }

        public static void Error(string format, params object[] args)
        {
            Write(Format(format, args), LogLevel.ERROR);
        }

        public static void Fatal(string format, params object[] args)
        {
            Write("FATAL: " + Format(format, args), LogLevel.ERROR);
        }

        private static string Format(string format, object[] args)
        {
            // Without arguments the message is used as is, so braces in it need no escaping.
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
