using System;
using System.Linq;
using BelmeZa;
using DeltaDNA;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The running game's analytics, sign-in, leaderboards and achievements.</summary>
public class SocialTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    private static ButtonIgloo HudButton(string aField)
    {
        ShowdownHUDView hud = HUDManager.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>();
        return (ButtonIgloo)typeof(ShowdownHUDView).GetField(aField, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(hud);
    }

    /// <summary>Opens the soft currency shop from the HUD (started), then closes it with the back button.</summary>
    private static void VisitShop()
    {
        GameRun.Until(() => false, 10);
        GameScreens.Tap(HudButton("m_SoftCurrencyButton"));
        Assert.True(GameRun.Until(() => Object.FindObjectOfType<ShopPopupView>() != null, 60));
        GameRun.Until(() => false, 10);
        GameScreens.PressBack();
        Assert.True(GameRun.Until(() => Object.FindObjectOfType<ShopPopupView>() == null, 30));
        GameRun.Until(() => false, 10);
    }

    /// <summary>
    /// The game's analytics reach the analytics service with their parameters: the convention's loading, the
    /// first and second visit of a shop and its closings; the visits are counted in the analytics file, so a third visit after a
    /// restart logs nothing.
    /// </summary>
    [Fact]
    public void AnalyticEventsOfTheRunningGameReachTheServiceWithTheirParameters()
    {
        DDNA.Reset();
        GameRun.StartConvention();
        Assert.Contains(DDNA.Instance.RecordedEvents, aEvent => aEvent.Name == "conventionLoadingScreen");
        Assert.Equal("dev-environment-key", DDNA.Instance.EnvironmentKey);

        VisitShop();
        VisitShop();
        GameEvent[] shop = DDNA.Instance.RecordedEvents.Where(aEvent => aEvent.Name.StartsWith("shop")).ToArray();
        Assert.Equal(new[] { "shopFirstVisit", "shopClosed", "shopSecondVisit", "shopClosed" }, shop.Select(aEvent => aEvent.Name));
        Assert.Equal(EShop.SoftCurrency.ToString(), shop[0].Parameters["shopType"]);
        Assert.Equal(EShop.SoftCurrency.ToString(), shop[2].Parameters["shopType"]);

        GameRun.Restart();
        Assert.Equal(2, AnalyticsManager.Instance.SavedData.NumberSessionPlayed);
        int recorded = DDNA.Instance.RecordedEvents.Count;
        VisitShop();
        Assert.Equal(new[] { "shopClosed" }, DDNA.Instance.RecordedEvents.Skip(recorded).Where(aEvent => aEvent.Name.StartsWith("shop")).Select(aEvent => aEvent.Name));
        Assert.Equal(3, AnalyticsManager.Instance.SavedData.ShopSoftCurrencyVisits);
    }

    /// <summary>
    /// Nobody is signed in to the game service here: the loading step's sign-in fails once, the loading goes on
    /// into the convention, and the leaderboards and achievements answer as for a player not signed in (no
    /// score, no achievement tracked, their screens not shown).
    /// </summary>
    [Fact]
    public void SignInFailsWithoutHoldingTheLoadingAndTheServicesAnswerNotSignedIn()
    {
        GameRun.Start();
        Assert.True(GameRun.Until(() => MonoSingleton<SocialModule>.IsInstantiated, 1000));
        int failed = 0, signedIn = 0;
        SocialModule.Instance.UserNotAuthenticated += () => failed++;
        SocialModule.Instance.UserAuthenticated += () => signedIn++;
        Assert.True(GameRun.Until(() => MonoSingleton<ConventionModule>.IsInstantiated && ConventionModule.Instance.IsInConvention, 3000));

        Assert.Equal(1, failed);
        Assert.Equal(0, signedIn);
        Assert.False(Social.localUser.authenticated);
        LeaderboardController leaderboards = SocialModule.Instance.LeaderboardController;
        AchievementController achievements = SocialModule.Instance.AchievementController;
        Assert.Equal(0, leaderboards.GetLeaderboardScore(ELeaderboard.Visitors));
        Assert.Null(achievements.GetAchievement(EAchievement.ReachLevel5));
        leaderboards.ShowLeaderboard();
        leaderboards.ShowLeaderboard(ELeaderboard.FeverModes, TimeScope.AllTime);
        achievements.ShowAchievement();
        Assert.Equal(0, PlayGamesPlatform.Instance.LeaderboardUIShown);
        Assert.Equal(0, PlayGamesPlatform.Instance.AchievementsUIShown);
    }
}
