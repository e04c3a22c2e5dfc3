/*
 * Drives the inventory tray HUD. It fills a virtual scroll list with booth templates for the
 * chosen tab or theme, turns presses and releases on those entries into drag events or a
 * description popup, and keeps notification badges in step with the active save state. CreateModel
 * subscribes to inventory and superfan events and ensures a human-resource notification record
 * exists in the save state; Destroy unsubscribes. Opening a tab preloads previews, then
 * SetScrollListItemData applies textures. RefreshFloorObjectNotification rebuilds three lookup
 * collections that the tab, theme and tray badge refreshes then read, while badge removals are
 * queued and sent in one batch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.garrarel.conman.booth.type;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(InventoryTrayHUDView))]
public class InventoryTrayHUDController : BaseController<InventoryTrayHUDModel, InventoryTrayHUDView>
{
    /// <summary>
    /// Each entry's Target is its item view, or null while no view exists for it, so the code here
    /// checks Target before touching a view.
    /// </summary>
    public VirtualScrollList m_ItemScrollList;
    /// <summary>
    /// Handed to every InventoryTrayEntry created in AddItemToScrollList.
    /// </summary>
    public RData m_ItemButtonRData;
    /// <summary>
    /// While set, PopulateScrollList starts a coroutine that makes each new button
    /// non-interactable; DisableTutorialHUDBlock clears it and turns the buttons back on.
    /// </summary>
    private bool mTutorialButtonLock;
    /// <summary>
    /// Looked up lazily in ItemButtonUp and kept once found.
    /// </summary>
    private ItemDescriptionPopupHUDController mItemDescriptionPopupHUDController;
    /// <summary>
    /// Found lazily through the list's VirtualScrollListConfig; ClearScrollList uses it to scroll
    /// back to the start.
    /// </summary>
    private HorizontalScrollBehaviour mHorizontalScrollBehaviour;
    /// <summary>
    /// Last list given to PopulateScrollList, kept by reference and compared against to skip
    /// rebuilding identical content.
    /// </summary>
    private List<AbstractBooth> mCurrentScrollListBoothContent = new List<AbstractBooth>();
    /// <summary>
    /// One reused yield instruction, so the polling coroutine does not allocate a new one each
    /// frame.
    /// </summary>
    private readonly WaitForEndOfFrame mWaitForEndOfFrame = new WaitForEndOfFrame();
    /// <summary>
    /// Booths with a floor-object notification, rebuilt by RefreshFloorObjectNotification;
    /// AddItemToScrollList and RefreshTrayFloorObjectNotification read it for per-entry badges.
    /// </summary>
    private readonly List<AbstractBooth> mNotifiedBoothList = new List<AbstractBooth>();
    private readonly Dictionary<EBoothType, List<AbstractBooth>> mNotifiedBoothListByType = new Dictionary<EBoothType, List<AbstractBooth>>();
    /// <summary>
    /// Only holds booths whose type is Generic.
    /// </summary>
    private readonly Dictionary<EBoothTheme, List<AbstractBooth>> mNotifiedBoothListByTheme = new Dictionary<EBoothTheme, List<AbstractBooth>>();
    /// <summary>
    /// Reference ids queued by RemoveFloorObjectNotification until
    /// RemoveListedFloorObjectNotification sends them.
    /// </summary>
    private readonly List<int> mNotificationToRemoveList = new List<int>();
    /// <summary>
    /// The same object sits in the save state's notification list, so changing its fields changes
    /// the saved record.
    /// </summary>
    private HumanResourceNotificationData mNotificationData;
    /// <summary>
    /// Last amount written to the floor-object label; it starts at 0, so a first call with 0 writes
    /// nothing.
    /// </summary>
    private int mCachedFloorObjectAmount;

    /// <summary>
    /// Raised by PressItemButton when the pressed item passes its quantity, level and VIP checks.
    /// </summary>
    public event Action<InventoryTrayEntryData> DragInventoryItem;

    /// <summary>
    /// Raised on a press the level requirement blocks, and after a release that shows the
    /// description popup.
    /// </summary>
    public event Action<InventoryTrayEntryData> StopDraggingItem;

    public string SelectedItemName { get; private set; }

    protected override void CreateModel()
    {
        AddModel<InventoryTrayHUDModel>();
        InventoryModule.Instance.ItemQuantityUpdated += OnItemQuantityUpdated;
        InventoryModule.Instance.StaffSlotUnlocked += AddHumanResourceNotification;
        SuperfanModule.Instance.SuperfanUnlocked += AddHumanResourceNotification;
        SuperfanModule.Instance.SuperfanRankedUp += AddHumanResourceNotification;
        // A save state without a notification list gets an empty one, so the lookup and Add below
        // always have a list.
        if (SaveModule.Instance.ActiveSaveState.NotificationDataList == null)
        {
            SaveModule.Instance.ActiveSaveState.NotificationDataList = new List<AbstractNotificationData>();
        }

        // When no human-resource record is found, a new one is created and added, so its flags
        // persist with the save.
        mNotificationData = SaveModule.Instance.ActiveSaveState.NotificationDataList.FindAs<AbstractNotificationData, HumanResourceNotificationData>();
        if (mNotificationData == null)
        {
            SaveModule.Instance.ActiveSaveState.NotificationDataList.Add(mNotificationData = new HumanResourceNotificationData());
        }

        // Restores the badge from the saved SlotUnlocked flag.
        View.HumanResourceNotification.SetActive(mNotificationData.SlotUnlocked);
    }

    protected override void Destroy()
    {
        // Either module may already be gone during teardown, so each group of unsubscriptions is
        // guarded; the early return below skips only the inventory ones.
        if (SuperfanModule.IsInstantiated)
        {
            SuperfanModule.Instance.SuperfanUnlocked -= AddHumanResourceNotification;
            SuperfanModule.Instance.SuperfanRankedUp -= AddHumanResourceNotification;
        }

        if (!InventoryModule.IsInstantiated)
        {
            return;
        }

        InventoryModule.Instance.ItemQuantityUpdated -= OnItemQuantityUpdated;
        InventoryModule.Instance.StaffSlotUnlocked -= AddHumanResourceNotification;
    }

    private void OnItemQuantityUpdated(int aItemId)
    {
        // Only a stackable entry whose referenceId matches counts; Find returns the first such
        // entry, and any other item id is ignored.
        IVirtualScrollItemMetaData expectedMetaData = m_ItemScrollList.GetMetaDataList().Find(metaData =>
        {
            AbstractBooth item = (metaData.Entry as InventoryTrayEntry).EntryData.AbstractBoothTemplate;
            return item.stackable && item.referenceId == aItemId;
        });
        if (expectedMetaData == null)
        {
            return;
        }

        InventoryTrayEntryData entryData = (expectedMetaData.Entry as InventoryTrayEntry).EntryData;
        // Quantity is stored on the entry data so a view created later shows the current count; an
        // existing view is refreshed at once.
        entryData.Quantity = InventoryModule.Instance.GetQuantityForInventoryItemId(aItemId);
        if (expectedMetaData.Target != null)
        {
            ((InventoryTrayItemView) expectedMetaData.Target).SetStackableAvailableOrNot();
        }
    }

    public void OpenCustomizationMenu(EInventoryTrayTab aTab, EBoothTheme aBoothTheme = EBoothTheme.None)
    {
        View.OpenCustomizationMenu(aTab, aBoothTheme);
        // The Booth tab lists by theme, every other tab by tab; PreloadPreviewList calls
        // SetScrollListItemData as its callback.
        List<AbstractBooth> templateList = (aTab != EInventoryTrayTab.Booth) ? Model.GetItemListForTab(aTab) : Model.GetBoothListForTheme(aBoothTheme);
        ConventionComponent.Instance.PreloadPreviewList(templateList, SetScrollListItemData);
    }

    public void CloseCustomizationMenu()
    {
        View.CloseTrayButtonClicked();
        // StopAllCoroutines also ends the tutorial button coroutine and a pending human-resources
        // preload.
        StopAllCoroutines();
    }

    public void OpenCustomizationMenu()
    {
        OpenCustomizationMenu(View.m_CurrentTab);
    }

    public void OpenHumanRessourceMenu()
    {
        StartCoroutine(PreloadHumanResourcesMenu());
    }

    private IEnumerator PreloadHumanResourcesMenu()
    {
        // Starts loading a fixed set of VIP, staff and superfan movie clip resources; the screen
        // is only shown after MultiRoutine has waited on all of them.
        List<Coroutine> rdataList = new List<Coroutine>
                                    {
                                        ResourceModule.Instance.Vip.GetMovieClipResource(EVip.BrandaWhite).Load(),
                                        ResourceModule.Instance.Vip.GetMovieClipResource(EVip.TiffanyGiselle).Load(),
                                        ResourceModule.Instance.Vip.GetMovieClipResource(EVip.StutterDawes).Load(),
                                        ResourceModule.Instance.Staff.GetMovieClipResource().Load(),
                                        ResourceModule.Instance.Superfan.GetMovieClipResource(ESuperfan.LordOfTheSeth, 0).Load(),
                                        ResourceModule.Instance.Superfan.GetMovieClipResource(ESuperfan.RustyPants, 0).Load(),
                                        ResourceModule.Instance.Superfan.GetMovieClipResource(ESuperfan.GlennSmeary, 0).Load()
                                    };
        yield return MultiRoutine.StartCoroutines(this, rdataList.ToArray());
        // PlayHumanRessourceAnimation runs as the show callback, receiving the shown screen.
        ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessource, PlayHumanRessourceAnimation);
    }

    public void PlayHumanRessourceAnimation(UIScreen aScreen)
    {
        aScreen.GetComponent<HumanRessourceController>().PlayInAnimation();
    }

    public void ClearScrollList()
    {
        // Highlights are removed first, while the entries and their views are still in the list.
        RemoveAllSelectedState();
        StopAllCoroutines();
        SelectedItemName = string.Empty;
        m_ItemScrollList.GetMetaDataList().ForEach(metaData =>
        {
            m_ItemScrollList.RemoveItem(metaData.Entry);
        });
        if (mHorizontalScrollBehaviour == null)
        {
            mHorizontalScrollBehaviour = m_ItemScrollList.GetComponent<VirtualScrollListConfig>().m_FunctionalitiesContainer.GetComponent<HorizontalScrollBehaviour>();
        }

        // Resets the scroll position so a refilled list starts at its first entry.
        mHorizontalScrollBehaviour.ScrollToPercent(0f);
    }

    public void PopulateScrollList(List<AbstractBooth> aItemButtonList)
    {
        // Rebuilding is skipped when both lists hold the same count and the same members; Except
        // compares as sets, so order and repeats are ignored. For [A,B] against [B,A], the counts
        // match and both Except results are empty, so it returns, unless the first item is a WALL
        // category, which always rebuilds. Two empty lists also return.
        if (aItemButtonList.Count == mCurrentScrollListBoothContent.Count &&
            aItemButtonList.Except(mCurrentScrollListBoothContent).ToList().Count <= 0 &&
            mCurrentScrollListBoothContent.Except(aItemButtonList).ToList().Count <= 0 &&
            (aItemButtonList.Count == 0 || (ECategoryType) aItemButtonList[0].boothType != ECategoryType.WALL))
        {
            return;
        }

        mCurrentScrollListBoothContent = aItemButtonList;

        // ClearScrollList stops coroutines, so the tutorial coroutine must be started after it,
        // not before.
        ClearScrollList();

        aItemButtonList.ForEach(AddItemToScrollList);
        if (mTutorialButtonLock)
        {
            StartCoroutine(DisableButtonListUponLoadingInventoryTray());
        }

        // Dragging the list only turns on with more than two entries: 2 items leaves it off, 3
        // turns it on.
        m_ItemScrollList.GetListComponent<IDragBehaviour>().Enabled = aItemButtonList.Count > 2;

        if (mHorizontalScrollBehaviour == null)
        {
            mHorizontalScrollBehaviour = m_ItemScrollList.GetComponent<VirtualScrollListConfig>().m_FunctionalitiesContainer.GetComponent<HorizontalScrollBehaviour>();
        }
    }

    public void AddItemToScrollList(AbstractBooth aBooth)
    {
        // Quantity is only read for stackable items; non-stackable ones keep 0.
        int quantity = 0;
        if (aBooth.stackable)
        {
            quantity = InventoryModule.Instance.GetQuantityForInventoryItemId(aBooth.referenceId);
        }

        // Do not show items that are out of time.
        if (!BoothIsAvailable(aBooth) && quantity == 0)
        {
            return;
        }

        InventoryTrayEntryData entryData;
        if (aBooth.stackable)
        {
            entryData = new InventoryTrayEntryData(aBooth, null, quantity, OnItemButtonPressed, OnItemButtonReleased);
        }
        else
        {
            entryData = new InventoryTrayEntryData(aBooth, null, OnItemButtonPressed, OnItemButtonReleased);
        }

        // The badge is 1 only if RefreshFloorObjectNotification has already put this booth in the
        // notified list.
        entryData.NotificationAmount = mNotifiedBoothList.Contains(aBooth) ? 1 : 0;
        InventoryTrayEntry entry = new InventoryTrayEntry(m_ItemButtonRData, entryData);
        m_ItemScrollList.AddItem(entry);
    }

    private static bool BoothIsAvailable(AbstractBooth aBoothItem)
    {
        // Available means enabled and the current time lies between the converted start and end
        // timestamps.
        return aBoothItem.enabled && TimeModule.Instance.IsWithinTimeRange(TimeModule.Instance.ToTimestamp(aBoothItem.availabilityStart), TimeModule.Instance.ToTimestamp(aBoothItem.availabilityEnd));
    }

    private IEnumerator DisableButtonListUponLoadingInventoryTray()
    {
        // Views appear over later frames, so this polls at the end of each frame, disables buttons
        // whose views exist and drops them from the pending list until none remain.
        List<IVirtualScrollItemMetaData> metaDataList = m_ItemScrollList.GetMetaDataList();

        while (true)
        {
            List<IVirtualScrollItemMetaData> readyList = metaDataList.FindAll(metaData => metaData.Target != null);
            readyList.ForEach(metaData =>
            {
                ((InventoryTrayItemView) metaData.Target).GetComponent<UnityEngine.UI.Button>().interactable = false;
            });
            metaDataList.RemoveRange(readyList);
            if (metaDataList.Count <= 0)
            {
                break;
            }

            // If some entry never gets a view, the loop keeps running until StopAllCoroutines ends
            // it.
            yield return mWaitForEndOfFrame;
        }
    }

    public void SetScrollListItemData()
    {
        m_ItemScrollList.GetMetaDataList().ForEach(metaData =>
        {
            InventoryTrayEntry entry = (InventoryTrayEntry) metaData.Entry;
            // Every entry gets its preview texture, or null if that RData has not loaded, so views
            // made later can use the entry data.
            RData itemButtonRdata = ResourceModule.Instance.Booth.GetBoothPreviewRData(entry.EntryData.AbstractBoothTemplate.referenceString);
            Texture2D itemButtonTexture = !itemButtonRdata.IsLoaded ? null : itemButtonRdata.target as Texture2D;
            entry.EntryData.Texture = itemButtonTexture;

            // Entries without a view stop here; only existing views get the texture and this
            // controller.
            if (metaData.Target == null)
            {
                return;
            }

            InventoryTrayItemView entryView = (InventoryTrayItemView) metaData.Target;
            if (itemButtonTexture != null)
            {
                entryView.SetItemTexture(itemButtonTexture);
            }

            entryView.SetInventoryController(this);
        });
    }

    public void EnableTutorialHUDBlock()
    {
        mTutorialButtonLock = true;
    }

    public void DisableTutorialHUDBlock()
    {
        mTutorialButtonLock = false;

        // If the list is not ready, only the flag changes; otherwise each existing view's button
        // is made interactable again.
        if (!m_ItemScrollList.IsReady)
        {
            return;
        }

        for (int i = 0; i < m_ItemScrollList.Count; i++)
        {
            InventoryTrayItemView item = m_ItemScrollList.GetItemAt(i).Target as InventoryTrayItemView;
            if (item && item.gameObject)
            {
                item.gameObject.GetComponent<UnityEngine.UI.Button>().interactable = true;
            }
        }
    }

    private void RemoveAllSelectedState()
    {
        for (int i = 0; i < m_ItemScrollList.Count; i++)
        {
            // Entries without a view are skipped, since there is no button to unselect.
            InventoryTrayItemView item = m_ItemScrollList.GetItemAt(i).Target as InventoryTrayItemView;
            if (item)
            {
                item.UnselectButton();
            }
        }
    }

    private void OnItemButtonPressed(IVirtualScrollItemMetaData aItemMetaData)
    {
        PressItemButton((InventoryTrayEntryData) aItemMetaData.Data);
    }

    private void OnItemButtonReleased(IVirtualScrollItemMetaData aItemMetaData)
    {
        InventoryTrayEntryData data = (InventoryTrayEntryData) aItemMetaData.Data;

        // Releasing the already selected item does nothing. Selection is matched by Name, so two
        // templates sharing a name count as the same item.
        if (SelectedItemName == data.AbstractBoothTemplate.Name)
        {
            return;
        }

        RemoveAllSelectedState();
        ItemButtonUp(data);
        SelectedItemName = data.AbstractBoothTemplate.Name;
    }

    /// <summary>
    /// Stackable items drag only with quantity above 0 and enough level, and otherwise raise
    /// nothing. Non-stackable items below the level requirement raise StopDraggingItem instead.
    /// </summary>
    public void PressItemButton(InventoryTrayEntryData aItemData)
    {
        AbstractBooth item = aItemData.AbstractBoothTemplate;

        if (item.stackable)
        {
            if (aItemData.Quantity > 0 && InventoryModule.Instance.UserLevel >= item.levelRequirement)
            {
                RaiseDragInventoryItem(aItemData);
            }
        }
        else
        {
            if (aItemData.AbstractBoothTemplate.levelRequirement <= InventoryModule.Instance.UserLevel)
            {
                // Prevent Dragging vip booth if Vip Claim is not allowed.
                if ((EBoothType) aItemData.AbstractBoothTemplate.boothType == EBoothType.Vip)
                {
                    // A VIP booth drags only while fewer VIP booths are placed than allowed:
                    // allowed 2 with 2 placed blocks it, with 1 placed it drags.
                    if (VipModule.Instance.ConcurrentBoothsAllowed > ConventionEditorModule.Instance.VipBoothCount)
                    {
                        RaiseDragInventoryItem(aItemData);
                    }
                }
                else
                {
                    RaiseDragInventoryItem(aItemData);
                }
            }
            else
            {
                if (StopDraggingItem != null)
                {
                    StopDraggingItem(aItemData);
                }
            }
        }
    }

    public void ItemButtonUp(InventoryTrayEntryData aItemData)
    {
        // The editor module is notified before the popup lookup, so it runs even when no popup is
        // found.
        ConventionEditorModule.Instance.ObjectSelectedInEditorMenu();
        if (mItemDescriptionPopupHUDController == null)
        {
            UIScreen ItemPopup = HUDManager.Instance.GetHudScreen(EScreen.HudItemDescriptionPopup);
            if (ItemPopup != null)
            {
                mItemDescriptionPopupHUDController = ItemPopup.gameObject.GetComponent<ItemDescriptionPopupHUDController>();
            }
        }

        // Without the popup screen it returns early, so StopDraggingItem is not raised.
        if (mItemDescriptionPopupHUDController == null)
        {
            return;
        }

        AbstractBooth template = aItemData.AbstractBoothTemplate;
        mItemDescriptionPopupHUDController.DisplayPopup(template);
        if (StopDraggingItem != null)
        {
            StopDraggingItem(aItemData);
        }
    }

    private void RaiseDragInventoryItem(InventoryTrayEntryData aItemData)
    {
        // Guards against raising the event when it has no subscribers.
        if (DragInventoryItem != null)
        {
            DragInventoryItem(aItemData);
        }
    }

    public bool IsBuildingPanelOpened()
    {
        // Reports the view's edit-mode flag as whether the building panel is open.
        return View.EditMode;
    }

    public void CloseLevelEditor()
    {
        View.StopEditMode();
    }

    public void ShowFloorObjectNotificationIcon()
    {
        // The icon is only toggled when its state actually changes.
        if (!View.FloorObjectNotification.activeSelf)
        {
            View.FloorObjectNotification.SetActive(true);
        }
    }

    public void SetFloorObjectNotificationAmount(int aAmount)
    {
        // Unchanged amounts return early, so the label text is only written on a real change.
        if (mCachedFloorObjectAmount == aAmount)
        {
            return;
        }

        // Without a Text child the amount is still cached, so the label is not retried for that
        // same amount.
        UnityEngine.UI.Text floorObjectNotificationMesh = View.FloorObjectNotification.GetComponentInChildren<UnityEngine.UI.Text>();
        if (floorObjectNotificationMesh != null)
        {
            floorObjectNotificationMesh.text = aAmount.ToString();
        }

        mCachedFloorObjectAmount = aAmount;
    }

    public void HideFloorObjectNotificationIcon()
    {
        if (View.FloorObjectNotification.activeSelf)
        {
            View.FloorObjectNotification.SetActive(false);
        }
    }

    public void RefreshFloorObjectNotification()
    {
        // The three lookups are cleared and refilled from every template, so badges reflect only
        // the notifications now in the save state.
        List<AbstractBooth> templateList = TemplateManager.Instance.GetTemplateListByType<AbstractBooth>();

        mNotifiedBoothList.Clear();
        mNotifiedBoothListByType.Clear();
        mNotifiedBoothListByTheme.Clear();
        SaveModule.Instance.ActiveSaveState.NotificationDataList.ForEach(data =>
        {
            // Only floor-object notification entries count; other notification types are skipped.
            FloorObjectNotificationData floorObjectData = data as FloorObjectNotificationData;
            if (floorObjectData == null)
            {
                return;
            }

            // Each notification adds its booth once to the flat list and once to its type's list;
            // the theme list follows only for Generic booths.
            AbstractBooth booth = templateList.Find(item => item.referenceId == floorObjectData.ReferenceIdentifier);
            mNotifiedBoothList.Add(booth);

            EBoothType type = (EBoothType) booth.boothType;
            if (mNotifiedBoothListByType.ContainsKey(type))
            {
                mNotifiedBoothListByType[type].Add(booth);
            }
            else
            {
                mNotifiedBoothListByType.Add(type, new List<AbstractBooth> {booth});
            }

            if (type != EBoothType.Generic)
            {
                return;
            }

            EBoothTheme theme = (EBoothTheme) booth.boothTheme;
            if (mNotifiedBoothListByTheme.ContainsKey(theme))
            {
                mNotifiedBoothListByTheme[theme].Add(booth);
            }
            else
            {
                mNotifiedBoothListByTheme.Add(theme, new List<AbstractBooth> {booth});
            }
        });

        // The tab, theme and tray refreshes run only after all three lookups are filled, since
        // they read them.
        RefreshTabFloorObjectNotification();
        RefreshThemeFloorObjectNotification();
        RefreshTrayFloorObjectNotification();
    }

    private void RefreshTabFloorObjectNotification()
    {
        // Each radial icon maps its tab to a booth type and shows the number of notified booths of
        // that type; a type with none hides the icon.
        View.m_InventoryRadialMenu.RadialMenuItemIconList.ForEach(icon =>
        {
            InventoryRadialMenuItemIcon typedIcon = (InventoryRadialMenuItemIcon) icon;
            InventoryRadialButtonTabValue value = icon.m_Owner.GetComponent<InventoryRadialButtonTabValue>();
            EBoothType type = value.m_TabToOpenWhenClicked.GetBoothType();
            if (!mNotifiedBoothListByType.ContainsKey(type))
            {
                typedIcon.NotificationIcon.SetActive(false);
                return;
            }

            typedIcon.NotificationIcon.SetActive(true);
            Text floorObjectTabNotificationMesh = typedIcon.NotificationIcon.GetComponentInChildren<Text>();
            if (floorObjectTabNotificationMesh != null)
            {
                floorObjectTabNotificationMesh.text = mNotifiedBoothListByType[type].Count.ToString();
            }
        });
    }

    private void RefreshThemeFloorObjectNotification()
    {
        // All five theme badges are hidden first, so a theme that lost its notifications goes
        // dark; themes outside the five cases below stay hidden.
        View.ExhibitorFloorObjectNotification.SetActive(false);
        View.FantasyFloorObjectNotification.SetActive(false);
        View.SciFiFloorObjectNotification.SetActive(false);
        View.HorrorFloorObjectNotification.SetActive(false);
        View.HeroesFloorObjectNotification.SetActive(false);
        mNotifiedBoothListByTheme.ForEachExt(keyValuePair =>
        {
            Text themeMesh;
            switch (keyValuePair.Key)
            {
                case EBoothTheme.Exhibitor:
                    View.ExhibitorFloorObjectNotification.SetActive(true);
                    themeMesh = View.ExhibitorFloorObjectNotification.GetComponentInChildren<Text>();
                    if (themeMesh != null)
                    {
                        themeMesh.text = keyValuePair.Value.Count.ToString();
                    }

                    break;
                case EBoothTheme.Fantasy:
                    View.FantasyFloorObjectNotification.SetActive(true);
                    themeMesh = View.FantasyFloorObjectNotification.GetComponentInChildren<Text>();
                    if (themeMesh != null)
                    {
                        themeMesh.text = keyValuePair.Value.Count.ToString();
                    }

                    break;
                case EBoothTheme.SciFi:
                    View.SciFiFloorObjectNotification.SetActive(true);
                    themeMesh = View.SciFiFloorObjectNotification.GetComponentInChildren<Text>();
                    if (themeMesh != null)
                    {
                        themeMesh.text = keyValuePair.Value.Count.ToString();
                    }

                    break;
                case EBoothTheme.Horror:
                    View.HorrorFloorObjectNotification.SetActive(true);
                    themeMesh = View.HorrorFloorObjectNotification.GetComponentInChildren<Text>();
                    if (themeMesh != null)
                    {
                        themeMesh.text = keyValuePair.Value.Count.ToString();
                    }

                    break;
                // The Supers theme drives the Heroes badge object.
                case EBoothTheme.Supers:
                    View.HeroesFloorObjectNotification.SetActive(true);
                    themeMesh = View.HeroesFloorObjectNotification.GetComponentInChildren<Text>();
                    if (themeMesh != null)
                    {
                        themeMesh.text = keyValuePair.Value.Count.ToString();
                    }

                    break;
            }
        });
    }

    public void RefreshTrayFloorObjectNotification()
    {
        List<IVirtualScrollItemMetaData> entryList = m_ItemScrollList.GetMetaDataList();
        // Entry data is updated even without a view, so a view created later reads the right badge
        // amount.
        entryList.ForEach(metaData =>
        {
            InventoryTrayEntryData entryData = ((InventoryTrayEntry) metaData.Entry).EntryData;
            InventoryTrayItemView itemView = (InventoryTrayItemView) metaData.Target;

            if (!mNotifiedBoothList.Contains(entryData.AbstractBoothTemplate))
            {
                entryData.NotificationAmount = 0;
                if (itemView != null)
                {
                    itemView.FloorObjectNotification.SetActive(false);
                }

                return;
            }

            entryData.NotificationAmount = 1;
            if (itemView == null)
            {
                return;
            }

            itemView.FloorObjectNotification.SetActive(true);
            Text floorObjectNotificationMesh = itemView.FloorObjectNotification.GetComponentInChildren<Text>();
            if (floorObjectNotificationMesh != null)
            {
                // Tray entries show a fixed "1", one badge per booth, unlike the counted tab and
                // theme badges.
                floorObjectNotificationMesh.text = "1";
            }
        });
    }

    public void RemoveFloorObjectNotification(int aReferenceId)
    {
        // Nothing is removed until RemoveListedFloorObjectNotification sends the queued ids.
        mNotificationToRemoveList.Add(aReferenceId);
    }

    public void RemoveListedFloorObjectNotification()
    {
        // An empty queue sends nothing; otherwise all queued ids go to the notification manager in
        // one call and the queue is cleared.
        if (mNotificationToRemoveList.Count <= 0)
        {
            return;
        }

        ConventionNotificationManager.Instance.RemoveFloorObjectNotification(mNotificationToRemoveList);
        mNotificationToRemoveList.Clear();
    }

    public void AddHumanResourceNotification()
    {
        // Sets the persisted flag and shows the badge together, so a reload via CreateModel
        // restores it.
        mNotificationData.SlotUnlocked = true;
        View.HumanResourceNotification.SetActive(true);
    }

    public void AddHumanResourceNotification(Superfan aSuperfan)
    {
        // Counts each superfan event, then raises the same badge as a slot unlock.
        mNotificationData.SuperfanCount++;
        AddHumanResourceNotification();
    }

    public void RemoveHumanResourceNotification()
    {
        // Clears both saved fields and hides the badge, so the next load starts with no
        // human-resource notification.
        mNotificationData.SlotUnlocked = false;
        mNotificationData.SuperfanCount = 0;
        View.HumanResourceNotification.SetActive(false);
    }
}
