/*
 * Runs once after the first scene loads and installs the project's log4net-based logging handler
 * for both the BelmeZa and UnityEngine debug loggers. Any exception during setup is logged and
 * swallowed, so startup goes on without the custom handler.
 */
using BelmeZa;
using System;
using UnityEngine;

public class IglooCoreInit
{
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
    public static void InitRuntime()
    {
        InitRuntimeLogging();
    }

    private static void InitRuntimeLogging()
    {
        UnityEngine.ILogger unityLogger = UnityEngine.Debug.logger;
        unityLogger.Log("IglooCoreInit", $"BEGIN: Runtime iGloo Dependencies Initializations.");
        try
        {
            // The new handler wraps Unity's current handler, read here before it is replaced.
            // Redirection is on, so UnityEngine.Debug output also reaches the new handler.
            InitializeLoggingSystem(new ProjectLogsConfig(), new BelmeZa.Log4Net.L4N.Core.Log4NetLogHandler("Debug", UnityEngine.Debug.logger.logHandler), true);
        }
        catch (Exception e)
        {
            unityLogger.LogError("IglooCoreInit", $"EXCEPTION in Runtime iGloo Dependencies Initializations\n{e}");
        }
        finally
        {
            unityLogger.Log("IglooCoreInit", $"END: Runtime iGloo Dependencies Initializations");
        }
    }

    private static void InitializeLoggingSystem(ILogsConfig aCustomLogsConfig, ILogHandler aCustomLogHandler, bool aRedirectUnityDebugToCustomLogHandler = false)
    {
        // The config is initialized before either logger's handler is swapped.
        aCustomLogsConfig.Initialize();
        BelmeZa.Logging.Debug.logger.logHandler = aCustomLogHandler;

        // This allows the developper to use the Unity built-in UnityEngine.Debug static class and
        // route all the Debug.Log messages to the custom logger in use. 
        if (aRedirectUnityDebugToCustomLogHandler == true)
            UnityEngine.Debug.logger.logHandler = aCustomLogHandler;
    }
}
