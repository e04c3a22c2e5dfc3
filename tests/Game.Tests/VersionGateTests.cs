using Snowstorm.Serialization.Json;
using UnityEngine;
using Xunit;
using State = GameVersionChecker.EGameVersionState;

/// <summary>The version gate (003): the app version against the fetched game status, and the popups of each state.</summary>
public class VersionGateTests
{
    private static GameStatusData Status(string aMinimum, string aCurrent)
    {
        return Json.FromJson<GameStatusData>(new GameServer { MinimumVersion = aMinimum, CurrentVersion = aCurrent }.StatusJson());
    }

    [Fact]
    public void AppVersionIsPlayableRecommendedOrRequiredAndEachStateIsHandled()
    {
        GameScreens.Start();
        GameScreens.AddQuestionPopup(EScreen.PopupGenericQuestionLoading);
        GameScreens.AddMessagePopup(EScreen.PopupGenericMessageLoading);
        ApplicationManager app = new GameObject("App").AddComponent<ApplicationManager>();
        app.enabled = false;
        GameVersionChecker checker = app.gameObject.AddComponent<GameVersionChecker>();
        int handled = 0;
        checker.StateHandled += aChecker => handled++;
        Application.OpenedUrls.Clear();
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

        checker.HandleGameVersionState(State.Playable);
        Assert.Equal(1, handled);

        // Recommended: the store opens and the question comes back 2 s later; No goes on.
        checker.HandleGameVersionState(State.UpdateRecommended);
        GameScreens.Tap(GameScreens.WaitShown(EScreen.PopupGenericQuestionLoading).GetComponent<GenericQuestionPopupView>().AcceptButton);
        EngineLoop.Run(5);
        Assert.Null(GameScreens.Shown(EScreen.PopupGenericQuestionLoading));
        EngineLoop.Run(80, () => GameScreens.Shown(EScreen.PopupGenericQuestionLoading) != null);
        GameScreens.Tap(GameScreens.WaitShown(EScreen.PopupGenericQuestionLoading).GetComponent<GenericQuestionPopupView>().CancelButton);
        Assert.Equal(2, handled);

        // Required (not in the editor): the store opens, the message stays and the game never goes on.
        checker.HandleGameVersionState(State.UpdateRequired);
        EngineLoop.Run(10);
        GameScreens.Tap(GameScreens.WaitShown(EScreen.PopupGenericMessageLoading).GetComponent<GenericMessagePopupView>().AcceptButton);
        EngineLoop.Run(5);
        Assert.NotNull(GameScreens.Shown(EScreen.PopupGenericMessageLoading));
        Assert.Equal(2, handled);
        Assert.Equal(2, Application.OpenedUrls.Count);
    }
}
