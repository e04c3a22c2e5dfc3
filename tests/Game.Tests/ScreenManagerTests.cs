/*
 * Tests the layered screen manager with screens built in code: MakeManager registers three named
 * layers and adds a recording subclass on a kept object, and RegisterScreen places a one-camera
 * screen prefab under Resources with an RData that points to it. The tests show a popup above the
 * main screen and check where input goes, change level and return to the previous level, and route
 * a screen change through a loading screen. Every step is asynchronous, so each test steps frames
 * until the expected screen exists.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The screen manager (020, with 002's UnityScreenManager): layered screens built in code and level changes.</summary>
public class ScreenManagerTests
{
    /// <summary>
    /// Layer indices; a screen's parent object is named from the index and the layer name, for
    /// example "1 - Popup".
    /// </summary>
    private const int MainLayer = 0;
    private const int PopupLayer = 1;
    private const int LoadingLayer = 2;

    public enum Layers
    {
        /// <summary>
        /// The attribute ties this value to the layer named "Popup", which ToScreenLayer resolves
        /// when the screen is shown.
        /// </summary>
        [EScreenLayer("Popup")] Popup,
    }

    /// <summary>Records the input state the manager gives each screen.</summary>
    public class RecordingScreenManager : UnityScreenManager
    {
        public readonly Dictionary<UIScreen, bool> m_Inputs = new Dictionary<UIScreen, bool>();

        /// <summary>
        /// Calls the base first so the manager's own input handling still happens, then keeps the
        /// latest state for each screen.
        /// </summary>
        protected override void ChangeScreenInput(ScreenInfos aScreen, bool aAllowInput)
        {
            base.ChangeScreenInput(aScreen, aAllowInput);
            m_Inputs[aScreen.m_UIScreen] = aAllowInput;
        }
    }

    private static RecordingScreenManager MakeManager()
    {
        EngineLoop.Reset();
        LayerSettings settings = ScriptableObject.CreateInstance<LayerSettings>();
        settings.m_Layers.Add(new LayerInfos(MainLayer) { m_LayerName = "Main" });
        settings.m_Layers.Add(new LayerInfos(PopupLayer) { m_LayerName = "Popup" });
        settings.m_Layers.Add(new LayerInfos(LoadingLayer) { m_LayerName = "Loading" });
        // The layer settings are registered before the manager component is added below.
        Resources.Register(IglooPath.SCREEN_MANAGER_LAYER, settings);

        GameObject root = new GameObject("ScreenManager");
        // Kept across scene loads, so the level test below can change levels without destroying
        // the manager.
        Object.DontDestroyOnLoad(root);
        RecordingScreenManager manager = root.AddComponent<RecordingScreenManager>();
        manager.m_MainLayer = new ScreenManager.Layer(MainLayer);
        manager.m_LoadingLayer = new ScreenManager.Layer(LoadingLayer);
        return manager;
    }

    /// <summary>A screen prefab (one camera) registered under Resources "Screens/name", and its RData.</summary>
    private static RData RegisterScreen<TScreen>(string aName) where TScreen : UIScreen
    {
        using (EngineLoop.AssetScope())
        {
            GameObject prefab = new GameObject(aName);
            UIScreen screen = prefab.AddComponent<TScreen>();
            screen.m_ScreenCameras = new List<Camera> { prefab.AddComponent<Camera>() };
            screen.m_DefaultLayer = new ScreenManager.Layer(MainLayer);
            Resources.Register("Screens/" + aName, prefab);
        }
        string guid = "screen-" + aName;
        // The value's folder and name resolve to the "Screens/name" path that the prefab was
        // registered under just above.
        RDataDictionary.AddValue(guid, new RDataValue("Screens", aName, typeof(GameObject).AssemblyQualifiedName, RDataValueType.Resources));
        return new RData(guid);
    }

    [Fact]
    public void PopupShowsOnItsLayerTakesTheInputAndGivesItBackWhenHidden()
    {
        RecordingScreenManager manager = MakeManager();
        RData main = RegisterScreen<UIScreen>("Main");
        RData popup = RegisterScreen<UIScreen>("Popup");

        UIScreen mainScreen = null;
        manager.ShowScreen(main, s => mainScreen = s, manager.GetLayerByName("Main"));
        EngineLoop.Run(5, () => mainScreen != null);
        Assert.True(manager.m_Inputs[mainScreen]);

        UIScreen popupScreen = null;
        manager.ShowScreen(popup, s => popupScreen = s, Layers.Popup.ToScreenLayer());
        EngineLoop.Run(5, () => popupScreen != null);
        // Three more frames for the popup to finish showing, so its camera is enabled and input
        // has moved.
        EngineLoop.Run(3);

        Assert.Equal("1 - Popup", popupScreen.transform.parent.name);
        Assert.Same(popupScreen, manager.GetTopScreenOnLayer("Popup"));
        Assert.True(popupScreen.m_ScreenCameras[0].enabled);
        // The camera on the higher layer gets the greater depth, so it renders over the main
        // screen.
        Assert.True(popupScreen.m_ScreenCameras[0].depth > mainScreen.m_ScreenCameras[0].depth);
        // Showing the popup takes input away from the screen below it.
        Assert.False(manager.m_Inputs[mainScreen]);
        Assert.True(manager.m_Inputs[popupScreen]);

        manager.HideScreen(popup);
        EngineLoop.Run(3);

        Assert.False(manager.ContainsScreen(popup));
        Assert.False(manager.IsAnyScreenOnLayer("Popup"));
        // The engine's overloaded == treats a destroyed object as null, which Assert.Null would
        // not see, so this confirms the popup was destroyed.
        Assert.True(popupScreen == null);
        Assert.True(manager.m_Inputs[mainScreen]);
    }

    [Fact]
    public void LevelChangeDismissesTheScreensAndBackReturnsToTheScreen()
    {
        RecordingScreenManager manager = MakeManager();
        // Menu is registered with no builder; Level2 builds a LevelRoot object that the test looks
        // for after the change.
        SceneManager.Register("Menu", null);
        SceneManager.Register("Level2", () => new GameObject("LevelRoot"));
        SceneManager.LoadScene("Menu");
        // The default screen scene is referenced by name alone, with an empty path.
        manager.m_DefaultScreenScene = new RData("", "Menu", typeof(Object));
        RData title = RegisterScreen<UIScreen>("Title");

        manager.ChangeScreenWithoutTransition(title);
        EngineLoop.Run(10, () => manager.GetScreen(title) != null);
        UIScreen titleScreen = manager.GetScreen(title);
        Assert.NotNull(titleScreen);

        string changed = null;
        Action<string> onChanged = aLevel => changed = aLevel;
        ScreenManager.OnLevelChanged += onChanged;
        try
        {
            manager.ChangeLevelWithoutTransition("Level2");
            EngineLoop.Run(20, () => changed != null);
        }
        finally
        {
            ScreenManager.OnLevelChanged -= onChanged;
        }

        Assert.Equal("Level2", changed);
        Assert.Equal("Level2", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("LevelRoot"));
        Assert.False(manager.ContainsScreen(title));
        // The title screen was destroyed by the level change (checked with the engine's null
        // comparison).
        Assert.True(titleScreen == null);

        // Going back reloads Menu and shows Title again, so the screen that was up before the
        // level change is remembered.
        manager.LoadPreviousWithoutTransition();
        EngineLoop.Run(20, () => manager.GetScreen(title) != null);

        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.NotNull(manager.GetScreen(title));
    }

    [Fact]
    public void LoadingScreenStandsBetweenTwoScreensUntilItEnds()
    {
        RecordingScreenManager manager = MakeManager();
        SceneManager.Register("Menu", null);
        SceneManager.LoadScene("Menu");
        manager.m_DefaultScreenScene = new RData("", "Menu", typeof(Object));
        RData first = RegisterScreen<UIScreen>("First");
        RData loading = RegisterScreen<UIScreenLoading>("Loading");
        RData next = RegisterScreen<UIScreen>("Next");
        manager.ChangeScreenWithoutTransition(first);
        EngineLoop.Run(10, () => manager.GetScreen(first) != null);

        UIScreenLoading loadingScreen = null;
        Action<UIScreenLoading> onLoading = aScreen => loadingScreen = aScreen;
        ScreenManager.OnLoadingScreenLoaded += onLoading;
        try
        {
            // Set before the change, so the change to Next goes through this loading screen.
            manager.LoadingScreen_SetLoading(loading);
            manager.ChangeScreenWithoutTransition(next);
            EngineLoop.Run(10, () => loadingScreen != null);
        }
        finally
        {
            ScreenManager.OnLoadingScreenLoaded -= onLoading;
        }

        Assert.Same(loadingScreen, manager.GetScreen(loading, new ScreenManager.Layer(LoadingLayer)));
        Assert.False(manager.ContainsScreen(first));
        // Five more frames still show no Next screen: the change waits on the loading screen.
        EngineLoop.Run(5);
        Assert.False(manager.ContainsScreen(next));

        // Ending the loading lets Next appear on the main layer and removes the loading screen.
        loadingScreen.EndLoading();
        EngineLoop.Run(10, () => manager.GetScreen(next) != null);

        Assert.NotNull(manager.GetScreen(next, new ScreenManager.Layer(MainLayer)));
        Assert.False(manager.ContainsScreen(loading));
    }
}
