/*
 * Drives the inventory tray, which holds a base menu, a customization menu used in edit mode, a
 * radial menu of tabs and a theme selector for the booth tab. OpenCustomizationMenu swaps the two
 * menus, points the radial menu at the current tab, applies a theme and blocks booth-creation
 * click orders. It then starts edit mode, which subscribes the controller to floor-object
 * notification updates; CloseTrayButtonClicked and StopEditMode reverse these steps. Item lists
 * come from the model through GetItemListForTab or GetBoothListForTheme and go into the
 * controller's scroll list, with previews preloaded through a controller callback.
 */
using DG.Tweening;
using com.garrarel.conman.booth.type;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using allalor.conman.input;
using Allalor.ConMan.Tutorial;

using Allalor.ConMan;

public class InventoryTrayHUDView : BaseView
{
    #region Members
    public GameObject m_BaseMenu;
    public GameObject m_CustomizationMenu;

    #region RadialMenu
    public Animator m_ThemeListAnimator;
    public GameObject m_ThemeBtnContainer;

    //Generated Texts
    public Text m_HeroesText;
    public Text m_HorrorText;
    public Text m_ScifiText;
    public Text m_FantasyText;
    public Text m_ExhibitorText;
    public Text m_SelectedThemeText;

    public InventoryRadialMenu m_InventoryRadialMenu;

    /// <summary>
    /// Radial buttons whose click handlers are attached in FillRadialMenu; when the list is
    /// non-empty it replaces the radial menu's ItemList.
    /// </summary>
    public List<RadialMenuItem> m_RadialMenuButtonList = new List<RadialMenuItem>();
    #endregion

    #region Theme List
    public GameObject m_ThemeListContainer;
    /// <summary>
    /// ThemeClicked and RefreshTheme index this list with the EBoothTheme value cast to int, so
    /// entry n must animate the button for theme value n.
    /// </summary>
    [Header("The order is important in that list! Check EBoothTheme to know the order")]
    public List<Animator> m_ThemeButtonAnimatorList = new List<Animator>();

    // that data should be kept only in the View. The model should have no concept of UI.
    public EBoothTheme m_CurrentBoothTheme;
    #endregion

    /// <summary>
    /// Looked up lazily in HideDescriptionPopup from the popup HUD screen and cached once it is
    /// found.
    /// </summary>
    private ItemDescriptionPopupHUDController mItemDescriptionPopupHUDController;

    public EInventoryTrayTab m_CurrentTab = EInventoryTrayTab.Booth;
    private InventoryTrayHUDModel mModel;

    public GameObject FloorObjectNotification;
    public GameObject HumanResourceNotification;

    public GameObject HeroesFloorObjectNotification;
    public GameObject HorrorFloorObjectNotification;
    public GameObject SciFiFloorObjectNotification;
    public GameObject FantasyFloorObjectNotification;
    public GameObject ExhibitorFloorObjectNotification;

    private bool mThemeListOpened;

    private InventoryTrayHUDController Controller {
        get { return (InventoryTrayHUDController) mController; } 
    }

    /// <summary>
    /// True between StartEditMode and StopEditMode. ThemeClicked reads it to skip re-selecting the
    /// current theme, and ExecuteBackButton reads it to decide whether to close the tray.
    /// </summary>
    public bool EditMode { get; private set; }
    #endregion

    private void Awake()
	{
		m_CurrentTab = EInventoryTrayTab.Booth;
        // Index 0 is the radial position FillRadialMenu uses for the Booth tab.
        m_InventoryRadialMenu.ScrollToImediate(0);
	}

	// Use this for initialization
	void Start()
	{
        m_CustomizationMenu.SetActive(false);
	    m_BaseMenu.SetActive(true);
	}

    protected override void Destroy()
    {
        // Unregister events. This event will never be triggered as long as we don't display the customization menu, so it's safe.
        if (m_InventoryRadialMenu != null)
        {
            // The guards skip the radial menu when it is null and the notification manager when
            // IsInstantiated is false.
            m_InventoryRadialMenu.Initialized -= OnRadialMenuInitialized;
        }

        if (ConventionNotificationManager.IsInstantiated)
        {
            ConventionNotificationManager.Instance.FloorObjectNotificationUpdated -= Controller.RefreshFloorObjectNotification;
        }

        Controller.ClearScrollList();
    }

    #region BaseView

    /// <summary>
    /// Keeps the model for tab and theme lookups; the as cast leaves mModel null if a model of
    /// another type is passed.
    /// </summary>
    public override void OnModelInitialized(BaseModel aModel)
    {
        // No observers for now
        mModel = aModel as InventoryTrayHUDModel;
    }

    public override void OnModelReady(BaseModel aModel)
    {
        // No observers for now
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
        // No observers for now
    }

    protected override void Localize()
    {
        m_HeroesText.text = EUiStringId.GetString(EUiStringId.Booth_Supers_Label);
        m_HorrorText.text = EUiStringId.GetString(EUiStringId.Booth_Horror_Label);
        m_ScifiText.text = EUiStringId.GetString(EUiStringId.Booth_Scifi_Label);
        m_FantasyText.text = EUiStringId.GetString(EUiStringId.Booth_Fantasy_Label);
        m_ExhibitorText.text = EUiStringId.GetString(EUiStringId.Booth_Exhibitor_Label);
    }

    protected override void OnStart()
    {
        // Nothing
    }

    #endregion

    #region OpenMenu
    public void OpenCustomizationMenu(EInventoryTrayTab aTab, EBoothTheme boothTheme = EBoothTheme.None)
    {
        // The cellphone HUD stays hidden while the tray is open; CloseTrayButtonClicked shows it
        // again.
        HUDManager.Instance.HideHud(EScreen.HudCellphone);

        m_CustomizationMenu.SetActive(true);
        m_BaseMenu.SetActive(false);

        m_CurrentTab = aTab;
        FillRadialMenu();

        // If the radial menu is ready, notifications refresh now. Otherwise the refresh waits for
        // the Initialized event, and OnRadialMenuInitialized unsubscribes itself after one call.
        if (m_InventoryRadialMenu.IsInitialized)
        {
            Controller.RefreshFloorObjectNotification();
        }
        else
        {
            m_InventoryRadialMenu.Initialized += OnRadialMenuInitialized;
        }

        // Deselects any selected floor object and turns the editor's edit-mode event off while the
        // tray is open; CloseTrayButtonClicked turns it back on.
        ConventionEditorModule.Instance.UnselectCurrentObject(false);
        ConventionEditorModule.Instance.ToggleEditModeEvent(false);

        // A theme of None, Vip or Superfans keeps the remembered theme, so
        // OpenCustomizationMenu(Booth) reopens on the last chosen theme.
        if (boothTheme != EBoothTheme.None && boothTheme != EBoothTheme.Vip && boothTheme != EBoothTheme.Superfans)
        {
            m_CurrentBoothTheme = boothTheme;
        }

        // StartEditMode runs after this, so when edit mode was off the same-theme shortcut in
        // ThemeClicked does not block reloading the theme's booth list.
        if (m_CurrentTab == EInventoryTrayTab.Booth)
        {
            ThemeClicked(m_CurrentBoothTheme);
        }

        // Blocks the click orders that ConventionEditorModule lists for new-booth creation;
        // CloseTrayButtonClicked unblocks the same set.
        allalor.conman.input.InputManager.Instance.BlockClickDetectionOrders(ConventionEditorModule.Instance.BlockedSelectionOrdersWhenCreatingNewBooth);
        StartEditMode();
    }

    private void OnRadialMenuInitialized()
    {
        // Unregister event
        m_InventoryRadialMenu.Initialized -= OnRadialMenuInitialized;

        // In case we need to display the event
        Controller.RefreshFloorObjectNotification();
    }

    public void ExpandThemeArrowClicked()
    {
        if (mThemeListOpened)
        {
            CloseThemeList();
        }
        else
        {
            OpenThemeList();
        }

        mThemeListOpened = !mThemeListOpened;
    }

    private void OpenThemeList()
    {
    }

    private void CloseThemeList()
    {
    }

    private void StartEditMode()
    {
        EditMode = true;
        // Each call adds one subscription and StopEditMode removes one, so start and stop calls
        // need to pair up.
        ConventionNotificationManager.Instance.FloorObjectNotificationUpdated += Controller.RefreshFloorObjectNotification;
    }

    public void StopEditMode()
    {
        if (mThemeListOpened)
        {
            CloseThemeList();
        }

        HideDescriptionPopup();
        mThemeListOpened = false;

        m_CustomizationMenu.SetActive(false);
        m_BaseMenu.SetActive(true);

        EditMode = false;
        ConventionNotificationManager.Instance.FloorObjectNotificationUpdated -= Controller.RefreshFloorObjectNotification;
        Controller.RemoveListedFloorObjectNotification();
    }
    #endregion

    #region Scroll & Radial
    // Fill the radial menu to make sure events are registered
    private void FillRadialMenu()
    {
        // Since there is a bug with the radial menu. Register events here
        m_RadialMenuButtonList.ForEach(item =>
        {
            // Removing the handler before adding it keeps exactly one handler per button, even
            // though FillRadialMenu runs on every menu open.
            item.OnClick -= OnRadialMenuItemClicked;
            item.OnClick += OnRadialMenuItemClicked;
        });

        if (m_RadialMenuButtonList.Count > 0)
        {
            m_InventoryRadialMenu.ItemList = m_RadialMenuButtonList;
        }

        // Maps tabs to radial indices: Booth 0, Food 1, Trashcans 2, Toilets 3, Vip 4, Decoration
        // 5. Any other tab, such as None, leaves the scroll position unchanged.
        switch (m_CurrentTab)
        {
            case EInventoryTrayTab.Booth:
                m_InventoryRadialMenu.ScrollToImediate(0);
                break;
            case EInventoryTrayTab.Food:
                m_InventoryRadialMenu.ScrollToImediate(1);
                break;
            case EInventoryTrayTab.Trashcans:
                m_InventoryRadialMenu.ScrollToImediate(2);
                break;
            case EInventoryTrayTab.Toilets:
                m_InventoryRadialMenu.ScrollToImediate(3);
                break;
            case EInventoryTrayTab.Vip:
                m_InventoryRadialMenu.ScrollToImediate(4);
                break;
            case EInventoryTrayTab.Decoration:
                m_InventoryRadialMenu.ScrollToImediate(5);
                break;
        }
    }

    private void OnRadialMenuItemClicked(RadialMenuItem aOwner)
    {
        // The clicked button carries its target tab in an InventoryRadialButtonTabValue component,
        // so every radial item needs one.
        OpenTab(aOwner.GetComponent<InventoryRadialButtonTabValue>().m_TabToOpenWhenClicked);
        ConventionEditorModule.Instance.DisplayShowdownHudElement();
    }

    private void OpenTab(EInventoryTrayTab aTab)
    {
        Controller.RemoveListedFloorObjectNotification();
        m_CurrentTab = aTab;
        // Only the Booth tab shows the theme list and re-highlights the current theme's button.
        if (m_CurrentTab == EInventoryTrayTab.Booth)
        {
            m_ThemeListContainer.SetActive(true);
            CloseThemeList();
            RefreshTheme();
        }
        else
        {
            m_ThemeListContainer.SetActive(false);
        }

        ShowCurrentTabItemList();
        HideDescriptionPopup();
    }

    private void ShowCurrentTabItemList()
    {
        m_BaseMenu.SetActive(false);
        // Booth items are split by theme, so that tab reads GetBoothListForTheme; every other tab
        // reads GetItemListForTab, which reorders Decoration items first.
        var modelList = m_CurrentTab != EInventoryTrayTab.Booth ? mModel.GetItemListForTab(m_CurrentTab) : mModel.GetBoothListForTheme(m_CurrentBoothTheme);

        PreloadBooth(modelList);
    }

    private void LoadCorrectBoothList(EBoothTheme aBoothTheme)
    {
        var modelList = mModel.GetBoothListForTheme(aBoothTheme);
        PreloadBooth(modelList);
    }

    private void PreloadBooth(List<AbstractBooth> aList)
    {
        // With the tutorial enabled and the user level below 3, the scroll list holds just the
        // first entry of the list and dragging is disabled. Otherwise the whole list is populated
        // and previewed, with SetScrollListItemData as the callback.
        if (TutorialModule.Instance.Configuration.enabled && InventoryModule.Instance.UserLevel < 3)
        {
            Controller.ClearScrollList();
            Controller.AddItemToScrollList(aList[0]);
            ConventionComponent.Instance.PreloadPreview(aList[0], Controller.SetScrollListItemData);
            Controller.m_ItemScrollList.GetListComponent<IDragBehaviour>().Enabled = false;
        }
        else
        {
            Controller.PopulateScrollList(aList);
            ConventionComponent.Instance.PreloadPreviewList(aList, Controller.SetScrollListItemData);
        }
    }
    #endregion // Scroll & Radial

    #region ClickThemeButton
    public void ClickBasicTheme()
    {
        ThemeClicked(EBoothTheme.Exhibitor);
    }

    public void ClickFantasyTheme()
    {
        ThemeClicked(EBoothTheme.Fantasy);
    }

    public void ClickScifiTheme()
    {
        ThemeClicked(EBoothTheme.SciFi);
    }

    public void ClickHorrorTheme()
    {
        ThemeClicked(EBoothTheme.Horror);
    }

    public void ClickSupersTheme()
    {
        ThemeClicked(EBoothTheme.Supers);
    }

    private void ThemeClicked(EBoothTheme aBoothTheme)
    {
        // Re-clicking the selected theme while editing does nothing; before edit mode starts, the
        // same theme still reloads its list.
        if (EditMode && m_CurrentBoothTheme == aBoothTheme)
        {
            return;
        }

        Controller.RemoveListedFloorObjectNotification();
        // The old theme's button is unselected before m_CurrentBoothTheme changes, because both
        // animations are found through that field. For example, going from Horror to Fantasy
        // unselects the Horror entry, and RefreshTheme then selects Fantasy.
        m_ThemeButtonAnimatorList[(int)m_CurrentBoothTheme].Play("UI_ANIM_LevelEditorThemes_Unselected");
        m_CurrentBoothTheme = aBoothTheme;

        RefreshTheme();
        LoadCorrectBoothList(aBoothTheme);

        ConventionEditorModule.Instance.DisplayShowdownHudElement();
        HideDescriptionPopup();
        CloseThemeList();
    }

    private void RefreshTheme()
    {
        m_ThemeButtonAnimatorList[(int)m_CurrentBoothTheme].Play("UI_ANIM_LevelEditorThemes_Selected");
    }

    public void ShowCustomizationMenuClicked()
    {
        HUDManager.Instance.HideHud(EScreen.HudSuperfanDescription);
        OpenCustomizationMenu(m_CurrentTab);
        ConventionEditorModule.Instance.UnselectCurrentObject(false);
        ConventionEditorModule.Instance.ToggleEditModeEvent(false);
    }

    public void ShowHumanRessourceScreenClicked()
    {
        HUDManager.Instance.HideHud(EScreen.HudSuperfanDescription);
        // Closing the tray first unblocks input and stops edit mode before the human resources
        // menu opens.
        CloseTrayButtonClicked();
        ConventionEditorModule.Instance.UnselectCurrentObject(false);
        Controller.OpenHumanRessourceMenu();
    }

    public void CloseTrayButtonClicked()
    {
        // Undoes OpenCustomizationMenu: unblocks the same click orders, turns the editor's
        // edit-mode event back on, restores the cellphone HUD, then stops edit mode.
        allalor.conman.input.InputManager.Instance.UnblockClickDetectionOrders(ConventionEditorModule.Instance.BlockedSelectionOrdersWhenCreatingNewBooth);
        ConventionEditorModule.Instance.DisplayShowdownHudElement();
        ConventionEditorModule.Instance.ToggleEditModeEvent(true);
        HUDManager.Instance.ShowHud(EScreen.HudCellphone);
        StopEditMode();
    }
    #endregion // ClickThemeButton

    private void HideDescriptionPopup()
    {
        // The lookup repeats on each call until the controller is found, then the cached reference
        // is used.
        if (mItemDescriptionPopupHUDController == null)
        {
            EScreen hudItemDescriptionPopup = EScreen.HudItemDescriptionPopup;
            UIScreen itemDescriptionPopupUIScreen = HUDManager.Instance.GetHudScreen(hudItemDescriptionPopup);
            // As the controller's lookup: the popup HUD may not be displayed yet.
            if (itemDescriptionPopupUIScreen != null)
                mItemDescriptionPopupHUDController = itemDescriptionPopupUIScreen.gameObject.GetComponent<ItemDescriptionPopupHUDController>();
        }

        if (mItemDescriptionPopupHUDController != null)
        {
            mItemDescriptionPopupHUDController.HidePopup();
        }
    }

    public override bool ExecuteBackButton()
    {
        // Consumes the back button by closing the tray in edit mode; otherwise it returns false
        // and leaves the press unhandled.
        if (EditMode)
        {
            CloseTrayButtonClicked();
            return true;
        }
        return false;
    }
}
