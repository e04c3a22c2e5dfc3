using System;
using BelmeZa;
using Snowstorm.Serialization.Json;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using State = GameVersionChecker.EGameVersionState;

/// <summary>The version gate (003): the app version against the fetched game status, and the popup of each state from the start.</summary>
public class VersionGateTests : IDisposable
{
    public void Dispose()
    {
        GameRun.Stop();
    }

    private static GameStatusData Status(string aMinimum, string aCurrent)
    {
        return Json.FromJson<GameStatusData>(new GameServer { MinimumVersion = aMinimum, CurrentVersion = aCurrent }.StatusJson());
    }

    [Fact]
    public void AppVersionIsPlayableRecommendedOrRequired()
    {
        EngineLoop.Reset();
        ApplicationManager app = new GameObject("App").AddComponent<ApplicationManager>();
        app.enabled = false;
        GameVersionChecker checker = app.gameObject.AddComponent<GameVersionChecker>();
        Application.version = "1.9.0";
        try
        {
            Assert.Equal(State.UpdateRequired, checker.CheckVersion());
            app.GameStatusData = Status("1.2", "1.9");
            Assert.Equal(State.Playable, checker.CheckVersion());
            app.GameStatusData = Status("1.2", "1.10.0");
            Assert.Equal(State.UpdateRecommended, checker.CheckVersion());
            app.GameStatusData = Status("1.9.1", "1.10.0");
            Assert.Equal(State.UpdateRequired, checker.CheckVersion());
        }
        finally
        {
            Application.version = "1.0.0";
        }
    }

    /// <summary>Runs the game until the popup is shown and started.</summary>
    private static UIScreen Popup(EScreen aType)
    {
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(aType) != null, 600));
        GameRun.Until(() => false, 2);
        return ConManScreenManager.Instance.GetScreen(aType);
    }

    [Fact]
    public void BelowTheMinimumVersionTheStartShowsTheUpdateMessageAndGoesNoFurther()
    {
        Application.OpenedUrls.Clear();
        GameRun.Start(aServer => aServer.MinimumVersion = "1.0.1");

        // Not in the editor: the store opens, the message stays and the game never goes on.
        GameScreens.Tap(Popup(EScreen.PopupGenericMessageLoading).GetComponent<GenericMessagePopupView>().AcceptButton);
        GameRun.Until(() => false, 10);
        Assert.NotNull(ConManScreenManager.Instance.GetScreen(EScreen.PopupGenericMessageLoading));
        Assert.Single(Application.OpenedUrls);
        Assert.False(ApplicationManager.Instance.IsReady);
    }

    [Fact]
    public void BelowTheCurrentVersionTheStartAsksAndNoGoesOnToTheTitlesLoading()
    {
        Application.OpenedUrls.Clear();
        GameRun.Start(aServer => aServer.CurrentVersion = "1.1.0");

        // Yes: the store opens and the question comes back 2 s later.
        GameScreens.Tap(Popup(EScreen.PopupGenericQuestionLoading).GetComponent<GenericQuestionPopupView>().AcceptButton);
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.PopupGenericQuestionLoading) == null, 10));
        Assert.Single(Application.OpenedUrls);
        Assert.False(ApplicationManager.Instance.IsReady);

        // No: the boot goes on, to the title and its loading.
        GameScreens.Tap(Popup(EScreen.PopupGenericQuestionLoading).GetComponent<GenericQuestionPopupView>().CancelButton);
        Assert.True(GameRun.Until(() => Object.FindObjectOfType<TitleModel>() is TitleModel title && title.LoadingProgress >= 1f, 600));
        Assert.True(ApplicationManager.Instance.IsReady);
    }
}
