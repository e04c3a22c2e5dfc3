/*
 * Stands in for UnityEngine.Debug and sends its logging calls to a log4net logger. It also passes
 * drawing and console calls through to Unity. On first use, the static constructor creates the
 * logger and configures log4net. A scanned class marked with LogsConfigAttribute that implements
 * ILogsConfig goes first, and a default two-appender setup is the fallback. Conditional attributes
 * let builds strip calls by severity group through compilation symbols. The GetLogger and
 * GetInternalLogger families wrap named log4net loggers for code that wants its own logger.
 */
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using AllalorTools;
using log4net;
using log4net.Config;
using log4net.Appender;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using System;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using UDebug = UnityEngine.Debug;

public sealed class Debug
{
    #region PRIVATE STATIC VARIABLES
    /// <summary>
    /// Used by every Log, LogWarning, LogError and LogException call. The static constructor sets
    /// it before configuration, and the failure path of LoadConfig(UnityEditorConfigurator) fetches
    /// it again.
    /// </summary>
    static log4net.Core.ILogger s_Logger;
    /// <summary>
    /// Passed to log4net as the caller stack boundary, so location info skips this class's frames
    /// and points at the code that called the wrapper.
    /// </summary>
    static readonly Type DECLARING_TYPE = typeof(Debug);
    #endregion

    #region STATIC CONSTRUCTOR
    static Debug()
    {
        // The logger must exist before LoadConfig, because LoadConfig's catch block and
        // DefaultLog4NetSetup both write through s_Logger.
        s_Logger = s_Logger ?? LogManager.GetLogger(typeof(Debug)).Logger;

        LoadConfig();
    }
    #endregion

    #region PUBLIC STATIC PROPERTIES
    public static bool developerConsoleVisible { get { return UDebug.developerConsoleVisible; } set { UDebug.developerConsoleVisible = value; } }
    public static bool isDebugBuild { get { return UDebug.isDebugBuild; } }
    #endregion

    #region MAIN STATIC METHODS
    /// <summary>
    /// Configures through an editor configurator object instead of a scanned class. A null argument
    /// goes straight to the default setup. If Init throws, the default setup is applied and the
    /// exception is logged and not rethrown.
    /// </summary>
    internal static void LoadConfig(UnityEditorConfigurator aConfig)
    {
        if (aConfig != null)
        {
            try
            {
                aConfig.Init();
            }
            catch (Exception e)
            {
                DefaultLog4NetSetup();

                s_Logger = LogManager.GetLogger(typeof(Debug)).Logger;
                s_Logger.Log(DECLARING_TYPE, Level.Log4Net_Debug, "UnityEditorConfigurator.Init() has failed. See Unity's editor.log for details.", e);
            }
        }
        else DefaultLog4NetSetup();
    }

    /// <summary>
    /// A scanned ILogsConfig class gets the first chance to configure logging. The default setup
    /// runs when none is found or when its construction or Initialize throws.
    /// </summary>
    internal static void LoadConfig()
    {
        bool programmedLogsSetupSucceeded = false;

        // FindLogsConfigClass returns null when no type qualifies, and ProgrammedLogsSetup then
        // returns false, so the default setup below takes over.
        try { programmedLogsSetupSucceeded = ProgrammedLogsSetup(FindLogsConfigClass()); }
        catch (Exception e) { s_Logger.Log(DECLARING_TYPE, Level.Severe, "ILogsConfig.Initialize() has failed. See Unity's editor.log for details.", e); }

        if (!programmedLogsSetupSucceeded) DefaultLog4NetSetup();
    }
    #endregion

    #region HELPER STATIC METHODS
    /// <summary>
    /// Returns the first available type that loaded without a loader exception, carries
    /// LogsConfigAttribute directly, and yields an interface for ILogsConfig's name. Null means no
    /// match. With several matches, the enumeration order decides which one wins.
    /// </summary>
    internal static Type FindLogsConfigClass()
    {
        Type res = null;
        foreach (TypeItem ti in ReflectionUtil.AvailableTypes())
        {
            if (ti.loaderException != null) continue;
            // inherit is false, so a subclass of a marked class does not qualify on its own.
            object[] attributes = ti.type.GetCustomAttributes(typeof(LogsConfigAttribute), false);
            if (attributes == null || attributes.Length <= 0) continue;
            // The interface is looked up by its full name string, BelmeZa.ILogsConfig, and a null
            // result skips the type.
            if (ti.type.GetInterfaceExt(typeof(ILogsConfig).ToString()) == null) continue;

            res = ti.type;
            break;
        }
        return res;
    }

    /// <summary>
    /// Creates the class with Activator.CreateInstance, which needs a public parameterless
    /// constructor, and then runs Initialize. It returns true once Initialize returns and false for
    /// a null type. Exceptions propagate to LoadConfig.
    /// </summary>
    internal static bool ProgrammedLogsSetup(Type aLogsConfigClass)
    {
        bool res = false;
        if (aLogsConfigClass != null)
        {
            ILogsConfig instance = Activator.CreateInstance(aLogsConfigClass) as ILogsConfig;
            instance.Initialize();
            res = true;
        }
        return res;
    }

    /// <summary>
    /// The fallback is built only while the repository is unconfigured, so a repeated call, or a
    /// call after a custom setup has configured it, adds no duplicate appenders.
    /// </summary>
    static void DefaultLog4NetSetup()
    {
        ILoggerRepository repository = LogManager.GetRepository(typeof(Debug).GetAssemblyExt());

        if (!repository.Configured)
        {
            PatternLayout debugPatternLayout = new PatternLayout();
            // Gives lines such as "* INFO  1532 Debug: Using default log4net configuration.": the
            // level is left-aligned in five columns, followed by the milliseconds since startup,
            // the logger name and the message.
            debugPatternLayout.ConversionPattern = "* %-5level %timestamp %logger: %message";
            // log4net applies a component's assigned properties in ActivateOptions, so the call
            // has to follow them.
            debugPatternLayout.ActivateOptions();

            UnityDebugAppender debugAppender = new UnityDebugAppender();
            debugAppender.Name = "DefaultUnityDebugAppender";
            // With Level.All the appender itself filters nothing out.
            debugAppender.Threshold = Level.All;
            debugAppender.Layout = debugPatternLayout;
            debugAppender.ActivateOptions();

            PatternLayout consolePlusPatternLayout = new PatternLayout();
            consolePlusPatternLayout.ConversionPattern = "* %-5level %timestamp %logger: %message";
            consolePlusPatternLayout.ActivateOptions();

            ConsolePlusAppender consolePlusAppender = new ConsolePlusAppender();
            consolePlusAppender.Name = "DefaultConsolePlusAppender";
            consolePlusAppender.Threshold = Level.All;
            consolePlusAppender.Layout = consolePlusPatternLayout;
            consolePlusAppender.FixLocationInfo = true;
            consolePlusAppender.ActivateOptions();

            // Attaches both appenders to the root logger of the repository checked above, which
            // marks it as configured for the next Configured test.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(Debug).GetAssemblyExt()), debugAppender, consolePlusAppender);
            // Logged only on the path that actually installed the defaults.
            s_Logger.Log(DECLARING_TYPE, Level.Info, "Using default log4net configuration.", null);
        }
    }
    #endregion

    #region UNITY DEBUG COMPATIBLE STATIC METHODS
    /// <summary>
    /// ConditionalAttribute removes calls, arguments included, from callers compiled without any
    /// listed symbol. Drawing, Log, LogFormat, Break and ClearDeveloperConsole need LOG_DEBUG,
    /// LOG_INFO or LOG_ALL. LogWarning also accepts LOG_WARN, and LogError and LogException also
    /// accept LOG_ERROR or LOG_FATAL. A build defining only LOG_WARN keeps warnings, errors and
    /// exceptions but drops Log.
    /// </summary>
    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor, float aDuration, bool aDepthTest)
    {
        UDebug.DrawLine(aStart, aEnd, aColor, aDuration, aDepthTest);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor, float aDuration)
    {
        UDebug.DrawLine(aStart, aEnd, aColor, aDuration);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void DrawLine(Vector3 aStart, Vector3 aEnd, Color aColor)
    {
        UDebug.DrawLine(aStart, aEnd, aColor);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void DrawLine(Vector3 aStart, Vector3 aEnd)
    {
        UDebug.DrawLine(aStart, aEnd);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void DrawRay(Vector3 aStart, Vector3 aDir, Color aColor, float aDuration)
    {
        UDebug.DrawRay(aStart, aDir, aColor, aDuration);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void DrawRay(Vector3 aStart, Vector3 aDir, Color aColor)
    {
        UDebug.DrawRay(aStart, aDir, aColor);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void DrawRay(Vector3 aStart, Vector3 aDir)
    {
        UDebug.DrawRay(aStart, aDir);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void DrawRay(Vector3 aStart, Vector3 aDir, Color aColor, float aDuration, bool aDepthTest)
    {
        UDebug.DrawRay(aStart, aDir, aColor, aDuration, aDepthTest);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void Log(object aMessage)
    {
        // Every Log overload goes out at Level.Debug, so a logger level above Debug hides these
        // calls even when they are compiled in.
        s_Logger.Log(DECLARING_TYPE, Level.Debug, aMessage, null);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void Log(object aMessage, UnityEngine.Object aContext)
    {
        // The message and the context object travel together as one LogMessageWithContext, which
        // becomes the event's message object.
        s_Logger.Log(DECLARING_TYPE, Level.Debug, new LogMessageWithContext(aMessage, aContext), null);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void LogFormat(string aFormat, params object[] aArgs)
    {
        // Formatting happens here, before log4net checks the level, and string.Format throws on a
        // null format or a placeholder index beyond aArgs.
        s_Logger.Log(DECLARING_TYPE, Level.Debug, string.Format(aFormat, aArgs), null);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_INFO"), Conditional("LOG_FATAL"), Conditional("LOG_ALL")]
    public static void LogException(Exception aException)
    {
        // Only the exception's Message becomes the text, and the exception object goes in the
        // event's exception slot. A null aException fails at .Message.
        s_Logger.Log(DECLARING_TYPE, Level.Error, aException.Message, aException);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_INFO"), Conditional("LOG_FATAL"), Conditional("LOG_ALL")]
    public static void LogException(Exception aException, UnityEngine.Object aContext)
    {
        s_Logger.Log(DECLARING_TYPE, Level.Error, new LogMessageWithContext(aException.Message, aContext), aException);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void LogWarning(object aMessage)
    {
        // Warnings go out at Level.Warn.
        s_Logger.Log(DECLARING_TYPE, Level.Warn, aMessage, null);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_WARN"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void LogWarning(object aMessage, UnityEngine.Object aContext)
    {
        s_Logger.Log(DECLARING_TYPE, Level.Warn, new LogMessageWithContext(aMessage, aContext), null);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_INFO"), Conditional("LOG_FATAL"), Conditional("LOG_ALL")]
    public static void LogError(object aMessage)
    {
        // Logged at Level.Error, the same level as LogException but without an exception object
        // attached.
        s_Logger.Log(DECLARING_TYPE, Level.Error, aMessage, null);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_WARN"), Conditional("LOG_ERROR"), Conditional("LOG_INFO"), Conditional("LOG_FATAL"), Conditional("LOG_ALL")]
    public static void LogError(object aMessage, UnityEngine.Object aContext)
    {
        s_Logger.Log(DECLARING_TYPE, Level.Error, new LogMessageWithContext(aMessage, aContext), null);
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void Break()
    {
        UDebug.Break();
    }

    [Conditional("LOG_DEBUG"), Conditional("LOG_INFO"), Conditional("LOG_ALL")]
    public static void ClearDeveloperConsole()
    {
        UDebug.ClearDeveloperConsole();
    }
    #endregion

    #region UNITY DEBUG INCOMPATIBLE MEMBERS
    /// <summary>
    /// These methods carry no Conditional attribute, so calls stay in every build. This overload
    /// resolves the name in the repository of this class's assembly, the one that
    /// DefaultLog4NetSetup configures.
    /// </summary>
    public static LogWrapper GetLogger(string aName)
    {
        return new LogWrapper(LogManager.GetLogger(typeof(Debug).GetAssemblyExt(), aName));
    }

    /// <summary>
    /// The remaining overloads hand the repository choice straight to LogManager and wrap the ILog
    /// it returns.
    /// </summary>
    public static LogWrapper GetLogger(string aRepository, string aName)
    {
        return new LogWrapper(LogManager.GetLogger(aRepository, aName));
    }

    public static LogWrapper GetLogger(Assembly aRepositoryAssembly, string aName)
    {
        return new LogWrapper(LogManager.GetLogger(aRepositoryAssembly, aName));
    }

    public static LogWrapper GetLogger(Type aType)
    {
        return new LogWrapper(LogManager.GetLogger(aType));
    }

    public static LogWrapper GetLogger(string aRepository, Type aType)
    {
        return new LogWrapper(LogManager.GetLogger(aRepository, aType));
    }

    public static LogWrapper GetLogger(Assembly aRepositoryAssembly, Type aType)
    {
        return new LogWrapper(LogManager.GetLogger(aRepositoryAssembly, aType));
    }

    #region INTERNALS
    /// <summary>
    /// The internal counterparts build DefaultLogWrapper values. This name-only overload leaves the
    /// repository choice to LogManager.GetLogger(string), while GetLogger(string) above uses this
    /// class's assembly.
    /// </summary>
    internal static InternalLogWrapper GetInternalLogger(string aName)
    {
        return new DefaultLogWrapper(LogManager.GetLogger(aName));
    }

    internal static InternalLogWrapper GetInternalLogger(string aRepository, string aName)
    {
        return new DefaultLogWrapper(LogManager.GetLogger(aRepository, aName));
    }

    internal static InternalLogWrapper GetInternalLogger(Assembly aRepositoryAssembly, string aName)
    {
        return new DefaultLogWrapper(LogManager.GetLogger(aRepositoryAssembly, aName));
    }

    internal static InternalLogWrapper GetInternalLogger(Type aType)
    {
        return new DefaultLogWrapper(LogManager.GetLogger(aType));
    }

    internal static InternalLogWrapper GetInternalLogger(string aRepository, Type aType)
    {
        return new DefaultLogWrapper(LogManager.GetLogger(aRepository, aType));
    }

    internal static InternalLogWrapper GetInternalLogger(Assembly aRepositoryAssembly, Type aType)
    {
        return new DefaultLogWrapper(LogManager.GetLogger(aRepositoryAssembly, aType));
    }

    /// <summary>
    /// Joins the assembly's simple name, the type's short name and an optional suffix. A type
    /// Player in assembly Game with aName "Input" gives "Game.Player.Input", and a null or empty
    /// aName gives "Game.Player". If the assembly lookup throws, the assembly part is dropped,
    /// giving "Player.Input".
    /// </summary>
    internal static string GenerateLoggerName(Type aType, string aName = "")
    {
        string declaredTypeName;
        try { declaredTypeName = aType.GetAssemblyExt().GetName().Name + "." + aType.Name; }
        catch { declaredTypeName = aType.Name; }

        return declaredTypeName + (string.IsNullOrEmpty(aName) ? "" : "." + aName);
    }
    #endregion
    #endregion
}
