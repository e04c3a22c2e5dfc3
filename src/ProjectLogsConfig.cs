/*
 * Configures log4net in code on initialization and does nothing once the repository reports that
 * it is configured. Events go to three appenders: the Unity console, a console appender, and a
 * file under the persistent data path. Each appender has its own pattern layout, and only the file
 * layout adds the caller location. Every level is then opened at the repository and the root,
 * while two named logger branches are raised to Warn.
 */
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Layout;
using log4net.Repository;
using log4net.Repository.Hierarchy;
using BelmeZa;
using BelmeZa.Extension.Dotnet;

[LogsConfig]
public class ProjectLogsConfig : ILogsConfig
{
    void ILogsConfig.Initialize()
    {
        ILoggerRepository repository = log4net.LogManager.GetRepository(typeof(BelmeZa.Logging.Debug).GetAssemblyExt());
        // All setup sits inside this check, so repeated initializations leave the existing
        // configuration unchanged.
        if (!repository.Configured)
        {
            PatternLayout patternLayout = new PatternLayout()
            {
                ConversionPattern = "[%timestamp] %logger %newline%message%newline"
            };
            // Each layout must have ActivateOptions called before use. A fresh layout is built for
            // each appender, so no two appenders share a layout object.
            patternLayout.ActivateOptions();

            UnityDebugAppender unityDebugAppender = new UnityDebugAppender()
            {
                Name = nameof(UnityDebugAppender),
                Threshold = Level.All,
                Layout = patternLayout
            };
            // A threshold of All lets this appender pass every level, so filtering is left to the
            // logger levels set below.
            unityDebugAppender.ActivateOptions();

            patternLayout = new PatternLayout()
            {
                ConversionPattern = "[%timestamp] %logger %newline%message%newline"
            };
            patternLayout.ActivateOptions();

            ConsolePlusAppender consolePlusAppender = new ConsolePlusAppender()
            {
                Name = nameof(ConsolePlusAppender),
                Threshold = Level.All,
                Layout = patternLayout,
                FixLocationInfo = true
            };
            consolePlusAppender.ActivateOptions();

            // http://forum.unity3d.com/threads/best-place-to-write-log-files.99380/
            patternLayout = new PatternLayout()
            {
                ConversionPattern = "[%timestamp] %logger %newline%message%newline- At [%location]%newline"
            };
            patternLayout.ActivateOptions();

            // AppendToFile false makes each run replace the file, and ImmediateFlush writes every
            // event to disk as it arrives.
            BelmeZa.FileAppender fileAppender = new BelmeZa.FileAppender()
            {
                PathRoot = BelmeZa.FileAppender.RootDirOptions.PersistentDataPath,
                File = "conman.txt",
                AppendToFile = false,
                ImmediateFlush = true,
                Layout = patternLayout
            };
            fileAppender.ActivateOptions();     // Set the PlatformFilePath internal

            // The three appenders are attached together to the repository of the assembly that
            // holds the Debug type named here.
            BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(Debug).GetAssemblyExt()), unityDebugAppender, consolePlusAppender, fileAppender);

            // Another way to programatically configure your loggers, ignoring the values in the config file
            repository.Threshold = Level.All;

            // A root level of All makes every logger that has no level of its own emit all events.
            SetRootLoggerLevel(repository, Level.All);

            // Info and Debug from BelmeZa and AllalorEditor loggers, and their children without
            // their own level, are dropped.
            SetLoggerLevel("BelmeZa", Level.Warn);
            SetLoggerLevel("AllalorEditor", Level.Warn);

            SetLoggerLevel("Debug", Level.All);
            SetLoggerLevel("Unity", Level.All);

            log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ProjectLogsConfig));
            logger.Info("Using programmed log4net configuration.");
        }
    }

    private static void SetRootLoggerLevel(ILoggerRepository aLoggerRepository, Level aLogLevel)
    {
        // The cast assumes the repository is log4net's default Hierarchy; any other repository
        // type throws InvalidCastException.
        Hierarchy hierarchy = (Hierarchy)aLoggerRepository;
        log4net.Repository.Hierarchy.Logger rootLogger = hierarchy.Root;
        rootLogger.Level = aLogLevel;
    }

    private static void SetLoggerLevel(string aLoggerName, Level aLogLevel)
    {
        log4net.ILog log4netLogger = log4net.LogManager.GetLogger(aLoggerName);
        // GetLogger creates the named logger if it does not exist, so a level can be set before
        // the logger is ever used. The cast to the hierarchy Logger is needed to write Level.
        log4net.Repository.Hierarchy.Logger loggerCore = (log4net.Repository.Hierarchy.Logger)log4netLogger.Logger;
        loggerCore.Level = aLogLevel;
    }
}
