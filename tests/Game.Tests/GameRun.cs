using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;

/// <summary>
/// The game started in-process as the start (stubs/Player) starts it, for tests that drive it
/// through its own handlers: a fresh engine and data folder, Program.Start, then frames.
/// </summary>
internal static class GameRun
{
    private static string s_DataFolder;

    /// <summary>
    /// Boots through Program.Start; aSetUpServer may set the server stand-in (GameBoot.Server, e.g.
    /// its versions) before the first frame.
    /// </summary>
    public static void Start(Action<GameServer> aSetUpServer = null)
    {
        Boot(Directory.CreateTempSubdirectory("gamerun").FullName, aSetUpServer);
    }

    private static void Boot(string aDataFolder, Action<GameServer> aSetUpServer)
    {
        EngineLoop.Reset();
        // The screen manager's cached instance may be a destroyed one from an earlier test.
        typeof(ConManScreenManager).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        s_DataFolder = aDataFolder;
        Program.Start(s_DataFolder);
        if (aSetUpServer != null) aSetUpServer(GameBoot.Server);
    }

    /// <summary>A player's restart: the game quits as Stop has it quit, and boots again on the same data folder.</summary>
    public static void Restart(Action<GameServer> aSetUpServer = null)
    {
        string lFolder = s_DataFolder;
        if (!EngineLoop.QuitRequested) Application.Quit();
        GameBoot.Stop();
        Boot(lFolder, aSetUpServer);
    }

    /// <summary>
    /// Boots as Start does and runs frames until the convention is running (ConventionModule in the
    /// convention), for the gameplay tests to drive it from there.
    /// </summary>
    public static void StartConvention()
    {
        Start();
        if (!Until(() => BelmeZa.MonoSingleton<ConventionModule>.IsInstantiated && ConventionModule.Instance.IsInConvention, 3000))
            throw new InvalidOperationException("The convention did not launch.");
    }

    /// <summary>
    /// Runs frames, each followed by GameBoot.Watch as the start runs them, until the condition holds
    /// or aMaxFrames pass; returns the condition. The server answers on its own thread, so real time passes too.
    /// </summary>
    public static bool Until(Func<bool> aCondition, int aMaxFrames)
    {
        for (int i = 0; i < aMaxFrames && !aCondition(); i++)
        {
            EngineLoop.Step();
            GameBoot.Watch();
            Thread.Sleep(2);
        }
        return aCondition();
    }

    /// <summary>Quits the game as the start does when its frames are over, stops the server and clears the engine.</summary>
    public static void Stop()
    {
        if (s_DataFolder == null) return;
        if (!EngineLoop.QuitRequested) Application.Quit();
        GameBoot.Stop();
        EngineLoop.Reset();
        Directory.Delete(s_DataFolder, true);
        s_DataFolder = null;
    }
}
