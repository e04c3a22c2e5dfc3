using BelmeZa;
using Xunit;

/// <summary>The running convention as the start brings it up, in-process.</summary>
public class ConventionTests : System.IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    /// <summary>
    /// A new game: the starter booth of the templates (reference 42) stands built on the floor and the
    /// HUDs of the convention are shown.
    /// </summary>
    [Fact]
    public void NewGameLaunchesWithTheStarterBoothAndItsHuds()
    {
        GameRun.StartConvention();

        ConventionFloorObject starter = Assert.Single(ConventionEditorModule.Instance.ConventionFloorObjectList);
        Assert.Equal(42, starter.Template.referenceId);
        Assert.True(starter.IsBuilt);
        Assert.True(GameRun.Until(() => HUDManager.Instance.GetHudScreen(EScreen.HudShowdown) != null && HUDManager.Instance.GetHudScreen(EScreen.HudInventoryTray) != null, 100));
    }
}
