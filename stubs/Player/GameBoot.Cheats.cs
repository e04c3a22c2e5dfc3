// The start's part in the debug screens (stand-in for the engine's player): not the game's code. The debug
// screens' prefabs as their author sets them: the foreground's cheat button linked to its view's handler, the cheat
// console's row prefabs of each kind of cheat, the server selector's server map and languages.
using System;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameBoot
{
    /// <summary>
    /// The foreground's cheat button (a button, linked once the screen is loaded) and its console's rows; the
    /// server selector's links: the game's server map (a second server, DEV, on this machine's game server too)
    /// and the languages of the build (English by default, French).
    /// </summary>
    private static void BuildCheatAssets()
    {
        ServerSelectorController selector = Resources.Load<GameObject>("Screens/DebugServerSelector")?.GetComponent<ServerSelectorController>();
        ServerMap servers = (ServerMap)s_ManagerPrefab.GetComponent("GameStatusFetcher")?.GetType().GetField("ServerMap").GetValue(s_ManagerPrefab.GetComponent("GameStatusFetcher"));
        if (selector != null && servers != null)
        {
            ServerEntry production = servers.ActiveServer;
            Set(servers, "m_ServerList", new[] { production, new ServerEntry { m_Name = "DEV", m_Where2GoURL = production.m_Where2GoURL, m_Where2GoName = production.m_Where2GoName } });
            selector.ServerMap = servers;
            selector.LocalizationConfiguration = (LocalizationConfiguration)CreateAsset(typeof(LocalizationConfiguration), asset =>
            {
                ((LocalizationConfiguration)asset).m_AvailableLanguages.AddRange(new[] { ELanguage.English, ELanguage.French });
                ((LocalizationConfiguration)asset).m_DefaultLanguage = ELanguage.English;
            });
        }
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
