using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

/// <summary>The start: the Player builds the first scene, logs through log4net and stops by itself.</summary>
public class PlayerTests
{
    /// <summary>
    /// The furthest the start gets: the manager is ready with its modules, the GameMenu launcher opens
    /// the title, the title's intro event runs the six loading steps in order, the saves are read, slot 0
    /// is loaded, the convention scene is launched behind the transition and the loading screen, and its
    /// launcher loads the skin, shows the tutorial console and the dialog screen and turns the convention on.
    /// </summary>
    [Fact]
    public void PlayerGoesFromTheTitleThroughTheLoadingStepsToTheConventionScene()
    {
        string data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
        // A process of its own, as it is started: the game's static state is the program's alone.
        var start = new ProcessStartInfo("dotnet", "Player.dll --frames 300 --data " + data)
        {
            WorkingDirectory = AppContext.BaseDirectory, RedirectStandardOutput = true, RedirectStandardError = true,
        };
        string log;
        using (Process player = Process.Start(start))
        {
            Task<string> errors = player.StandardError.ReadToEndAsync();
            log = player.StandardOutput.ReadToEnd() + errors.Result;
            player.WaitForExit();
            Assert.Equal(0, player.ExitCode);
        }
        Assert.Contains("IglooCoreInit: END: Runtime iGloo Dependencies Initializations", log);
        Assert.Contains("ApplicationManager: ready.", log);
        Assert.Contains("Player: module ShopModule launched (ShopModule), ready.", log);
        Assert.Contains("Player: screen MainTitle shown.", log);
        string[] steps = { "1 of 6, TemplatesOfflineLoadingStep", "save slots read", "6 of 6, SocialAuthenticationLoadingStep",
            "the 6 loading steps are done", "slot 0 loaded (a new game)", "screen TransitionDefault shown", "screen LoadingDefault shown", "Player: scene Convention loaded.",
            "the convention skin is loaded", "the tutorial console is up", "screen DialogScreen shown", "the launcher turned the convention on" };
        int at = 0;
        foreach (string step in steps)
        {
            at = log.IndexOf(step, at, StringComparison.Ordinal);
            Assert.True(at >= 0, "missing or out of order: " + step);
        }
        Assert.Contains("Player: stopped after 300 frames.", log);
    }
}
