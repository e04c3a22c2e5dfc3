// The start's part in the game's real boot (stand-in for the engine's player): not the game's code.
// The screen map asset of the screen manager: one blank screen prefab per EScreen whose controller
// or view is in the build, with the game's components, on the layer of its EScreen category.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BelmeZa;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class GameBoot
{
    /// <summary>
    /// The layer of each EScreen category; the enum groups its codes in ranges by category (the first
    /// code of each). Main screens go through ChangeScreen (main layer only), popups through
    /// PopupManager and HUDs and messaging through HUDManager, each on its map layer.
    /// </summary>
    private static readonly (int First, string Layer)[] ScreenLayers =
    {
        (10, "Background"), (20, "Main"), (50, "ScreenPopup"), (100, "HUD"), (150, "Dialog"),
        (200, "Transition"), (210, "Foreground"), (250, "Cheat"), (255, "Foreground"),
    };

    /// <summary>The screens whose class the naming rule misses: the class the code shows them as.</summary>
    private static readonly Dictionary<string, string> ScreenClasses = new Dictionary<string, string>
    {
        // The popup data's IsDuringLoading picks the loading variant of the same popup.
        { "PopupGenericMessageLoading", "GenericMessagePopupController" },
        { "PopupGenericQuestionLoading", "GenericQuestionPopupController" },
        { "MainSaveSelector", "SaveSelectionController" },
        // The staff tab is the staff selection; the staff details screen is cast to the staff controller.
        { "HumanRessourceStaff", "HumanRessourceStaffSelectionController" },
        { "HumanRessourceStaffDetails", "HumanRessourceStaffController" },
        { "HudStaffInteraction", "TaskTargetInteractionHUDController" },
        { "HudAssigmentTaskMenu", "TaskAssigmentMenuHUDController" },
        { "TutorialConsole", "TutorialScreenController" },
        { "TransitionCombatView", "CombatTransition" },
        { "LoadingDefault", "UIScreenLoading" },
    };

    /// <summary>The screens the game shows that have no class of their own: plain screens.</summary>
    private static readonly string[] PlainScreens = { "HudConventionStatus", "HudEventNpcDescription" };

    /// <summary>What a screen and its class share by the game's naming: the name without the category and role words.</summary>
    private static string ScreenKey(string aName)
    {
        return Regex.Replace(aName, "^(Main|Debug)|Popup|HUD|Hud|Screen|Transition|Controller$", "");
    }

    /// <summary>
    /// The screen map: each EScreen whose controller (a UIScreen or transition named after it) or
    /// view (the controller's name with View, else the screen's) is in the build, and the plain
    /// screens; the controller's required components come with it.
    /// </summary>
    private static void SetUpScreenManager(Component aScreenManager)
    {
        var manager = (ScreenManager)aScreenManager;
        manager.m_MainLayer = new ScreenManager.Layer(Layer("Main"));
        manager.m_TransitionLayer = new ScreenManager.Layer(Layer("Transition"));
        manager.m_LoadingLayer = new ScreenManager.Layer(Layer("Foreground"));
        manager.m_DefaultScreenScene = new RData("", "GameMenu", typeof(Object));

        Type mapType = s_Game.GetType("ScreenMap");
        Type dataType = s_Game.GetType("ScreenData");
        Type screenType = s_Game.GetType("EScreen");
        if (mapType == null || dataType == null || screenType == null) return;
        Type transition = s_Game.GetType("AbstractTransition");
        Type[] types = s_Game.GetTypes().Where(t => !t.IsAbstract && !t.IsGenericType).ToArray();
        IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(dataType));
        foreach (object screen in Enum.GetValues(screenType))
        {
            string name = screen.ToString();
            int code = Convert.ToInt32(screen);
            string layer = ScreenLayers.LastOrDefault(r => r.First <= code).Layer;
            // The transition category's screens are transitions; the others are UIScreens.
            Type kind = layer == "Transition" ? transition : typeof(UIScreen);
            Type controller = ScreenClasses.TryGetValue(name, out string known)
                ? GameType(known)
                : types.FirstOrDefault(t => kind != null && kind.IsAssignableFrom(t) && ScreenKey(t.Name) == ScreenKey(name));
            Type view = GameType(Regex.Replace(controller?.Name ?? name, "Controller$", "") + "View");
            if (controller == null && view == null && !PlainScreens.Contains(name)) continue;
            AddScreen(list, dataType, screenType, name, layer, new[] { controller, view }.Where(t => t != null).Select(t => t.FullName).ToArray());
        }
        Set(aScreenManager, "m_ScreenMap", CreateAsset(mapType, asset => Set(asset, "m_ScreenDataList", list)));
    }

    private static Type GameType(string aName)
    {
        return s_Game.GetType(aName) ?? s_Game.GetType("BelmeZa." + aName);
    }

    private static void AddScreen(IList aList, Type aDataType, Type aScreenType, string aScreen, string aLayer, params string[] aComponents)
    {
        // A screen is a canvas of the size of the screen.
        GameObject prefab = new GameObject(aScreen, typeof(RectTransform), typeof(Canvas));
        ((RectTransform)prefab.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        foreach (string component in aComponents) Add(prefab, component);
        if (ScreenParts.TryGetValue(aScreen, out Type[] parts)) foreach (Type part in parts) prefab.AddComponent(part);
        foreach (Component component in prefab.GetComponents<Component>().Where(c => c.GetType().Assembly == s_Game)) FillBlanks(component, 3);
        FillFloorScreen(prefab);
        FillSaveScreen(prefab);
        SetUpRewardScreen(aScreen, prefab);
        FillStaffScreen(prefab);
        // The showdown HUD's hype gauge is a clip its prefab holds, set up on its first animation.
        if (prefab.GetComponent<ShowdownHUDView>() is ShowdownHUDView showdown)
            showdown.HypeAnimationContainer.AddComponent<BelmeZa.RuntimeMovieClip>().Init(BlankClips("hype").library, 0, 0, 0, autoPlay: false);
        UIScreen screen = prefab.GetComponent<UIScreen>() ?? prefab.AddComponent<UIScreen>();
        screen.m_ScreenCameras = new List<Camera> { prefab.AddComponent<Camera>() };
        // The canvas renders through the screen's camera.
        prefab.GetComponent<Canvas>().worldCamera = screen.m_ScreenCameras[0];
        screen.m_DefaultLayer = new ScreenManager.Layer(Layer(aLayer));

        object data = Activator.CreateInstance(aDataType);
        Set(data, "Type", Enum.Parse(aScreenType, aScreen));
        Set(data, "Layer", new ScreenManager.Layer(Layer(aLayer)));
        Set(data, "Screen", Register("Screens", aScreen, prefab));
        aList.Add(data);
    }

    /// <summary>
    /// The save selector's layout: a container per save slot (the Saves template's three) with its delete and
    /// inject buttons, and the injection window, hidden until opened, with its labelled injection buttons.
    /// </summary>
    private static void FillSaveScreen(GameObject aPrefab)
    {
        if (aPrefab.GetComponent<SaveSelectionView>() is not SaveSelectionView view) return;
        for (int i = 0; i < 3; i++)
        {
            view.SaveStateContainerList.Add(Child(aPrefab.transform, "SaveState" + i));
            view.DeleteSaveStateButtonList.Add(Child(aPrefab.transform, "DeleteSaveState" + i).AddComponent<ButtonIgloo>());
            view.InjectSaveStateButtonList.Add(Child(aPrefab.transform, "InjectSaveState" + i).AddComponent<ButtonIgloo>());
            ButtonIgloo injection = Child(view.SaveStateInjectionWindow.transform, "Injection" + i).AddComponent<ButtonIgloo>();
            Child(injection.transform, "Label").AddComponent<UnityEngine.UI.Text>();
            view.InjectionButtonList.Add(injection);
        }
        view.SaveStateInjectionWindow.SetActive(false);
    }
}
