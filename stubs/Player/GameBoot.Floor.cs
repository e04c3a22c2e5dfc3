// The start's part in the convention floor (stand-in for the engine's player): not the game's code. What the
// convention scene and the floor screens' prefabs hold that a blank cannot give: the ground the floor is
// touched on, the inventory tray's lists and the buttons' onClick links to the screens' public handlers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class GameBoot
{
    /// <summary>
    /// The convention scene's ground: a flat box under the whole floor (the largest the templates allow and
    /// its safe zones), which the touches on the floor hit, on the project's Ground layer (8).
    /// </summary>
    private static void BuildGround(GameObject aConvention)
    {
        LayerMask.DefineLayer(8, "Ground");
        GameObject ground = new GameObject("Ground") { layer = 8 };
        ground.transform.SetParent(aConvention.transform, false);
        BoxCollider collider = ground.AddComponent<BoxCollider>();
        collider.size = new Vector3(400, 0, 400);
        collider.center = new Vector3(180, 0, 180);
    }

    /// <summary>A booth's selection order: facilities (food, bins, toilets), booths with a star or a VIP, other booths.</summary>
    private static allalor.conman.input.EInputSelectionOrder BoothSelectionOrder(BoothProperties aProperties)
    {
        if (aProperties is FoodBoothProperties || aProperties is GarbageBoothProperties || aProperties is ToiletsBoothProperties)
            return allalor.conman.input.EInputSelectionOrder.Facility;
        return aProperties is WrayBoothProperties || aProperties is VipBoothProperties
            ? allalor.conman.input.EInputSelectionOrder.InteractableBooth : allalor.conman.input.EInputSelectionOrder.Booth;
    }

    /// <summary>The inventory tray's radial tabs, in the order its view scrolls to them.</summary>
    private static readonly EInventoryTrayTab[] TrayTabs =
    {
        EInventoryTrayTab.Booth, EInventoryTrayTab.Food, EInventoryTrayTab.Trashcans, EInventoryTrayTab.Toilets,
        EInventoryTrayTab.Vip, EInventoryTrayTab.Decoration,
    };

    /// <summary>
    /// The floor screens' prefabs: the showdown HUD's hype frame; the level-up popup's animator; the item
    /// description's rows of buffs; the tray's theme buttons (one per EBoothTheme before None),
    /// its radial tabs with their icon (at the top of a circle of the menu's radius) and its horizontal item list.
    /// </summary>
    private static void FillFloorScreen(GameObject aPrefab)
    {
        // The showdown HUD's hype gauge sits in a frame of its own, which the edit mode hides.
        if (aPrefab.GetComponent<ShowdownHUDView>() is ShowdownHUDView showdown)
            ((Component)typeof(ShowdownHUDView).GetField("m_HypeGauge", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(showdown)).transform.SetParent(Child(aPrefab, "HypeFrame").transform, false);
        // The level-up popup's animator, with the close animation its view waits for (half a second).
        if (aPrefab.GetComponent<LevelUpPopupView>() != null)
        {
            string close = (string)typeof(LevelUpPopupView).GetField("CLOSE_ANIMATION_NAME", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            aPrefab.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = close, length = 0.5f } } };
        }
        // The item description's rows of decoration buffs, five in the catalog's part and five in the placed booth's.
        if (aPrefab.GetComponent<ItemDescriptionPopupHUDView>() is ItemDescriptionPopupHUDView description)
        {
            description.m_LevelEditorDecoBuffEntryContainerList = new List<GameObject>();
            description.m_LevelEditorDecoBuffEntryTextList = new List<Text>();
            description.m_ConventionDecoBuffEntryContainerList = new List<GameObject>();
            description.m_ConventionDecoBuffEntryTextList = new List<Text>();
            for (int i = 0; i < 5; i++)
            {
                GameObject entry = Child(description.m_LevelEditorDecoBuffContainer, "Buff" + i);
                description.m_LevelEditorDecoBuffEntryContainerList.Add(entry);
                description.m_LevelEditorDecoBuffEntryTextList.Add(Child(entry, "Text").AddComponent<Text>());
                entry = Child(description.m_ConventionDecoBuffContainer, "Buff" + i);
                description.m_ConventionDecoBuffEntryContainerList.Add(entry);
                description.m_ConventionDecoBuffEntryTextList.Add(Child(entry, "Text").AddComponent<Text>());
            }
        }
        InventoryTrayHUDView tray = aPrefab.GetComponent<InventoryTrayHUDView>();
        if (tray == null) return;
        foreach (EBoothTheme theme in Enum.GetValues(typeof(EBoothTheme)).Cast<EBoothTheme>().Where(t => t != EBoothTheme.None))
            tray.m_ThemeButtonAnimatorList.Add(Child(tray.m_ThemeBtnContainer, theme.ToString()).AddComponent<Animator>());
        foreach (EInventoryTrayTab tab in TrayTabs)
        {
            GameObject item = Child(tray.m_CustomizationMenu, tab.ToString());
            item.AddComponent<RadialMenuItem>();
            item.AddComponent<InventoryRadialButtonTabValue>().m_TabToOpenWhenClicked = tab;
            tray.m_RadialMenuButtonList.Add(item.GetComponent<RadialMenuItem>());
        }
        InventoryRadialMenu menu = tray.m_InventoryRadialMenu;
        // A camera canvas draws it at a thousandth of a world unit per pixel (the menu's turning steps are
        // in world units).
        menu.transform.localScale = Vector3.one * 0.001f;
        menu.m_UpperPoint.transform.localPosition = new Vector3(0, 210, 0);
        GameObject icon = Child(menu.gameObject, "Icon");
        InventoryRadialMenuItemIcon iconPart = icon.AddComponent<InventoryRadialMenuItemIcon>();
        iconPart.Face = Child(Child(icon, "Frame"), "Face").AddComponent<Image>();
        iconPart.m_SelectedGlow = Child(icon, "SelectedGlow");
        iconPart.NotificationIcon = Child(icon, "Notification");
        icon.SetActive(false);
        menu.m_IconPrefab = iconPart;
        // The item list runs left to right.
        VirtualScrollListConfig list = aPrefab.GetComponent<InventoryTrayHUDController>().m_ItemScrollList.GetComponent<VirtualScrollListConfig>();
        list.m_FillDirection = VirtualScrollListEnum.EFillDirection.LeftToRight;
        Object.DestroyImmediate(list.m_FunctionalitiesContainer.GetComponent<VirtualScrollerControllerVertical>());
        list.m_FunctionalitiesContainer.AddComponent<VirtualScrollerControllerHorizontal>();
    }

    /// <summary>
    /// The parts of the floor's prefabs: the four images of the selection arrows around a floor object, the
    /// renderers of the construction and repair walls.
    /// </summary>
    private static void FillFloorPrefab(GameObject aPrefab)
    {
        if (aPrefab.GetComponent<FloorObjectArrowScaler>() is FloorObjectArrowScaler arrows)
            foreach (Transform arrow in new[] { arrows.m_LeftArrow, arrows.m_RightArrow, arrows.m_TopArrow, arrows.m_DownArrow })
                arrow.gameObject.AddComponent<ImageIgloo>();
        if (aPrefab.GetComponent<ConstructionWall>() is ConstructionWall construction)
            construction.renderer1 = Child(aPrefab, "Wall").AddComponent<MeshRenderer>();
        if (aPrefab.GetComponent<RepairWall>() is RepairWall repair)
        {
            repair.renderer1 = Child(aPrefab, "Wall").AddComponent<MeshRenderer>();
            repair.renderer2 = Child(aPrefab, "Tape").AddComponent<MeshRenderer>();
        }
        foreach (Renderer renderer in aPrefab.GetComponentsInChildren<Renderer>()) renderer.sharedMaterial = BlankMaterial(renderer.name);
    }

    private static GameObject Child(GameObject aParent, string aName)
    {
        GameObject child = new GameObject(aName, typeof(RectTransform));
        child.transform.SetParent(aParent.transform, false);
        return child;
    }

    /// <summary>
    /// What a loaded floor screen holds from its prefab: the showdown HUD's hype clip; the onClick links the
    /// prefab's author sets on the floor object edition menu's buttons, to its controller's public handlers.
    /// </summary>
    private static void WireFloorScreen(RData aRData, UIScreen aScreen)
    {
        // The showdown HUD's hype clip, set up on its first animation as on the prefab (a copy does not
        // keep a clip's library).
        BelmeZa.RuntimeMovieClip hype = aScreen.GetComponent<ShowdownHUDView>()?.HypeAnimationContainer.GetComponent<BelmeZa.RuntimeMovieClip>();
        if (hype != null && hype.library == null) hype.Init(BlankClips("hype").library, 0, 0, 0, autoPlay: false);
        FloorObjectEditionMenuView menu = aScreen.GetComponent<FloorObjectEditionMenuView>();
        if (menu == null) return;
        FloorObjectEditionMenuController controller = aScreen.GetComponent<FloorObjectEditionMenuController>();
        var links = new Dictionary<Button, Action>
        {
            { menu.m_BuyButton, controller.OnBuyButtonClicked },
            { menu.m_CancelButton, controller.OnCancelButtonClicked },
            { menu.m_RotateButton, controller.OnRotateButtonClicked },
            { menu.m_InfoButton, controller.OnInfoButtonClicked },
            { menu.m_SellButton, controller.OnSellButtonClicked },
            { menu.m_ReturnToInventoryButton, controller.OnSellButtonClicked },
            { menu.m_SpeedUpBuildingButton, controller.OnSpeedUpBuildingButtonClicked },
            { menu.m_SpeedUpRepairButton, controller.OnSpeedUpRepairButtonClicked },
            { menu.m_FeverModeButton, controller.OnFeverModeButtonClicked },
            { menu.m_ConfirmationAcceptButton, controller.OnConfirmationAcceptClicked },
            { menu.m_ConfirmationCancelButton, controller.OnConfirmationCancelClicked },
        };
        foreach (var link in links) link.Key.onClick.AddListener(new UnityEngine.Events.UnityAction(link.Value));
    }
}
