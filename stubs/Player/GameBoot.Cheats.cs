// The start's part in the debug screens (stand-in for the engine's player): not the game's code. The foreground
// screen's prefab as its author sets it: the cheat button linked to its view's handler, the cheat console's row
// prefabs of each kind of cheat.
using System;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameBoot
{
    /// <summary>The foreground's cheat button (a button, linked once the screen is loaded) and its console's rows.</summary>
    private static void BuildCheatAssets()
    {
        ForegroundView foreground = Resources.Load<GameObject>("Screens/Foreground")?.GetComponent<ForegroundView>();
        if (foreground == null) return;
        foreground.m_CheatButton.gameObject.AddComponent<Button>();
        CheatConsole console = foreground.m_CheatConsole;
        console.m_CallbackCheatRendererPrefab = BuildPrefab("CallbackCheatRenderer", new[] { typeof(RectTransform), typeof(CallbackCheatRenderer) }).GetComponent<AbstractCheatRenderer>();
        console.m_ToggleCheatRendererPrefab = BuildPrefab("ToggleCheatRenderer", new[] { typeof(RectTransform), typeof(ToggleCheatRenderer) }).GetComponent<AbstractCheatRenderer>();
        console.m_InputCheatRendererPrefab = BuildPrefab("InputCheatRenderer", new[] { typeof(RectTransform), typeof(InputCheatRenderer) }).GetComponent<AbstractCheatRenderer>();
        ScreenManager.OnScreenLoaded -= WireCheatScreen;
        ScreenManager.OnScreenLoaded += WireCheatScreen;
    }

    private static void WireCheatScreen(RData aRData, UIScreen aScreen)
    {
        if (aScreen.GetComponent<ForegroundView>() is ForegroundView foreground)
            foreground.m_CheatButton.GetComponent<Button>().onClick.AddListener(foreground.OnCheatButtonClicked);
    }
}
