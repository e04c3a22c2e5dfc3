// The start (stand-in for the engine's player): not the game's code. It sets the engine stand-in up,
// builds the first scene's objects in code, then runs frames until the game quits or the frame limit passes.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int maxFrames = 300;
        string dataFolder = Path.Combine(Directory.GetCurrentDirectory(), "player-data");
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--frames") maxFrames = int.Parse(args[i + 1]);
            else if (args[i] == "--data") dataFolder = Path.GetFullPath(args[i + 1]);
        }

        Start(dataFolder);
        Console.WriteLine("Player: the first scene is built; running frames.");
        int frames = RunFrames(maxFrames);
        if (!EngineLoop.QuitRequested) Application.Quit();
        GameBoot.Stop();
        Console.WriteLine("Player: stopped after " + frames + " frames.");
        return 0;
    }

    /// <summary>
    /// What the engine does before the first frame: the data and Resources folders, the game's
    /// assets and scenes (GameBoot), the first scene loaded and the after-scene-load methods run.
    /// </summary>
    public static void Start(string aDataFolder)
    {
        Application.persistentDataPath = aDataFolder;
        Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        Assembly game = Assembly.Load("Game");

        GameBoot.Prepare(game, () => BuildBootScene(game));
        SceneManager.LoadScene("GameMenu");
        EngineLoop.RunInitializeOnLoadMethods(game, RuntimeInitializeLoadType.AfterSceneLoad);
    }

    /// <summary>
    /// Runs frames until the game quits or the limit passes. Like the engine, it holds each frame to
    /// the frame rate the game asks for (Application.targetFrameRate), so real time passes for the
    /// game's downloads; before the game asks, frames run at once.
    /// </summary>
    private static int RunFrames(int maxFrames)
    {
        int frames = 0;
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (frames < maxFrames && !EngineLoop.QuitRequested)
        {
            clock.Restart();
            EngineLoop.Step();
            GameBoot.Watch();
            frames++;
            if (Application.targetFrameRate > 0)
            {
                int wait = (int)(1000.0 / Application.targetFrameRate - clock.Elapsed.TotalMilliseconds);
                if (wait > 0) System.Threading.Thread.Sleep(wait);
            }
        }
        return frames;
    }

    /// <summary>The first scene's own objects: the logging set-up object (GameBoot adds the game's).</summary>
    private static void BuildBootScene(Assembly game)
    {
        var logs = new GameObject("LogsInitialization");
        logs.AddComponent(game.GetType("BelmeZa.LogsInitializationManager", true));
    }
}
