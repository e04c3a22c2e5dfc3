using System;
using System.Linq;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The debug build's cheats in the running game: the foreground's cheat button, the cheat console and the debug screens.</summary>
public class CheatTests : IDisposable
{
    public void Dispose()
    {
        Input.ResetState();
        GameRun.Stop();
    }

    private static void Click(Button aButton)
    {
        aButton.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
        GameRun.Until(() => false, 2);
    }

    /// <summary>The console's row of the cheat with that label on the page shown.</summary>
    private static T Row<T>(CheatConsole aConsole, string aLabel) where T : AbstractCheatRenderer
    {
        return aConsole.GetComponentsInChildren<T>(true).Single(aRow => aRow.m_CheatLabel.text == aLabel);
    }

    private static void PressF2()
    {
        Input.SetKey(KeyCode.F2, true);
        GameRun.Until(() => false, 1);
        Input.SetKey(KeyCode.F2, false);
        GameRun.Until(() => false, 1);
    }

    /// <summary>
    /// The foreground's cheat button binds the cheat console to the cheat module and shows its first page; a
    /// callback, an input and a toggle cheat run from its rows as the pages turn; F2 and the buttons show and
    /// hide it.
    /// </summary>
    [Fact]
    public void CheatsOfEachKindRunFromTheConsoleOfTheCheatButton()
    {
        GameRun.StartConvention();
        // The debug build's foreground, shown by the cheat module over every screen.
        ForegroundView foreground = Object.FindObjectOfType<ForegroundView>();
        Assert.NotNull(foreground);
        CheatConsole console = foreground.m_CheatConsole;
        PressF2();
        Assert.Empty(console.GetComponentsInChildren<AbstractCheatRenderer>(true));

        Click(foreground.m_CheatButton.GetComponent<Button>());
        Assert.True(console.gameObject.activeSelf);
        Assert.Equal("General", console.m_CategoryLabel.text);
        Click(Row<CallbackCheatRenderer>(console, "Change Cheat Button Position").m_TriggerButton);
        Assert.Equal(new Vector2(1, 1), foreground.m_CheatButton.anchorMin);

        Click(console.m_NextCategoryButton);
        Assert.Equal("User", console.m_CategoryLabel.text);
        InputCheatRenderer softCurrency = Row<InputCheatRenderer>(console, "Add Soft Currency");
        Assert.Equal("10000", softCurrency.m_InputLabel.text);
        int soft = InventoryModule.Instance.SoftCurrency.Quantity;
        softCurrency.m_InputLabel.text = "500";
        Click(softCurrency.m_TriggerButton);
        Assert.Equal(soft + 500, InventoryModule.Instance.SoftCurrency.Quantity);

        Click(console.m_NextCategoryButton);
        Assert.Equal("Convention", console.m_CategoryLabel.text);
        ToggleCheatRenderer flow = Row<ToggleCheatRenderer>(console, "Toggle Attendants Flow");
        Assert.Equal("ON", flow.m_ButtonLabel.text);
        Click(flow.m_TriggerButton);
        Assert.Equal("OFF", flow.m_ButtonLabel.text);
        Assert.False(CheatModule.Instance.IsAttendantsFlowOn);

        // The first page's previous one is the last.
        Click(console.m_PreviousCategoryButton);
        Click(console.m_PreviousCategoryButton);
        Click(console.m_PreviousCategoryButton);
        Assert.Equal("Development", console.m_CategoryLabel.text);

        PressF2();
        Assert.False(console.gameObject.activeSelf);
        PressF2();
        Assert.True(console.gameObject.activeSelf);
        Click(console.m_CloseButton);
        Assert.False(console.gameObject.activeSelf);
        Click(foreground.m_CheatButton.GetComponent<Button>());
        Assert.True(console.gameObject.activeSelf);
    }

    /// <summary>A tap on a game button, then ten frames (past the buttons' shared cooldown).</summary>
    internal static void Tap(ButtonIgloo aButton)
    {
        GameScreens.Tap(aButton);
        GameRun.Until(() => false, 10);
    }

    /// <summary>
    /// The debug server selector: its server button moves the game's server map to the next server (around
    /// the list), its language button the game to the next language of the build, and play tells that the
    /// choice is made.
    /// </summary>
    [Fact]
    public void ServerSelectorPicksTheServerAndTheLanguage()
    {
        GameRun.StartConvention();
        // The debug build's selector (nothing in the game's code shows it).
        ConManScreenManager.Instance.ShowScreen(EScreen.DebugServerSelector);
        ServerSelectorView view = null;
        Assert.True(GameRun.Until(() => (view = Object.FindObjectOfType<ServerSelectorView>()) != null, 30));
        GameRun.Until(() => false, 10);
        ServerSelectorController selector = view.GetComponent<ServerSelectorController>();
        ServerMap servers = Object.FindObjectOfType<GameStatusFetcher>().ServerMap;
        Assert.Equal("PROD", view.ServerNameLabel.text);

        Tap(view.ChangeServerButton);
        Assert.Equal("DEV", view.ServerNameLabel.text);
        Assert.Equal("DEV", servers.ActiveServer.m_Name);
        Tap(view.ChangeServerButton);
        Assert.Equal("PROD", servers.ActiveServer.m_Name);

        Tap(view.ChangeLanguageButton);
        Assert.Equal(ELanguage.French, LocalizationDriver.Instance.Language);
        Assert.Equal("fr", allalor.localization.driver.LocalizationDriver.Instance.Language);
        Tap(view.ChangeLanguageButton);
        Assert.Equal(ELanguage.English, LocalizationDriver.Instance.Language);

        int closed = 0;
        selector.ServerSelectorClosed += aSelector => closed++;
        Tap(view.PlayButton);
        Assert.Equal(1, closed);
    }
}
