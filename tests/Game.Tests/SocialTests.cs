using System;
using System.Linq;
using BelmeZa;
using DeltaDNA;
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
}
