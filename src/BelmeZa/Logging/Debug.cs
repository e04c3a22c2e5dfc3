namespace BelmeZa.Logging
{
    using System;
    using System.Diagnostics;
    using UnityEngine;


    /// <summary>
    /// Drop-in replacement for UnityEngine.Debug that provides better logging control.
    /// </summary>
    public sealed class Debug
    {
        #region Data

        /// <summary>
        /// Shared logger for every static call here; built once from Unity's own logger so
        /// filtering and enabling stay in step with UnityEngine.Debug.
        /// </summary>
        private static readonly UnityEngine.ILogger ALLALOR_LOGGER;

        private static UnityEngine.ILogger UnityLoggerIntf
        {
            get
            {
                return UnityEngine.Debug.logger;
            }
        }
        #endregion // Data


        static Debug()
        {
            // Unity's logger supplies both the filter source and the handler, so output still
            // reaches the normal console while messages pass through LogItem wrapping first.
            ALLALOR_LOGGER = new Logger(UnityLoggerIntf, UnityLoggerIntf.logHandler);
        }

        #region Properties
        /// <summary>
        /// Get the debug logger.
        /// </summary>
        public static UnityEngine.ILogger logger
        {
            get
            {
                return ALLALOR_LOGGER;
            }
        }

        /// <summary>
        /// Checks if the in-game developer console is visible.
        /// </summary>
        public static bool developerConsoleVisible
        {
            get
            {
                return UnityEngine.Debug.developerConsoleVisible;
            }
            set
            {
                UnityEngine.Debug.developerConsoleVisible = value;
            }
        }

        /// <summary>
        /// Indicates whether the current Player is a debug build.
        /// </summary>
        public static bool isDebugBuild
        {
            get
            {
                return UnityEngine.Debug.isDebugBuild;
            }
        }
        #endregion // Properties


        #region Unity DrawXYZ

        /// <summary>
        /// Draws a line between specified start and end points.        
        /// </summary>
        public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor, float aDuration = 0.0f, bool aDepthTest = true)
        {
            UnityEngine.Debug.DrawLine(aStart, aEnd, aColor, aDuration, aDepthTest);
        }

        /// <summary>
        /// Draws a line between specified start and end points for a single frame.        
        /// </summary>
        public static void DrawLine(Vector3 aStart, Vector3 aEnd)
        {
            // Without colour or duration it draws in white for one frame with depth testing,
            // matching Unity's short overload.
            UnityEngine.Debug.DrawLine(aStart, aEnd, Color.white);
        }

        /// <summary>
        /// Draws a ray starting at start and heading in direction dir.
        /// </summary>
        public static void DrawRay(Vector3 aStart, Vector3 aDir)
        {
            UnityEngine.Debug.DrawRay(aStart, aDir, Color.white);
        }

        /// <summary>
        /// Draws a ray starting at start and heading in direction dir.
        /// </summary>
        public static void DrawRay(Vector3 aStart, Vector3 aDir, Color aColor, float aDuration = 0.0f, bool aDepthTest = true)
        {
            // Goes through DrawLine with start plus direction, so the ray's end point is aStart +
            // aDir; a direction of (0, 2, 0) from the origin ends at (0, 2, 0).
            UnityEngine.Debug.DrawLine(aStart, aStart + aDir, aColor, aDuration, aDepthTest);
        }
        #endregion // Unity DrawXYZ


        #region Unity DebugXYZ

        /// <summary>
        /// A conditional call through to [UnityEditor.EditorApplication.isPaused](http://docs.unity3d.com/ScriptReference/EditorApplication-isPaused.html).
        /// </summary>
        public static void Break()
        {
            UnityEngine.Debug.Break();
        }

        /// <summary>
        /// Stops execution and launches the debugger as if it encountered a breakpoint.
        /// </summary>
        public static void DebugBreak()
        {
            UnityEngine.Debug.DebugBreak();
        }
        #endregion // Unity DebugXYZ


        #region Unity LogXYZ

        /// <summary>
        /// Logs a message to the Unity Console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
        public static void Log(object aMessage)
        {
            // The cast turns the framework LogType into Unity's log type; the call is compiled
            // away unless LOG_TRACE, LOG_DEBUG or LOG_ALL is defined.
            ALLALOR_LOGGER.Log((UnityEngine.LogType)LogType.Log, aMessage);
        }

        /// <summary>
        /// Logs a message to the Unity Console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
        public static void Log(object aMessage, UnityEngine.Object aContext)
        {
            ALLALOR_LOGGER.Log((UnityEngine.LogType)LogType.Log, aMessage, aContext);
        }

        /// <summary>
        /// Logs a formatted message to the Unity Console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
        public static void LogFormat(string aFormat, params object[] aArgs)
        {
            // Goes through the logger property, which returns the same instance as
            // ALLALOR_LOGGER.
            logger.LogFormat((UnityEngine.LogType)LogType.Log, aFormat, aArgs);
        }

        /// <summary>
        /// Logs a formatted message to the Unity Console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_ALL")]
        public static void LogFormat(UnityEngine.Object aContext, string aFormat, params object[] aArgs)
        {
            ALLALOR_LOGGER.LogFormat((UnityEngine.LogType)LogType.Log, aContext, aFormat, aArgs);
        }

        /// <summary>
        /// A variant of UnityEngine.Debug.Log that logs an error message to the console and categorizes it as both output log and logic error.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_ALL")]
        public static void LogError(object aMessage)
        {
            // Errors stay enabled under every level symbol from LOG_TRACE to LOG_ERROR, so they
            // survive builds that strip plain logs and warnings.
            ALLALOR_LOGGER.Log((UnityEngine.LogType)LogType.Error, aMessage);
        }

        /// <summary>
        /// A variant of UnityEngine.Debug.Log that logs an error message to the console and categorizes it as both output log and logic error.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_ALL")]
        public static void LogError(object aMessage, UnityEngine.Object aContext)
        {
            ALLALOR_LOGGER.Log((UnityEngine.LogType)LogType.Error, aMessage, aContext);
        }

        /// <summary>
        /// Logs a formatted error message to the Unity console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_ALL")]
        public static void LogErrorFormat(string aFormat, params object[] aArgs)
        {
            logger.LogFormat((UnityEngine.LogType)LogType.Error, aFormat, aArgs);
        }

        /// <summary>
        /// Logs a formatted error message to the Unity console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_ALL")]
        public static void LogErrorFormat(UnityEngine.Object aContext, string aFormat, params object[] aArgs)
        {
            ALLALOR_LOGGER.LogFormat((UnityEngine.LogType)LogType.Error, aContext, aFormat, aArgs);
        }

        /// <summary>
        /// A variant of [UnityEditor.EditorUtility.ClearConsole](http://docs.unity3d.com/ScriptReference/EditorUtility.ClearConsole.html).
        /// </summary>
        public static void ClearDeveloperConsole()
        {
            UnityEngine.Debug.ClearDeveloperConsole();
        }

        /// <summary>
        /// A variant of UnityEngine.Debug.Log that logs an exception message to the console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_ALL")]
        public static void LogException(Exception aException)
        {
            // Passes a null context, so the console entry is linked to no object.
            ALLALOR_LOGGER.LogException(aException, null);
        }

        /// <summary>
        /// A variant of UnityEngine.Debug.Log that logs an exception message to the console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_ALL")]
        public static void LogException(Exception aException, UnityEngine.Object aContext)
        {
            ALLALOR_LOGGER.LogException(aException, aContext);
        }

        /// <summary>
        /// Logs a warning message to the Unity Console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ALL")]
        public static void LogWarning(object aMessage)
        {
            // Warnings are compiled in for LOG_WARN and the more verbose symbols, but not for
            // LOG_ERROR alone.
            ALLALOR_LOGGER.Log((UnityEngine.LogType)LogType.Warning, aMessage);
        }

        /// <summary>
        /// Logs a warning message to the Unity Console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ALL")]
        public static void LogWarning(object aMessage, UnityEngine.Object aContext)
        {
            ALLALOR_LOGGER.Log((UnityEngine.LogType)LogType.Warning, aMessage, aContext);
        }

        /// <summary>
        /// Logs a formatted warning message to the Unity Console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ALL")]
        public static void LogWarningFormat(string aFormat, params object[] aArgs)
        {
            logger.LogFormat((UnityEngine.LogType)LogType.Warning, aFormat, aArgs);
        }

        /// <summary>
        /// Logs a formatted warning message to the Unity Console.
        /// </summary>
        [Conditional("LOG_TRACE"), Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_WARN"), Conditional("LOG_ALL")]
        public static void LogWarningFormat(UnityEngine.Object aContext, string aFormat, params object[] aArgs)
        {
            ALLALOR_LOGGER.LogFormat((UnityEngine.LogType)LogType.Warning, aContext, aFormat, aArgs);
        }
        #endregion // Unity LogXYZ


        #region Unity AssertXYZ

        /// <summary>
        /// Assert a condition and logs an error message to the Unity console on failure.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool aCondition)
        {
            // Only a false condition logs; the whole call, condition expression included,
            // disappears when UNITY_ASSERTIONS is not defined.
            if (!aCondition)
            {
                ALLALOR_LOGGER.Log(UnityEngine.LogType.Assert, "Assertion failed");
            }
        }

        /// <summary>
        /// Assert a condition and logs an error message to the Unity console on failure.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool aCondition, UnityEngine.Object aContext)
        {
            if (!aCondition)
            {
                ALLALOR_LOGGER.Log(UnityEngine.LogType.Assert, (object)"Assertion failed", aContext);
            }
        }

        /// <summary>
        /// Assert a condition and logs an error message to the Unity console on failure.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool aCondition, object aMessage)
        {
            if (!aCondition)
            {
                ALLALOR_LOGGER.Log(UnityEngine.LogType.Assert, aMessage);
            }
        }

        /// <summary>
        /// Assert a condition and logs an error message to the Unity console on failure.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool aCondition, string aMessage)
        {
            if (!aCondition)
            {
                // The cast to object selects the untagged Log overload; without it the string
                // would bind as a tag and the message would be empty.
                ALLALOR_LOGGER.Log(UnityEngine.LogType.Assert, (object)aMessage);
            }
        }

        /// <summary>
        /// Assert a condition and logs an error message to the Unity console on failure.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool aCondition, object aMessage, UnityEngine.Object aContext)
        {
            if (!aCondition)
            {
                ALLALOR_LOGGER.Log(UnityEngine.LogType.Assert, aMessage, aContext);
            }
        }

        /// <summary>
        /// Assert a condition and logs an error message to the Unity console on failure.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void Assert(bool aCondition, string aMessage, UnityEngine.Object aContext)
        {
            if (!aCondition)
            {
                // The cast to object keeps the string as the message instead of matching an
                // overload that treats it as a tag.
                ALLALOR_LOGGER.Log(UnityEngine.LogType.Assert, (object)aMessage, aContext);
            }
        }

        /// <summary>
        /// Assert a condition and logs a formatted error message to the Unity console on failure.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void AssertFormat(bool aCondition, string aFormat, params object[] aArgs)
        {
            if (!aCondition)
            {
                ALLALOR_LOGGER.LogFormat(UnityEngine.LogType.Assert, aFormat, aArgs);
            }
        }

        /// <summary>
        /// Assert a condition and logs a formatted error message to the Unity console on failure.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void AssertFormat(bool aCondition, UnityEngine.Object aContext, string aFormat, params object[] aArgs)
        {
            if (!aCondition)
            {
                ALLALOR_LOGGER.LogFormat(UnityEngine.LogType.Assert, aContext, aFormat, aArgs);
            }
        }

        /// <summary>
        /// A variant of UnityEngine.Debug.Log that logs an assert message to the console.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void LogAssertion(object aMessage)
        {
            // Logs unconditionally as Assert type whenever UNITY_ASSERTIONS is defined; no
            // condition is checked.
            ALLALOR_LOGGER.Log(UnityEngine.LogType.Assert, aMessage);
        }

        /// <summary>
        /// A variant of UnityEngine.Debug.Log that logs an assert message to the console.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void LogAssertion(object aMessage, UnityEngine.Object aContext)
        {
            ALLALOR_LOGGER.Log(UnityEngine.LogType.Assert, aMessage, aContext);
        }

        /// <summary>
        /// Logs an assert formatted message to the Unity console.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void LogAssertionFormat(string aFormat, params object[] aArgs)
        {
            ALLALOR_LOGGER.LogFormat(UnityEngine.LogType.Assert, aFormat, aArgs);
        }

        /// <summary>
        /// Logs an assert formatted message to the Unity console.
        /// </summary>
        [Conditional("UNITY_ASSERTIONS")]
        public static void LogAssertionFormat(UnityEngine.Object aContext, string aFormat, params object[] aArgs)
        {
            ALLALOR_LOGGER.LogFormat(UnityEngine.LogType.Assert, aContext, aFormat, aArgs);
        }
        #endregion // Unity Assertions
    }
}
