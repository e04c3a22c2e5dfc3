using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

/// <summary>The start: the Player builds the first scene, logs through log4net and stops by itself.</summary>
public class PlayerTests
{
    /// <summary>
    /// The start runs to the running convention: the manager is ready with its modules, the GameMenu
    /// launcher opens the title, the title's intro event runs the six loading steps in order, slot 0 is
    /// loaded as a new game, the convention scene is launched behind the transition and the loading
    /// screen, its launcher loads the skin, shows the tutorial console and the dialog screen and turns the
    /// convention on, its components report ready and ConventionModule raises ConventionLaunched. A second
    /// start on the same data folder loads the slot the first one saved.
    /// </summary>
    [Fact]
    public void PlayerRunsToTheConventionAndASecondStartLoadsTheSavedSlot()
    {
        string data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        string log = Run(data);
        Assert.Contains("ApplicationManager: ready.", log);
        Assert.Contains("Player: module ShopModule launched (ShopModule), ready.", log);
        string[] steps = { "Player: screen MainTitle shown.", "1 of 6, TemplatesOfflineLoadingStep", "save slots read", "6 of 6, SocialAuthenticationLoadingStep",
            "the 6 loading steps are done", "slot 0 loaded (a new game)", "screen TransitionDefault shown", "screen LoadingDefault shown", "Player: scene Convention loaded.",
            "the convention skin is loaded", "the tutorial console is up", "screen DialogScreen shown", "the launcher turned the convention on",
            "the convention's components are ready", "ConventionModule raised ConventionLaunched", "ConventionModule is in the convention" };
        int at = 0;
        foreach (string step in steps)
        {
            at = log.IndexOf(step, at, StringComparison.Ordinal);
            Assert.True(at >= 0, "missing or out of order: " + step);
        }
        Assert.Contains("Player: stopped after 300 frames.", log);

        string second = Run(data);
        Assert.Contains("slot 0 loaded (the saved game)", second);
        Assert.Contains("ConventionModule raised ConventionLaunched", second);
    }

    /// <summary>The start in a process of its own, as it is started: the game's static state is the program's alone.</summary>
    private static string Run(string aData)
    {
        var start = new ProcessStartInfo("dotnet", "Player.dll --frames 300 --data " + aData)
        {
            WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        using (Process player = Process.Start(start))
        {
            Task<string> errors = player.StandardError.ReadToEndAsync();
            string log = player.StandardOutput.ReadToEnd() + errors.Result;
            player.WaitForExit();
            Assert.Equal(0, player.ExitCode);
            return log;
        }
    }
}
