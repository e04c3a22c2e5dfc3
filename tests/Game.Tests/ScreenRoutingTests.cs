/*
 * Tests the game's screen routing as the manager prefab sets it up. GameScreens builds a fresh
 * engine with layer and resolution settings, a kept ApplicationManager object carrying
 * ConManScreenManager and its helper managers, and an empty screen map, then adds screen prefabs
 * keyed by EScreen, so calls route through the map rather than through RData directly.
 * TestTransition and the Routed model, view and controller are minimal implementations that log
 * what they are told. The tests cover map routing to layers, a scene change with transition and
 * loading screen, the HUD registry, and the order in which the back button reaches handlers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game's screens as the manager prefab carries them: ConManScreenManager with its screen map,
/// the scene and screen loaders, PopupManager, HUDManager, the audio and input managers on one kept object.
/// </summary>
internal static class GameScreens
{
    /// <summary>
    /// Shared static state; Start replaces the manager and empties the map, so tests must call
    /// Start first.
    /// </summary>
    public static ConManScreenManager Manager;
    /// <summary>
    /// The same list object is given to the ScreenMap asset, so screens added after Start are still
    /// seen by the manager's map.
    /// </summary>
    public static readonly List<ScreenData> Map = new List<ScreenData>();

    /// <summary>
    /// The enum value cast to int is the layer index; Start names each layer after its enum value.
    /// </summary>
    public static ScreenManager.Layer Layer(ELayer aLayer) { return new ScreenManager.Layer((int)aLayer); }

    /// <summary>A fresh engine with the layers, the manager object and an empty screen map.</summary>
    public static ConManScreenManager Start()
    {
        EngineLoop.Reset();
        // The manager's private static instance field is set to null, so the manager added below
        // starts without the previous test's instance.
        typeof(ConManScreenManager).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

        LayerSettings layers = ScriptableObject.CreateInstance<LayerSettings>();
        // Five layers, each named after its enum value, which produces parent names such as "0 -
        // Main".
        foreach (ELayer layer in new[] { ELayer.Main, ELayer.ScreenPopup, ELayer.HUD, ELayer.Transition, ELayer.Foreground })
            layers.m_Layers.Add(new LayerInfos((int)layer) { m_LayerName = layer.ToString() });
        Resources.Register(IglooPath.SCREEN_MANAGER_LAYER, layers);
        ResolutionSettings resolutions = ScriptableObject.CreateInstance<ResolutionSettings>();
        // A single reference resolution of 1536 by 2048 under the name "HD".
        resolutions.m_Resolutions.Add(new ResolutionReference { m_ResolutionNameInEnum = "HD", m_ReferenceResolution = new Vector2(1536, 2048) });
        Resources.Register(ResolutionManager.RESOLUTION_SETTINGS, resolutions);

        Map.Clear();
        ScreenMap map = ScriptableObject.CreateInstance<ScreenMap>();
        map.m_ScreenDataList = Map;

        GameObject root = new GameObject("ApplicationManager");
        Object.DontDestroyOnLoad(root);
        // Every helper manager sits on this one object, which is kept across scene loads.
        Manager = root.AddComponent<ConManScreenManager>();
        Manager.m_ScreenMap = map;
        Manager.m_MainLayer = Layer(ELayer.Main);
        Manager.m_TransitionLayer = Layer(ELayer.Transition);
        Manager.m_LoadingLayer = Layer(ELayer.Foreground);
        root.AddComponent<SceneLoadingManager>();
        root.AddComponent<ScreenLoadingManager>();
        root.AddComponent<PopupManager>();
        root.AddComponent<HUDManager>();
        root.AddComponent<ConManAudioManager>();
        root.AddComponent<allalor.conman.input.InputManager>();
        // One frame lets the newly added components run before any test adds screens.
        EngineLoop.Step();
        return Manager;
    }

    /// <summary>
    /// A screen prefab (a camera and the given components, the first UIScreen among them the
    /// screen) in the map as aType on aLayer; aBuild fills it in before it is registered.
    /// </summary>
    public static GameObject AddScreen(EScreen aType, ELayer aLayer, Action<GameObject> aBuild, params Type[] aComponents)
    {
        GameObject prefab;
        using (EngineLoop.AssetScope())
        {
            prefab = new GameObject(aType.ToString());
            // A type that is already on the prefab is not added a second time.
            foreach (Type component in aComponents) if (prefab.GetComponent(component) == null) prefab.AddComponent(component);
            // The first UIScreen among the added components becomes the screen (for example
            // RoutedController or TestTransition); if there is none, a plain UIScreen is added.
            UIScreen screen = prefab.GetComponent<UIScreen>() ?? prefab.AddComponent<UIScreen>();
            screen.m_ScreenCameras = new List<Camera> { prefab.AddComponent<Camera>() };
            screen.m_DefaultLayer = Layer(aLayer);
            // The build callback runs before registration, so the registered prefab already has
            // its children wired.
            if (aBuild != null) aBuild(prefab);
            Resources.Register("Tests/Screens/" + aType, prefab);
        }
        // Under a path of their own: the player's screens (and its cached loads) stay apart.
        string guid = "test-screen-" + aType;
        RDataDictionary.AddValue(guid, new RDataValue("Tests/Screens", aType.ToString(), typeof(GameObject).AssemblyQualifiedName, RDataValueType.Resources));
        // The map entry links the EScreen to its layer and RData, which is how ChangeScreen and
        // GetScreen find the prefab by type.
        Map.Add(new ScreenData { Type = aType, Layer = Layer(aLayer), Screen = new RData(guid) });
        return prefab;
    }

    /// <summary>The generic message popup: title, message, accept and close buttons.</summary>
    public static void AddMessagePopup(EScreen aType)
    {
        AddScreen(aType, ELayer.ScreenPopup, aPrefab =>
        {
            // The view was added through the component list; its labels and buttons are created
            // here as children and assigned.
            GenericMessagePopupView view = aPrefab.GetComponent<GenericMessagePopupView>();
            view.TitleLabel = Child<Text>(aPrefab, "Title");
            view.MessageLabel = Child<Text>(aPrefab, "Message");
            view.AcceptButton = Child<ButtonIgloo>(aPrefab, "Accept");
            view.CloseButton = Child<ButtonIgloo>(aPrefab, "Close");
        }, typeof(GenericMessagePopupController), typeof(GenericMessagePopupView));
    }

    /// <summary>The generic question popup: title, message, cancel and accept buttons.</summary>
    public static void AddQuestionPopup(EScreen aType)
    {
        AddScreen(aType, ELayer.ScreenPopup, aPrefab =>
        {
            GenericQuestionPopupView view = aPrefab.GetComponent<GenericQuestionPopupView>();
            view.TitleLabel = Child<Text>(aPrefab, "Title");
            view.MessageLabel = Child<Text>(aPrefab, "Message");
            view.CancelButton = Child<ButtonIgloo>(aPrefab, "Cancel");
            view.AcceptButton = Child<ButtonIgloo>(aPrefab, "Accept");
        }, typeof(GenericQuestionPopupController), typeof(GenericQuestionPopupView));
    }

    public static string Label(Button aButton)
    {
        // Passing true also searches inactive children for the label.
        return aButton.GetComponentInChildren<Text>(true).text;
    }

    /// <summary>Runs frames until the screen of that type is shown and started.</summary>
    public static UIScreen WaitShown(EScreen aType)
    {
        EngineLoop.Run(20, () => Shown(aType) != null);
        // Two more frames after the screen appears, so its start steps have run.
        EngineLoop.Run(2);
        return Shown(aType);
    }

    public static UIScreen Shown(EScreen aType)
    {
        return Manager.GetScreen(aType);
    }

    /// <summary>A child with a Text; with aButton a ButtonIgloo whose label is that Text.</summary>
    public static T Child<T>(GameObject aParent, string aName) where T : Component
    {
        GameObject child = new GameObject(aName);
        child.transform.SetParent(aParent.transform, false);
        // A button gets a child holding a Text before the button component itself is added; Label
        // reads that Text.
        if (typeof(T) == typeof(ButtonIgloo))
        {
            GameObject label = new GameObject(aName + "Label");
            label.transform.SetParent(child.transform, false);
            label.AddComponent<Text>();
        }
        return child.AddComponent<T>();
    }

    /// <summary>A player's tap on the button, as the event system gives it.</summary>
    public static void Tap(Button aButton)
    {
        // A left-button click with no event system behind it, delivered straight to the button's
        // click handler.
        aButton.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
    }

    public static void PressBack()
    {
        // Escape is held for one frame and released on the next, so exactly one back press is
        // seen.
        Input.SetKey(KeyCode.Escape, true);
        EngineLoop.Step();
        Input.SetKey(KeyCode.Escape, false);
        EngineLoop.Step();
    }
}

/// <summary>A transition that ends its in and out animations a few frames after they start.</summary>
public class TestTransition : AbstractTransition
{
    /// <summary>
    /// Static and shared by every instance; the test clears it before use.
    /// </summary>
    public static readonly List<string> Log = new List<string>();

    public override void PlayInAnimation(Action<AbstractTransition> aCompletionCallback) { StartCoroutine(Play("in", aCompletionCallback)); }
    public override void PlayOutAnimation(Action<AbstractTransition> aCompletionCallback) { StartCoroutine(Play("out", aCompletionCallback)); }

    private System.Collections.IEnumerator Play(string aName, Action<AbstractTransition> aCompletionCallback)
    {
        Log.Add(aName);
        // Two frames pass before completion, so other events land between "in" and "in done" in
        // the log.
        yield return null;
        yield return null;
        Log.Add(aName + " done");
        aCompletionCallback(this);
    }
}

/// <summary>A screen with its model and view, recording what the view is told.</summary>
public class RoutedModel : BaseModel
{
    public string Title;
    protected override void Destroy() { }
    /// <summary>
    /// Sets the Title that OnModelInitialized records as "Initialized Title".
    /// </summary>
    public override void Initialize() { Title = "Title"; }
}

public class RoutedView : BaseView<RoutedController>
{
    public readonly List<string> Calls = new List<string>();

    protected override void Destroy() { }
    protected override void Localize() { Calls.Add("Localize"); }
    protected override void OnStart() { Calls.Add("OnStart"); }
    public override void OnModelInitialized(BaseModel aModel) { Calls.Add("Initialized " + ((RoutedModel)aModel).Title); }
    /// <summary>
    /// Records IsReady as it is when the call arrives; the test expects True.
    /// </summary>
    public override void OnModelReady(BaseModel aModel) { Calls.Add("Ready " + Controller.Model.IsReady); }
    public override void OnModelUpdated(BaseModel aModel) { Calls.Add("Updated"); }
}

public class RoutedController : BaseController<RoutedModel, RoutedView>
{
    public bool ConsumesBack;
    protected override void Destroy() { }
    /// <summary>
    /// The returned value tells the caller whether this screen handled the back press; the tests
    /// switch it at runtime.
    /// </summary>
    public override bool ExecuteBackAction() { return ConsumesBack; }
}

/// <summary>Screens by EScreen through the screen map, scene changes, the HUD registry and the back button.</summary>
public class ScreenRoutingTests
{
    [Fact]
    public void ScreenTypeGoesToTheMainLayerThroughTheMapWithItsModelAndView()
    {
        ConManScreenManager manager = GameScreens.Start();
        // RoutedController is the first UIScreen among the components, so it becomes the screen.
        GameScreens.AddScreen(EScreen.MainTitle, ELayer.Main, null, typeof(RoutedController), typeof(RoutedView));
        GameScreens.AddScreen(EScreen.MainSaveSelector, ELayer.Main, null);
        GameScreens.AddScreen(EScreen.PopupGameOptions, ELayer.ScreenPopup, null);

        manager.ChangeScreenWithoutTransition(EScreen.MainTitle);
        EngineLoop.Run(10, () => GameScreens.Shown(EScreen.MainTitle) != null);
        EngineLoop.Run(2);

        UIScreen title = GameScreens.Shown(EScreen.MainTitle);
        Assert.Equal("0 - Main", title.transform.parent.name);
        // The expected order: the model is initialized, then the view localizes, starts, and sees
        // the model ready.
        Assert.Equal(new[] { "Initialized Title", "Localize", "OnStart", "Ready True" }, title.GetComponent<RoutedView>().Calls);

        // Only a main-layer screen can become the current screen.
        Assert.Null(manager.ChangeScreen(EScreen.PopupGameOptions));
        // Even after five frames the popup-layer screen never appears.
        EngineLoop.Run(5);
        Assert.Null(GameScreens.Shown(EScreen.PopupGameOptions));

        manager.ChangeScreenWithoutTransition(EScreen.MainSaveSelector);
        EngineLoop.Run(10, () => GameScreens.Shown(EScreen.MainSaveSelector) != null);
        EngineLoop.Run(3);
        Assert.NotNull(GameScreens.Shown(EScreen.MainSaveSelector));
        Assert.Null(GameScreens.Shown(EScreen.MainTitle));
        // The previous main screen was destroyed (checked with the engine's null comparison).
        Assert.True(title == null);
    }

    [Fact]
    public void SceneChangePlaysTheTransitionAndKeepsTheLoadingScreenUntilTheSceneIsReady()
    {
        ConManScreenManager manager = GameScreens.Start();
        GameScreens.AddScreen(EScreen.MainTitle, ELayer.Main, null);
        GameScreens.AddScreen(EScreen.TransitionDefault, ELayer.Transition, null, typeof(TestTransition));
        GameScreens.AddScreen(EScreen.LoadingDefault, ELayer.Foreground, null);
        // The test expects the change to end in this registered EmptyScene, whose builder makes
        // the root object checked below.
        SceneManager.Register("EmptyScene", () => new GameObject("EmptySceneRoot"));
        manager.ChangeScreenWithoutTransition(EScreen.MainTitle);
        GameScreens.WaitShown(EScreen.MainTitle);

        List<string> log = TestTransition.Log;
        log.Clear();
        bool ready = false;
        Action<RData, UIScreen> onShown = (aRData, aScreen) => log.Add("shown " + aScreen.name);
        Action onReady = () =>
        {
            ready = true;
            // Logs whether the loading screen is still up, and which scene is active, at the
            // moment the scene is ready.
            log.Add("ready " + (GameScreens.Shown(EScreen.LoadingDefault) != null) + " " + SceneManager.GetActiveScene().name);
        };
        ScreenManager.OnScreenLoaded += onShown;
        SceneLoadingManager.Instance.SceneReady += onReady;
        try
        {
            manager.ChangeLevelWithTransition(EScene.None);
            // Up to 100 frames, until the scene is ready and the transition screen has gone.
            EngineLoop.Run(100, () => ready && GameScreens.Shown(EScreen.TransitionDefault) == null);
        }
        finally
        {
            ScreenManager.OnScreenLoaded -= onShown;
        }

        // The transition's in animation starts and its screen is shown, the loading screen appears
        // once "in" ends, the scene becomes ready while loading is still up, and only then does
        // the out animation play.
        Assert.Equal(new[] { "in", "shown TransitionDefault", "in done", "shown LoadingDefault", "ready True EmptyScene", "out", "out done" }, log);
        Assert.NotNull(GameObject.Find("EmptySceneRoot"));
        Assert.Null(GameScreens.Shown(EScreen.LoadingDefault));
        // The loading screen and the old title are both gone after the change.
        Assert.Null(GameScreens.Shown(EScreen.MainTitle));
    }

    [Fact]
    public void HudRegistryShowsEachHudOnceAndRemovesThemEvenWhileLoading()
    {
        GameScreens.Start();
        GameScreens.AddScreen(EScreen.HudShowdown, ELayer.HUD, null);
        GameScreens.AddScreen(EScreen.HudInventoryTray, ELayer.HUD, null);
        HUDManager huds = HUDManager.Instance;
        List<string> log = new List<string>();
        huds.HudDisplayed += aHud => log.Add("+" + aHud);
        huds.HudRemoved += aHud => log.Add("-" + aHud);

        Assert.True(huds.DisplayHud(EScreen.HudShowdown, null));
        // A HUD that is already displayed or loading is refused, so each HUD is shown once.
        Assert.False(huds.DisplayHud(EScreen.HudShowdown, null));
        EngineLoop.Run(10, () => huds.GetHudScreen(EScreen.HudShowdown) != null);
        UIScreen showdown = huds.GetHudScreen(EScreen.HudShowdown);
        Assert.Same(GameScreens.Shown(EScreen.HudShowdown), showdown);

        huds.HideHud(EScreen.HudShowdown);
        // Hiding and showing only switch the object's active state; the HUD stays loaded.
        Assert.False(showdown.gameObject.activeSelf);
        huds.ShowHud(EScreen.HudShowdown);
        Assert.True(showdown.gameObject.activeSelf);

        // The tray is still loading when every HUD goes; it is hidden as soon as it is loaded.
        huds.DisplayHud(EScreen.HudInventoryTray);
        huds.RemoveAllHuds();
        EngineLoop.Run(10);

        Assert.Null(huds.GetHudScreen(EScreen.HudShowdown));
        Assert.Null(GameScreens.Shown(EScreen.HudShowdown));
        Assert.Null(GameScreens.Shown(EScreen.HudInventoryTray));
        // Only the first three events are checked: Showdown added, then each HUD removed,
        // including the tray that was still loading.
        Assert.Equal(new[] { "+HudShowdown", "-HudShowdown", "-HudInventoryTray" }, log.GetRange(0, 3));
    }

    [Fact]
    public void BackOnTheFirstSceneAsksToQuitAndYesQuits()
    {
        GameScreens.Start();
        GameScreens.AddQuestionPopup(EScreen.PopupGenericQuestionLoading);
        // With the default scene active, the back press is handled as on the first scene and asks
        // to quit.
        SceneManager.SetActiveScene(default(Scene));

        GameScreens.PressBack();
        GenericQuestionPopupView question = GameScreens.WaitShown(EScreen.PopupGenericQuestionLoading).GetComponent<GenericQuestionPopupView>();
        Assert.Equal("Quit Game", question.TitleLabel.text);
        // The question is titled "Quit Game" and its cancel button reads "No".
        Assert.Equal("No", GameScreens.Label(question.CancelButton));

        GameScreens.Tap(question.CancelButton);
        EngineLoop.Run(10);
        Assert.Null(GameScreens.Shown(EScreen.PopupGenericQuestionLoading));
        // Cancelling closes the question without asking the engine to quit.
        Assert.False(EngineLoop.QuitRequested);

        GameScreens.PressBack();
        question = GameScreens.WaitShown(EScreen.PopupGenericQuestionLoading).GetComponent<GenericQuestionPopupView>();
        GameScreens.Tap(question.AcceptButton);
        // Accepting asks the engine to quit at once, with no frame stepped.
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void BackElsewhereGoesToTheTopHandlerFirstThenAsksToQuit()
    {
        ConManScreenManager manager = GameScreens.Start();
        GameScreens.AddScreen(EScreen.MainTitle, ELayer.Main, null, typeof(RoutedController), typeof(RoutedView));
        GameScreens.AddMessagePopup(EScreen.PopupGenericMessage);
        GameScreens.AddQuestionPopup(EScreen.PopupGenericQuestion);
        // Adds EmptyScene only when no scene is registered, so BackLevel is registered after at
        // least one other scene.
        if (SceneManager.sceneCountInBuildSettings == 0) SceneManager.Register("EmptyScene", null);
        SceneManager.Register("BackLevel", null);
        SceneManager.LoadScene("BackLevel");
        manager.ChangeScreenWithoutTransition(EScreen.MainTitle);
        // The screen found for MainTitle is the RoutedController, so the cast holds.
        RoutedController title = (RoutedController)GameScreens.WaitShown(EScreen.MainTitle);
        title.ConsumesBack = true;

        PopupResponse response = null;
        // The message data shows PopupGenericMessage, and the callback keeps the response it
        // closes with.
        PopupManager.Instance.ShowPopup(new GenericMessagePopupData { TitleText = "News", PopupClosedCallback = aResponse => response = aResponse });
        GameScreens.WaitShown(EScreen.PopupGenericMessage);

        // The popup is the top handler: it closes, and the screen below keeps the press from the quit prompt.
        GameScreens.PressBack();
        EngineLoop.Run(5);
        // Back on the message popup closes it with the Close response, while the title screen
        // stays.
        Assert.Equal(EPopupResponse.Close, response.UserResponse);
        Assert.Null(GameScreens.Shown(EScreen.PopupGenericMessage));
        Assert.NotNull(GameScreens.Shown(EScreen.MainTitle));

        GameScreens.PressBack();
        EngineLoop.Run(5);
        // The title screen consumes this press, so no quit question is shown.
        Assert.Null(GameScreens.Shown(EScreen.PopupGenericQuestion));

        title.ConsumesBack = false;
        GameScreens.PressBack();
        // Once the title no longer consumes back, the press asks to quit through
        // PopupGenericQuestion rather than the loading variant used on the first scene.
        Assert.NotNull(GameScreens.WaitShown(EScreen.PopupGenericQuestion));
    }
}
