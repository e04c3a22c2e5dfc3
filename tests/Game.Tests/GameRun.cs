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
    /// Boots through Program.Start (on a new data folder, or the current one on a restart);
    /// aSetUpServer may set the server stand-in (GameBoot.Server, e.g. its versions) before the first frame.
    /// </summary>
    public static void Start(Action<GameServer> aSetUpServer = null)
    {
        EngineLoop.Reset();
        Input.ResetState();
        // The engine's draws are seeded from the clock; a test plays the same draws on each run.
        UnityEngine.Random.seed = 1;
        // The screen manager's cached instance may be a destroyed one from an earlier test.
        typeof(ConManScreenManager).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // The RData cache (the assets loaded and their users) is the process's: a fresh start has none loaded.
        ((System.Collections.IDictionary)typeof(BelmeZa.RDataDictionary).GetField("m_RDataInstances", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        // So is the buttons' click cooldown, timed on a clock that starts again.
        typeof(GlobalCooldown).GetField("sCooldownEndTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, float.MinValue);
        s_DataFolder ??= Directory.CreateTempSubdirectory("gamerun").FullName;
        Program.Start(s_DataFolder);
        if (aSetUpServer != null) aSetUpServer(GameBoot.Server);
    }

    /// <summary>
    /// Boots as Start does and runs frames until the convention is running (ConventionModule in the
    /// convention, its HUDs up), with the tutorials off, for the gameplay tests to drive it from there.
    /// </summary>
    public static void StartConvention()
    {
        Start();
        SwitchTutorialsOff();
        if (!Until(IsConventionRunning, 3000))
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
        Quit();
        Directory.Delete(s_DataFolder, true);
        s_DataFolder = null;
    }

    /// <summary>
    /// Quits the game and starts it again on the same data folder into the convention with the tutorials
    /// off (or only to its first frame, aIsIntoConvention false); aSetUpServer may set the new server
    /// stand-in (e.g. its clock) before the first frame.
    /// </summary>
    public static void Restart(Action<GameServer> aSetUpServer = null, bool aIsIntoConvention = true)
    {
        Quit();
        Start(aSetUpServer);
        if (!aIsIntoConvention) return;
        SwitchTutorialsOff();
        if (!Until(IsConventionRunning, 3000))
            throw new InvalidOperationException("The convention did not launch again.");
    }

    /// <summary>
    /// A new game starts the first tutorial when its convention launches: turned off as the save selector's
    /// tutorial toggle does, once the modules are launched.
    /// </summary>
    private static void SwitchTutorialsOff()
    {
        Until(() => BelmeZa.MonoSingleton<Allalor.ConMan.Tutorial.TutorialModule>.IsInstantiated, 1000);
        Allalor.ConMan.Tutorial.TutorialModule.Instance.IsModuleEnabled = false;
    }

    /// <summary>ConventionModule in the convention, and the convention's HUDs loaded (they may come a few frames later).</summary>
    private static bool IsConventionRunning()
    {
        return BelmeZa.MonoSingleton<ConventionModule>.IsInstantiated && ConventionModule.Instance.IsInConvention
            && HUDManager.Instance.GetHudScreen(EScreen.HudShowdown) != null && HUDManager.Instance.GetHudScreen(EScreen.HudInventoryTray) != null;
    }

    private static void Quit()
    {
        if (!EngineLoop.QuitRequested) Application.Quit();
        GameBoot.Stop();
        EngineLoop.Reset();
    }
}
