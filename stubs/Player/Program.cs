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

        Application.persistentDataPath = dataFolder;
        Resources.Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        Assembly game = Assembly.Load("Game");

        SceneManager.Register("Boot", () => BuildBootScene(game));
        SceneManager.LoadScene("Boot");
        EngineLoop.RunInitializeOnLoadMethods(game, RuntimeInitializeLoadType.AfterSceneLoad);

        Console.WriteLine("Player: the first scene is built; running frames.");
        int frames = EngineLoop.Run(maxFrames);
        if (!EngineLoop.QuitRequested) Application.Quit();
        Console.WriteLine("Player: stopped after " + frames + " frames.");
        return 0;
    }

    /// <summary>The first scene: the logging set-up object.</summary>
    private static void BuildBootScene(Assembly game)
    {
        var logs = new GameObject("LogsInitialization");
        logs.AddComponent(game.GetType("BelmeZa.LogsInitializationManager", true));
    }
}
