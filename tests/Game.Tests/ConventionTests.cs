using System.Linq;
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

    /// <summary>
    /// The showdown HUD's convention level button shows the convention's status and a second press hides it; a touch
    /// on Karen, an event character, shows her description.
    /// </summary>
    [Fact]
    public void TheStatusButtonAndATouchOnKarenShowTheirHuds()
    {
        GameRun.StartConvention();
        GameRun.Until(() => false, 100);
        ButtonIgloo status = HUDManager.Instance.GetHudScreen(EScreen.HudShowdown).GetComponentsInChildren<ButtonIgloo>(true).First(b => b.name == "m_ConventionLevelButton");
        CheatTests.Tap(status);
        Assert.NotNull(HUDManager.Instance.GetHudScreen(EScreen.HudConventionStatus));
        CheatTests.Tap(status);
        Assert.Null(HUDManager.Instance.GetHudScreen(EScreen.HudConventionStatus));

        FloorTests.Tap(CrowdComponent.Instance.Karen.transform.position);
        Assert.True(GameRun.Until(() => HUDManager.Instance.GetHudScreen(EScreen.HudEventNpcDescription) != null, 10));
    }
}
