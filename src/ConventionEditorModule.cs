/*
 * Runs the convention floor editor: creating booths dragged up out of the inventory tray, and
 * selecting, moving, rotating, buying, selling, rushing and repairing floor objects. A tray drag
 * arms a template, HandleOnMouseMove starts SetNewItemToAdd, and AddNewConventionObject selects
 * the result and blocks other clicks. MoveConventionObject clamps each drag to the grid, and a
 * touch release opens the edition menu, whose buttons route to the handlers. Every edit ends
 * through validation, cancel with EndConventionObjectEdition, or RemoveConventionObject, each of
 * which must lift the click blocks. Save events write or rebuild the layout, and selected objects
 * get tinted selection materials.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.convention.level;
using com.garrarel.conman.reward.type;
using allalor.conman.input;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

public class ConventionEditorModule : AbstractModule<ConventionEditorModule>
{
    #region ENUM
    /// <summary>
    /// Records which placement tint was last written to the selection materials; None stands for
    /// the plain selection tint.
    /// </summary>
    public enum EFloorObjectPlacementState : byte
    {
        None,
        Valid,
        Invalid
    }
    #endregion
    
    #region CONSTS
    /// <summary>
    /// Name of the colour property written on every cached selection material when the placement
    /// tint changes.
    /// </summary>
    private const string SelectionShaderColorKey = "_SelectionColor";
    private static readonly Color ValidPlacementColor = Color.green;
    private static readonly Color InvalidPlacementColor = Color.red;
    private static readonly Color SelectionColor = Color.white;
    #endregion

    #region Public Events
    public event System.Action ToggleDescriptionPanelDelegate;
    public event System.Action DisplayShowdownHudElementDelegate;
    /// <summary>
    /// Raised by ToggleEditModeEvent: with false when a drag starts in MoveConventionObject, and
    /// with true when a floor object is clicked or a drag ends on touch up.
    /// </summary>
    public event System.Action<bool> ToggleEditModeEventDelegate;
    /// <summary>
    /// Raised when an object joins the convention: at once for a bought object without
    /// construction, or from HandleOnConventionObjectBuilt once its construction ends.
    /// </summary>
    public event System.Action<ConventionFloorObject> AddObjectToConvention;
    public event System.Action<ConventionFloorObject> ObjectWasRepaired;
    public event System.Action SelectInventoryTrayConventionObject;
    /// <summary>
    /// Receives the controller of the object losing the selection, both when switching selection
    /// and when an edit ends.
    /// </summary>
    public event System.Action<BoothController> UnselectConventionFloorObject;
    /// <summary>
    /// Carries the reference id of each object newly created from the tray.
    /// </summary>
    public event System.Action<int> ConventionFloorItemCreated;
    /// <summary>
    /// FloorExpanding and FloorExpansionCanceled only relay PrepareFloorExpansion and
    /// CancelFloorExpansion; FloorExpanded fires after the purchased expansion count has grown.
    /// </summary>
    public event System.Action FloorExpanding;
    public event System.Action FloorExpanded;
    public event System.Action FloorExpansionCanceled;
    #endregion


    #region Inspector Properties
    /// <summary>
    /// Sizes are in grid tiles; the initial size, maximum and step are overwritten from the
    /// convention configuration after a template update.
    /// </summary>
    [Header("Convention Size")]
    public int m_InitialGridSize = 40;

    public int m_MaximumGridSize = 160;
    /// <summary>
    /// Tiles added to the playable grid per purchased expansion.
    /// </summary>
    public int m_ExpandIncrease = 4;
    /// <summary>
    /// Copied into each floor object's LerpSpeed when it is created or loaded.
    /// </summary>
    public int m_LerpSpeed = 20;

    /// <summary>
    /// Both depths are taken from the active convention skin at launch and added around the
    /// playable grid in TotalFloorSize.
    /// </summary>
    public int InnerSafeZoneDepth;
    public int OuterSafeZoneDepth;
    public int m_TileSpaceAtWall;

    /// <summary>
    /// Arrow prefab shown under the selected object; it is instantiated once on first use and then
    /// reparented to each selection.
    /// </summary>
    public RData m_SelectionFloorArrowRdata;

    // Floor object first selection shader
    public RData SelectionShaderRData;

    /// <summary>
    /// Set when a new object is created and cleared when an edit ends, when a new object is
    /// removed, or when a touch is released with nothing selected.
    /// </summary>
    [HideInInspector]
    public bool BlockConventionFloorObjectSelection;

    // Touch exception
    [HideInInspector]
    public List<EInputSelectionOrder> BlockedSelectionOrdersWhenCreatingNewBooth = new List<EInputSelectionOrder>()
    {
        EInputSelectionOrder.Alien,
        EInputSelectionOrder.Attendant,
        EInputSelectionOrder.Staff,
        EInputSelectionOrder.Wray,
        EInputSelectionOrder.Critter,
        EInputSelectionOrder.Doober,
        EInputSelectionOrder.Jerry,
        EInputSelectionOrder.Karen,
        EInputSelectionOrder.RewardBubble,
        EInputSelectionOrder.Superfan,
        EInputSelectionOrder.Troublemaker
    };
    
    /// <summary>
    /// The booth-type click orders are blocked in AddNewConventionObject alongside the other list;
    /// only HandleOnTouchInputReleased with nothing selected and
    /// OnFloorObjectEditionMenuButtonClick unblock them.
    /// </summary>
    [HideInInspector]
    public List<EInputSelectionOrder> BlockedSelectionOrdersWhenCreatingMovingBooth = new List<EInputSelectionOrder>()
    {
        EInputSelectionOrder.Booth,
        EInputSelectionOrder.InteractableBooth,
        EInputSelectionOrder.Facility
    };
    #endregion

    #region Privates
    /// <summary>
    /// Read on each use, so a later screen resize updates it.
    /// </summary>
    private float mDragZoneBottom => Screen.height / 3f;

    /// <summary>
    /// Every floor object in the convention, including a new one from the moment it is created and
    /// before it is bought; saving writes the entries in this order.
    /// </summary>
    private readonly List<ConventionFloorObject> mConventionFloorObjectList = new List<ConventionFloorObject>();

    // Convention Floor Item Conrtoller
    private ConventionController mConventionControllerInstance;

    // First Convention item Selection
    private bool mFirstDragOnConventionForObject = true;

    // Managers
    private allalor.conman.input.InputManager mInputManagerInstance;

    // Menus
    private HUDManager mHUDManagerInstance;
    /// <summary>
    /// Parent of all floor objects. Like the controller and the grid, it is set once, and later
    /// calls to its setter are ignored while it is assigned.
    /// </summary>
    private GameObject mBoothContainerInstance;

    private FloorObjectArrowScaler mFloorArrowObjectInstance;
    private UIScreen mItemDescriptionPopupHUDInstance;
    private FloorObjectEditionMenuController mFloorObjectEditionMenuInstance;
    /// <summary>
    /// Loaded once in OnModuleReady and given to every selection material copy.
    /// </summary>
    private Shader mSelectionShaderInstance;

    /// <summary>
    /// Maps each tinted renderer to its original shared materials; an entry is added when the
    /// selection shader is applied and removed when the originals are restored.
    /// </summary>
    private readonly Dictionary<Renderer, Material[]> mSelectionRendererToMaterialMap = new Dictionary<Renderer, Material[]>();
    /// <summary>
    /// Maps each original material to its tinted copy; entries stay after deselection and are
    /// reused the next time the same original material is selected.
    /// </summary>
    private readonly Dictionary<Material, Material> mSelectionOldToNewMaterialMap = new Dictionary<Material, Material>();

    /// <summary>
    /// Counts VIP booths other than the Wray booth; it rises on purchase and on load and falls when
    /// a placed VIP booth is removed.
    /// </summary>
    private int mVipBoothInConvention;
    /// <summary>
    /// Counts only built garbage bins; HandleOnSellItemClicked refuses to sell a bin while this is
    /// 1.
    /// </summary>
    public int GarbageBinsCount { get; private set; }
    public int DecorationsCount { get; private set; }
    public int VipBoothCount { get { return mVipBoothInConvention; } }
    
    // Selected Object
    private ConventionFloorObject mSelectedObject;

    public ConventionFloorObject SelectedObject
    {
        get { return mSelectedObject; }
        // Ignored entirely while selection is blocked, which is how a new object being placed
        // keeps focus. The previous object loses its shader, collision hook and selection before
        // the new one is assigned.
        private set
        {
            if (BlockConventionFloorObjectSelection)
                return;

            if (mSelectedObject != null)
            {
                // Shader removal reads the renderers of the outgoing object, so it must run while
                // mSelectedObject still refers to it.
                RemoveSelectionShaderOnConventionObject();
                mSelectedObject.OnCollisionChanged -= OnSelectedObjectCollisionChanged;
                mSelectedObject.UnSelect();
            }
            
            mSelectedObject = value;
            
            if (mSelectedObject != null)
            {
                ApplySelectionShaderOnSelectedObject();
            }
            
            // Clearing the selection leaves LastSelectedObject on the previous object.
            if (mSelectedObject == null)
                return;

            // Only a non-null selection is recorded, so LastSelectedObject always refers to an
            // object that was actually selected.
            LastSelectedObject = mSelectedObject;
            mSelectedObject.Select();
            mSelectedObject.OnCollisionChanged += OnSelectedObjectCollisionChanged;
        }
    }

    // Placement Management
    private AbstractBooth mNewConventionObjectToAdd;

    /// <summary>
    /// Guards against starting a second creation while one is loading; it is reset when a tray drag
    /// starts or stops and after the new object is added.
    /// </summary>
    private bool mAddingNewConventionObject;

    /// <summary>
    /// Square size including both safe zones. Example: grid 40 with depths 2 and 3 gives (45, 45).
    /// </summary>
    public Vector2 GridSize { get { return TotalFloorSize * Vector2.one; } }

    // Vector start values to reset on first placement cancellation
    private Vector2 mObjectStartingPositionOnGrid;
    /// <summary>
    /// The start values are captured at edit start and captured again on purchase, so a later
    /// cancel returns the object to the bought spot rather than to the drop point.
    /// </summary>
    private Vector3 mObjectStartingPositionInWorld;
    private byte mObjectStartingRotation;

    /// <summary>
    /// True from AddNewConventionObject until the object is bought. While it is true, unselecting
    /// deletes the object, touch up keeps the drag state, and clicks on other objects are ignored.
    /// </summary>
    private bool mSelectedObjectIsNew;
    /// <summary>
    /// Set on the first move of a drag, so the HUD hiding and the touch-up hook run once per drag;
    /// cleared on touch up and at convention launch.
    /// </summary>
    private bool mButtonHeldDown;
    private bool mEditionMenuAlreadyHooked;
    /// <summary>
    /// Reset when an object is clicked and set by every move or rotation, so
    /// ValidateConventionObjectEdition saves only when the layout changed.
    /// </summary>
    private bool mSelectedObjectHasMoved;

    /// <summary>
    /// The selection order the new object had before it was raised to MovingAsset.
    /// </summary>
    private EInputSelectionOrder mOldSelectionOrder;

    /// <summary>
    /// Both template lists are built lazily on first read and then kept for the session.
    /// </summary>
    private List<AbstractBooth> mUnlockableBoothTemplateList;
    private List<VipBooth> mVipBoothTemplateList;

    private WrayBoothController mWrayBooth;

    public WrayBoothController WrayBooth
    {
        get
        {
            // Cached after the first hit; the scan only repeats while no matching booth exists.
            if (mWrayBooth)
                return mWrayBooth;

            for (int i = 0, iCount = ConventionFloorObjectList.Count; i < iCount; i++)
            {
                ConventionFloorObject conventionFloorObject = ConventionFloorObjectList[i];
                WrayBoothController wray = conventionFloorObject.GetComponent<WrayBoothController>();
                if (wray == null)
                    continue;

                // Only the booth with the Wray reference id counts; other objects with the same
                // controller type are skipped.
                if (wray.Template.referenceId != BoothController.WrayBoothReferenceId)
                    continue;
                
                mWrayBooth = wray;
                break;
            }

            return mWrayBooth;
        }
    }
    
    /// <summary>
    /// The last non-null selection, kept after the selection is cleared.
    /// </summary>
    public ConventionFloorObject LastSelectedObject { get; private set; }
    
    #region Size & Depth
    /// <summary>
    /// Read from the save, written back on saving, and incremented by ExpandConvention.
    /// </summary>
    public int NumberOfPurchasedExpands { get; private set; }

    /// <summary>
    /// Example with defaults: 3 purchased expands of 4 tiles give 12, so CurrentGridSize is 40 + 12
    /// = 52, and TotalFloorSize adds both safe zone depths on top.
    /// </summary>
    private int CurrentExpandSize { get { return NumberOfPurchasedExpands * m_ExpandIncrease; } }
    private int SafeZoneSize { get { return InnerSafeZoneDepth + OuterSafeZoneDepth; } }
    public int CurrentGridSize { get { return m_InitialGridSize + CurrentExpandSize; } }
    public int TotalFloorSize { get { return CurrentGridSize + SafeZoneSize; } }
    #endregion

    public bool FirstDragOnConventionForObject
    {
        // True only while a selected object is still being dragged for the first time and has not
        // been placed.
        get { return SelectedObject != null && mFirstDragOnConventionForObject && !SelectedObject.IsObjectPlaced; }
        private set { mFirstDragOnConventionForObject = value; }
    }

    public bool IsInBuildingMode { get; private set; }

    /// <summary>
    /// Reads the edition menu, so it needs a menu reference; StartConventionObjectEdition clears
    /// that reference until the menu loads again.
    /// </summary>
    public EditModeState CurrentEditorState { get { return mFloorObjectEditionMenuInstance.CurrentEditorState; } }

    public InventoryTrayHUDController InventoryTrayHUD { get; private set; }
    public LevelEditorGrid LevelEditorGridInstance { get; private set; }
    /// <summary>
    /// Written only by the three placement colour methods below, and read by HandleOnTouchUp to
    /// clear a valid tint.
    /// </summary>
    public EFloorObjectPlacementState CurrentFloorObjectPlacementState;

    public List<ConventionFloorObject> ConventionFloorObjectList { get { return mConventionFloorObjectList; } }
    /// <summary>
    /// Set at launch and on each expansion: just outside the outer safe zone, at half the grid
    /// minus 2.5. Example: grid 40 and outer depth 3 give (-3, 0, 17.5).
    /// </summary>
    public Vector3 EntranceDoorPosition { get; private set; }

    public Vector3 ExitDoorPosition
    {
        // Recomputed on each read: x at the grid centre, z 25 beyond the outer safe zone. Example:
        // grid 40 and outer depth 3 give (20, 0, -28).
        get { return new Vector3(CurrentGridSize / 2f, 0, -OuterSafeZoneDepth - 25f); }
    }
    /// <summary>
    /// Only compares the playable grid, not the safe zones; an expansion may still overshoot the
    /// maximum when the increase does not divide the gap.
    /// </summary>
    public bool CanExpandConvention { get { return m_MaximumGridSize > CurrentGridSize; } }

    private List<AbstractBooth> UnlockableBoothTemplateList
    {
        get
        {
            // Built once per session, at the first OnLevelChanged, and trimmed there as templates
            // unlock, so it holds the booths of the new level and above.
            return mUnlockableBoothTemplateList ??= MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<AbstractBooth>()
                .FindAll(template => template.enabled && !template.stackable && template.referenceId != BoothController.WrayBoothReferenceId && template.levelRequirement >= MonoSingleton<InventoryModule>.Instance.UserLevel);
        }
    }

    /// <summary>
    /// Enabled VIP templates, built once on first read; OnLevelChanged announces all of them.
    /// </summary>
    private List<VipBooth> VipBoothTemplateList => mVipBoothTemplateList ??= MonoSingleton<TemplateManager>.Instance.GetTemplateList<VipBooth>().FindAll(template => template.enabled);
    #endregion

    #region Module Lifecycle
    /// <summary>
    /// Every subscription made here is undone in Destroy. The shader is fetched first so that even
    /// the first selected object can be tinted.
    /// </summary>
    protected override void OnModuleReady()
    {
        FetchRequiredShaders();

        mHUDManagerInstance = MonoSingleton<HUDManager>.Instance;
        mInputManagerInstance = MonoSingleton<allalor.conman.input.InputManager>.Instance;
        mInputManagerInstance.OnMove += HandleOnMouseMove;

        MonoSingleton<ConventionModule>.Instance.ConventionLaunched += ConventionLaunched;
        MonoSingleton<SaveModule>.Instance.SaveStateLoading += OnSaveStateLoading;
        MonoSingleton<SaveModule>.Instance.SaveStateSaving += OnSaveStateSaving;

        MonoSingleton<CombatModule>.Instance.CombatEnded += OnCombatEnded;

        MonoSingleton<InventoryModule>.Instance.LevelChanged += OnLevelChanged;
        
        // Choosing an object in the tray blocks the new-booth click orders until the placement
        // ends through buy, cancel, end of edit or end of combat.
        SelectInventoryTrayConventionObject += BlockBoothSelectionOrders;
    }
    protected override void OnTemplateFilesUpdated()
    {
        // Deferred by one call so the convention configuration is read after the template update
        // has been applied.
        MonoSingleton<ApplicationManager>.Instance.DelayCall(UpdateConventionGrid, 1);
    }
    
    /// <summary>
    /// Overwrites the inspector defaults. NumberOfPurchasedExpands is kept, so CurrentGridSize is
    /// recomputed from the new base and step.
    /// </summary>
    private void UpdateConventionGrid()
    {
        m_InitialGridSize = MonoSingleton<ConventionModule>.Instance.Configuration.initialGridSize;
        m_MaximumGridSize = MonoSingleton<ConventionModule>.Instance.Configuration.maximumGridSize;
        m_ExpandIncrease = MonoSingleton<ConventionModule>.Instance.Configuration.expansionSize;
    }

    protected override void OnSaveStateUnloaded()
    {
    }
    
    /// <summary>
    /// Every frame, while an unbuilt object is selected and the menu is loaded, the accept button
    /// is enabled only when the object overlaps nothing.
    /// </summary>
    private void Update()
    {
        if (SelectedObject != null && !SelectedObject.IsBuilt && mFloorObjectEditionMenuInstance != null)
        {
            mFloorObjectEditionMenuInstance.ToggleAcceptButton(!SelectedObject.IsCollidingWithOtherObject);
        }
    }

    /// <summary>
    /// Resets the edit flags and the door for a new convention; the floor object list, counters and
    /// subscriptions are left as they are.
    /// </summary>
    private void ConventionLaunched()
    {
        InnerSafeZoneDepth = MonoSingleton<ConventionModule>.Instance.ActiveConventionSkin.InnerWallSafeZone;
        OuterSafeZoneDepth = MonoSingleton<ConventionModule>.Instance.ActiveConventionSkin.OuterWallSafeZone;

        // Depends on the safe zone depths set just above; ExpandConvention recomputes it the same
        // way when the grid grows.
        EntranceDoorPosition = new Vector3(-OuterSafeZoneDepth, 0, CurrentGridSize / 2f - 2.5f);

        mSelectedObjectIsNew = false;
        mFirstDragOnConventionForObject = true;
        mButtonHeldDown = false;
        mEditionMenuAlreadyHooked = false;

        IsInBuildingMode = false;
        // Assigned through the field so the selection setter does not try to unselect an object
        // from the previous convention.
        mSelectedObject = null;
        mNewConventionObjectToAdd = null;
        mAddingNewConventionObject = false;
    }

    /// <summary>
    /// Each singleton is unhooked only when IsInstantiated reports it, and the menu handlers only
    /// when a menu was loaded.
    /// </summary>
    protected override void Destroy()
    {
        // Clears all listeners on this event before the module is torn down.
        FloorExpanded = null;

        if (mInputManagerInstance)
        {
            mInputManagerInstance.OnMove -= HandleOnMouseMove;
            mInputManagerInstance.OnUp -= HandleOnTouchInputReleased;
        }

        if (MonoSingleton<SaveModule>.IsInstantiated)
        {
            MonoSingleton<SaveModule>.Instance.SaveStateLoading -= OnSaveStateLoading;
            MonoSingleton<SaveModule>.Instance.SaveStateSaving -= OnSaveStateSaving;
        }

        // The hook flag is reset together with the handlers, so a later menu load attaches them
        // again.
        if (mFloorObjectEditionMenuInstance != null)
        {
            mEditionMenuAlreadyHooked = false;
            mFloorObjectEditionMenuInstance.OnBuyItemClicked -= HandleOnBuyItemClicked;
            mFloorObjectEditionMenuInstance.OnSellItemClicked -= HandleOnSellItemClicked;
            mFloorObjectEditionMenuInstance.OnCancelBuyClicked -= HandleOnCancelBuyClicked;
            mFloorObjectEditionMenuInstance.OnRotateClicked -= HandleOnRotateClicked;
            mFloorObjectEditionMenuInstance.OnInfoClicked -= HandleOnInfoClicked;
            mFloorObjectEditionMenuInstance.OnBackClicked -= HandleOnBackClicked;
            mFloorObjectEditionMenuInstance.OnSpeedUpCliked -= HandleOnSpeedUpClicked;
            mFloorObjectEditionMenuInstance.OnSpeedUpRepairCliked -= HandleOnSpeedUpRepairClicked;
            mFloorObjectEditionMenuInstance.OnSpeedUpFeverModeCliked -= HandleOnSpeedUpFeverModeClicked;
            mFloorObjectEditionMenuInstance.OnCancelBuyClicked -= OnFloorObjectEditionMenuButtonClick;
            mFloorObjectEditionMenuInstance.OnBuyItemClicked -= OnFloorObjectEditionMenuButtonClick;
        }
        if (MonoSingleton<ConventionModule>.IsInstantiated)
        {
            MonoSingleton<ConventionModule>.Instance.ConventionLaunched -= ConventionLaunched;
        }
        if (MonoSingleton<CombatModule>.IsInstantiated)
        {
            MonoSingleton<CombatModule>.Instance.CombatEnded -= OnCombatEnded;
        }
        if(MonoSingleton<InventoryModule>.IsInstantiated)
        {
            MonoSingleton<InventoryModule>.Instance.LevelChanged -= OnLevelChanged;
        }
        
        SelectInventoryTrayConventionObject -= BlockBoothSelectionOrders;
    }

    /// <summary>
    /// Only the expansion count and the booth list are taken from the save here; the floor objects
    /// are rebuilt through AddNewConventionObjectFromSave.
    /// </summary>
    private void OnSaveStateLoading(GenericSaveState aSaveState)
    {
        NumberOfPurchasedExpands = aSaveState.FloorExpansions;

        // A save holding more expansions than the configured cap raises the cap, so
        // CanExpandConvention stays consistent with the loaded size. Example: 45 expansions of 4
        // give 180, which replaces a cap of 160.
        if (NumberOfPurchasedExpands * m_ExpandIncrease > m_MaximumGridSize)
            m_MaximumGridSize = NumberOfPurchasedExpands * m_ExpandIncrease;

        // Later saving calls Clear on this list, so it must exist after loading.
        if (aSaveState.BoothList == null)
        {
            aSaveState.BoothList = new List<BoothData>();
        }
    }

    /// <summary>
    /// Expects BoothList to exist, which OnSaveStateLoading ensures.
    /// </summary>
    private void OnSaveStateSaving(GenericSaveState aSaveState)
    {
        aSaveState.FloorExpansions = NumberOfPurchasedExpands;

        // Clear previous save data
        aSaveState.BoothList.Clear();

        // The loop bound i is taken once before iterating; the list must not change while saving.
        // Existing entries are cleared above so each save rewrites the whole layout.
        for (int i = ConventionFloorObjectList.Count, j = 0; j < i; j++)
        {
            ConventionFloorObject floorObject = ConventionFloorObjectList[j];
            // Each entry is added first and then filled with its type data, identity, grid cell,
            // rotation and health below.
            BoothData floorObjectData = floorObject.BoothController.SaveData;
            aSaveState.BoothList.Add(floorObjectData);

            // Type-specific fields are written first; only bins and toilets carry extra state.
            switch (floorObject.BoothController.BoothType)
            {
                case EBoothType.GarbageBin:
                    GarbageBin garbageBin = floorObject.GetComponent<GarbageBin>();
                    // A missing GarbageBin component skips the rest of this iteration, so that
                    // entry is saved without its id, grid position, rotation or health.
                    if (garbageBin == null)
                        continue;

                    // Relies on bins carrying GarbageBoothData, as SetNewItemToAdd assigns to
                    // newly created bins.
                    GarbageBoothData garbageBinData = (GarbageBoothData)floorObjectData;
                    garbageBinData.LitterQuantity = garbageBin.LitterQuantity;
                    break;

                case EBoothType.Toilet:
                    ToiletController toilet = floorObject.GetComponent<ToiletController>();
                    if (toilet == null)
                        continue;

                    // Relies on toilets carrying ToiletsBoothData, as SetNewItemToAdd assigns to
                    // newly created toilets.
                    ToiletsBoothData toiletData = (ToiletsBoothData)floorObjectData;
                    toiletData.IsOverflowing = toilet.IsToiletOverflowing;
                    toiletData.OverflowProgress = toilet.OverflowProgress;
                    break;
            }

            // Identity and placement are written for every entry that reached this point, so
            // loading can recreate the object at the same cell and rotation.
            floorObjectData.UniqueId = floorObject.UniqueId;
            floorObjectData.ReferenceIdentifier = floorObject.ReferenceIdentifier;
            // Grid coordinates are narrowed to byte, so positions above 255 wrap; with the default
            // maximum grid of 160 they fit.
            floorObjectData.GridX = (byte)floorObject.GridPosition.x;
            floorObjectData.GridZ = (byte)floorObject.GridPosition.y;
            floorObjectData.Rotation = floorObject.Rotation;

            // Garbage bins and untyped objects keep no health value in the save.
            if (floorObject.BoothController.BoothType != EBoothType.GarbageBin && floorObject.BoothController.BoothType != EBoothType.None)
            {
                floorObjectData.NormalizedHealth = floorObject.BoothController.Health.NormalizedHealth;
            }
        }
    }
    #endregion

    #region Level Editor

    /// <summary>
    /// Only the tray gets a load callback, which hooks its drag events; the showdown HUD is
    /// displayed without one.
    /// </summary>
    public void DisplayLevelEditorHUD()
    {
        mHUDManagerInstance.DisplayHud(EScreen.HudInventoryTray, OnInventoryTrayHUDLoaded);

        mHUDManagerInstance.DisplayHud(EScreen.HudShowdown, null);
    }

    /// <summary>
    /// Keeps the first value assigned; later calls are ignored while a controller is set.
    /// </summary>
    public void SetConventionController(ConventionController aConventionControllerInstance)
    {
        if (mConventionControllerInstance == null)
        {
            mConventionControllerInstance = aConventionControllerInstance;
        }
    }

    public void SetLevelEditorGrid(LevelEditorGrid aLevelEditorGrid)
    {
        if (LevelEditorGridInstance == null)
        {
            LevelEditorGridInstance = aLevelEditorGrid;
        }
    }

    public void SetLevelEditorBoothContainer(GameObject aBoothContainer)
    {
        if (mBoothContainerInstance == null)
        {
            mBoothContainerInstance = aBoothContainer;
        }
    }

    /// <summary>
    /// The caller passes whether the current spot is valid: a valid spot commits through
    /// ValidateConventionObjectEdition, while an invalid one reverts and closes the edit.
    /// </summary>
    public void ClickedOutsideOfTheCurrentBooth(bool objectPositionValid, ConventionFloorObject aObject)
    {
        // Only the object currently being edited may commit or cancel its own placement.
        if (SelectedObject != aObject)
            return;

        // While a confirmation popup or tutorial is active, clicking away must not commit or
        // revert the object.
        if (mFloorObjectEditionMenuInstance.CurrentEditorState == EditModeState.ConfirmSpeedBuilding ||
            mFloorObjectEditionMenuInstance.CurrentEditorState == EditModeState.ConfirmSell ||
            mFloorObjectEditionMenuInstance.CurrentEditorState == EditModeState.ConfirmSpeedRepair ||
            MonoSingleton<Allalor.ConMan.Tutorial.TutorialModule>.Instance.IsTutorialActive())
        {
            return;
        }


        if (objectPositionValid)
        {
            ValidateConventionObjectEdition();
        }
        else
        {
            CancelConventionObjectMovement();
            EndConventionObjectEdition();
        }
    }

    /// <summary>
    /// Only notifies listeners; the size itself grows in ExpandConvention.
    /// </summary>
    public void PrepareFloorExpansion()
    {
        if (FloorExpanding != null)
            FloorExpanding();
    }

    public void CancelFloorExpansion()
    {
        if (FloorExpansionCanceled != null)
            FloorExpansionCanceled();
    }

    public void ExpandConvention()
    {
        // Incremented before the door position and analytics so both see the new size.
        NumberOfPurchasedExpands++;

        TrackFloorExpansion(NumberOfPurchasedExpands);

        EntranceDoorPosition = new Vector3(-OuterSafeZoneDepth, 0, CurrentGridSize / 2f - 2.5f);
        // Listeners of this report get the new entrance position after each expansion.
        MonoSingleton<CDCore>.Instance.BroadcastReport(CDDispatchId.CONVENTION_SIZE_UPDATE, EntranceDoorPosition);

        if (FloorExpanded != null)
            FloorExpanded();
    }

    /// <summary>
    /// Raises the tray event, which also blocks the new-booth click orders through the handler
    /// hooked in OnModuleReady.
    /// </summary>
    public void ObjectSelectedInEditorMenu()
    {
        if (SelectInventoryTrayConventionObject != null)
            SelectInventoryTrayConventionObject();
    }

    public void UnselectCurrentObject(bool forceReset = false)
    {
        if (SelectedObject == null)
            return;

        // A new object that was never bought is removed instead of committed, and the removal ends
        // the edit.
        if (mSelectedObjectIsNew)
        {
            MonoSingleton<allalor.conman.input.InputManager>.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
            RemoveConventionObject();
            return;
        }

        // forceReset always reverts the object to its starting position, even when placement is
        // valid.
        if (!forceReset && !SelectedObject.IsCollidingWithOtherObject)
        {
            ValidateConventionObjectEdition();
        }
        else
        {
            CancelConventionObjectMovement();
            EndConventionObjectEdition();
        }
    }

    /// <summary>
    /// Requires SetLevelEditorGrid to have been called, because the grid is initialized right after
    /// the HUD requests.
    /// </summary>
    public void DisplayHUD()
    {
        MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudShowdown, null);
        MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudInventoryTray, OnInventoryTrayHUDLoaded);
        // The item description comes with them, hidden (once started) until an item is described.
        MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudItemDescriptionPopup, aScreen => MonoSingleton<ApplicationManager>.Instance.DelayCall(aScreen.GetComponent<ItemDescriptionPopupHUDController>().HidePopup));
        MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudCellphone);

        LevelEditorGridInstance.Initialize();
    }

    public void StartRepairOnBooth(ConventionFloorObject aConventionFloorObject)
    {
        // A booth already in repair only refreshes its timer and keeps the current menu state.
        if (aConventionFloorObject.IsInRepair)
        {
            aConventionFloorObject.RefreshRepairTime();
            return;
        }

        // The menu switches to the repair state only when the booth being repaired is the one
        // being edited.
        if (aConventionFloorObject == SelectedObject)
        {
            mFloorObjectEditionMenuInstance.ToggleUI(EditModeState.SpeedRepair);
        }

        aConventionFloorObject.Repair();
    }

    /// <summary>
    /// Empties both the controller and its merchant, then clears the selection through the setter,
    /// which removes the tint and the collision hook.
    /// </summary>
    private void CollectMoneyFromBooth()
    {
        BoothController boothController = SelectedObject.GetComponent<BoothController>();
        boothController.CollectMoney();
        boothController.Merchand.CollectMoney();
        SelectedObject = null;
    }
    #endregion

    #region Inventory Tray

    /// <summary>
    /// The tray's drag events arm and disarm mNewConventionObjectToAdd, which HandleOnMouseMove
    /// reads before starting a creation.
    /// </summary>
    private void OnInventoryTrayHUDLoaded(UIScreen aUIScreen)
    {
        InventoryTrayHUD = (InventoryTrayHUDController)aUIScreen;
        InventoryTrayHUD.DragInventoryItem += HandleOnInventoryItemDragged;
        InventoryTrayHUD.StopDraggingItem += HandleOnStopDraggingInventoryItem;
    }

    /// <summary>
    /// Only arms the template; the object is built once the drag leaves the tray upward.
    /// </summary>
    private void HandleOnInventoryItemDragged(InventoryTrayEntryData aItem)
    {
        mNewConventionObjectToAdd = aItem.AbstractBoothTemplate;
        mAddingNewConventionObject = false;
    }

    private void HandleOnStopDraggingInventoryItem(InventoryTrayEntryData aItem)
    {
        mNewConventionObjectToAdd = null;
        mAddingNewConventionObject = false;
    }

    /// <summary>
    /// Loads the container and the prefab, builds the floor object from the template, fills its
    /// merchant, visitors, health and save data, and then hands it to AddNewConventionObject at the
    /// grid cell under the touch.
    /// </summary>
    private IEnumerator SetNewItemToAdd(AbstractBooth aAbstractBooth, Vector2 aPosition)
    {

        // The reference id 42 marks the Wray booth, which uses its own container instead of one
        // picked by booth type.
        RData containerRData = aAbstractBooth.referenceId == BoothController.WrayBoothReferenceId ?
            MonoSingleton<ResourceModule>.Instance.Booth.WrayBoothRData : MonoSingleton<ResourceModule>.Instance.Booth.GetContainerRDataFromType((EBoothType)aAbstractBooth.boothType);

        RData rdata = MonoSingleton<ResourceModule>.Instance.Booth.GetBoothPrefabRData(aAbstractBooth.referenceString);

        // Assets load asynchronously here; the object is only built once both container and prefab
        // are ready.
        if (!containerRData.IsLoaded)
            yield return containerRData.Load();

        if (!rdata.IsLoaded)
            yield return rdata.Load();

        // The container carries the floor object and controller components, and the booth prefab
        // is placed under it without keeping its world position.
        GameObject container = (containerRData.target as GameObject).Instantiate();
        GameObject newGameObject = (GameObject)Instantiate(rdata.target);
        newGameObject.transform.SetParent(container.transform, false);

        ConventionFloorObject floorInner = container.GetComponent<ConventionFloorObject>();
        floorInner.Template = aAbstractBooth;
        floorInner.ReferenceIdentifier = aAbstractBooth.referenceId;

        BoothController boothController = container.GetComponent<BoothController>();
        boothController.SetTemplate(aAbstractBooth);
        // Properties are fetched right after the template is set and before the systems below are
        // configured.
        boothController.FetchBoothProperties();

        if (boothController.Merchand != null)
        {
            boothController.Merchand.UnitPrice = aAbstractBooth.incomePerSale;
            // Example: an income of 5 per sale with 20 maximum sales caps the bank at 100.
            boothController.Merchand.MaxMoney = aAbstractBooth.maximumSales * aAbstractBooth.incomePerSale;
        }

        if (boothController.VisitorsSystem != null)
        {
            boothController.VisitorsSystem.Capacity = aAbstractBooth.attendeeCapacity;
        }

        // Health starts full at the template's value.
        Health healthSystem = container.GetComponent<Health>();
        if (healthSystem != null)
        {
            healthSystem.CurrentHealth = aAbstractBooth.health;
            healthSystem.MaximumHealth = aAbstractBooth.health;
        }


        VisitorsSystem visitorsSystem = container.GetComponent<VisitorsSystem>();
        if (visitorsSystem != null)
        {
            visitorsSystem.VisitTimeLimitInSeconds = (int)aAbstractBooth.timeSpentAtBooth;
        }

        // Save data must match the booth type because saving casts it back to the typed class.
        switch ((EBoothType)aAbstractBooth.boothType)
        {
            case EBoothType.GarbageBin:
            {
                // Bins look up their component among the container's children, while toilets use
                // the container itself.
                GarbageBin garbageBinController = container.GetComponentInChildren<GarbageBin>();
                garbageBinController.Initialize((GarbageBinBooth)aAbstractBooth);
                boothController.SetSaveData(new GarbageBoothData());
                break;
            }
            case EBoothType.Toilet:
                ToiletController toiletController = container.GetComponent<ToiletController>();
                toiletController.SetValue((ToiletBooth)aAbstractBooth);
                boothController.SetSaveData(new ToiletsBoothData());
                break;
            default:
                boothController.SetSaveData(new BoothData());
                break;
        }

        // Hands over the finished container and the grid cell under the touch.
        AddNewConventionObject(container, aPosition);
    }

    #endregion

    #region Floor Object Selected Buttons

    /// <summary>
    /// Ignored when the selection was dropped before the menu finished loading.
    /// </summary>
    private void OnFloorObjectEditionMenuLoaded(UIScreen aUIScreen)
    {
        if (SelectedObject == null)
            return;

        mFloorObjectEditionMenuInstance = aUIScreen.GetComponent<FloorObjectEditionMenuController>();

        // The menu screen is reused, so handlers are attached once; without the flag each reopen
        // would add duplicates and fire buttons several times.
        if (!mEditionMenuAlreadyHooked)
        {
            mEditionMenuAlreadyHooked = true;
            mFloorObjectEditionMenuInstance.OnBuyItemClicked += HandleOnBuyItemClicked;
            mFloorObjectEditionMenuInstance.OnSellItemClicked += HandleOnSellItemClicked;
            mFloorObjectEditionMenuInstance.OnCancelBuyClicked += HandleOnCancelBuyClicked;
            mFloorObjectEditionMenuInstance.OnRotateClicked += HandleOnRotateClicked;
            mFloorObjectEditionMenuInstance.OnInfoClicked += HandleOnInfoClicked;
            mFloorObjectEditionMenuInstance.OnBackClicked += HandleOnBackClicked;
            mFloorObjectEditionMenuInstance.OnSpeedUpCliked += HandleOnSpeedUpClicked;
            mFloorObjectEditionMenuInstance.OnSpeedUpRepairCliked += HandleOnSpeedUpRepairClicked;
            mFloorObjectEditionMenuInstance.OnSpeedUpFeverModeCliked += HandleOnSpeedUpFeverModeClicked;
            mFloorObjectEditionMenuInstance.OnCancelBuyClicked += OnFloorObjectEditionMenuButtonClick;
            mFloorObjectEditionMenuInstance.OnBuyItemClicked += OnFloorObjectEditionMenuButtonClick;
        }

        // The menu receives the object before its mode is chosen by GetEditModeState.
        mFloorObjectEditionMenuInstance.SetSelectedObject(SelectedObject);
        mFloorObjectEditionMenuInstance.ToggleUI(GetEditModeState());

        // The arrow starts with the valid or invalid look from the current collision state.
        SetMovableFloorArrowToConventionItem(SelectedObject.gameObject.transform, !SelectedObject.IsCollidingWithOtherObject);

        // Only decorations get the aura; other types return early.
        SetDecoAuraVfxToDeco();

    }

    /// <summary>
    /// Order matters: a new object is always in Buy even when unbuilt, and construction outranks
    /// repair. Example: an unbuilt VIP booth that is not new gives BuildingVip.
    /// </summary>
    private EditModeState GetEditModeState()
    {
        if (mSelectedObjectIsNew)
            return EditModeState.Buy;

        if (!SelectedObject.IsBuilt)
            return SelectedObject.BoothController.BoothType != EBoothType.Vip ? EditModeState.Building : EditModeState.BuildingVip;

        if (SelectedObject.IsInRepair)
            return EditModeState.SpeedRepair;

        return EditModeState.Selected;
    }

    /// <summary>
    /// The end of a combat lifts the new-booth click blocks whatever the edit state.
    /// </summary>
    private void OnCombatEnded(CombatOutcome aCombatOutcome)
    {
        MonoSingleton<allalor.conman.input.InputManager>.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
    }

    private void OnLevelChanged()
    {
        // The level is read once, and every template unlocked at exactly this level is collected
        // into removeList.
        byte level = MonoSingleton<InventoryModule>.Instance.UserLevel;
        List<AbstractBooth> removeList = new List<AbstractBooth>();

        // Only templates whose requirement equals the new level notify, so skipping levels leaves
        // the skipped templates in the list.
        UnlockableBoothTemplateList.ForAll(template => template.levelRequirement == level, template =>
        {
            ConventionNotificationInfo info = new ConventionNotificationInfo(true);
            info.PhoneNotificationIcon = EPhoneNotificationIconType.FloorObject;
            info.TargetSpecificId = template.referenceId;
            MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(info);
            removeList.Add(template);
        });

        UnlockableBoothTemplateList.RemoveRange(removeList);

        // When a VIP booth unlocked through its template, the reward-based VIP notifications are
        // skipped to avoid duplicates.
        if (removeList.Any(template => template is VipBooth))
            return;

        ConventionLevel conventionLevel = MonoSingleton<ConventionModule>.Instance.GetConventionLevels().Find(template => template.level == level);
        // Find returns null when no level entry matches, so this expects one entry per user level.
        List<Reward> rewards = conventionLevel.unlockReward.FindAll(reward => reward.type == (int)ERewardType.Decoration);

        if (rewards.Count <= 0)
            return;

        // Every enabled VIP template is announced when the level's rewards include a decoration,
        // not only templates tied to this level.
        VipBoothTemplateList.ForEach(template =>
        {
            ConventionNotificationInfo info = new ConventionNotificationInfo(true);
            info.PhoneNotificationIcon = EPhoneNotificationIconType.FloorObject;
            info.TargetSpecificId = template.referenceId;
            MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(info);
        });
    }

    private void BlockBoothSelectionOrders()
    {
        MonoSingleton<allalor.conman.input.InputManager>.Instance.BlockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
    }

    /// <summary>
    /// Hooked after the buy and cancel handlers, so it runs after them; after a cancel the
    /// selection is already cleared and the order restore is skipped.
    /// </summary>
    private void OnFloorObjectEditionMenuButtonClick()
    {
        MonoSingleton<allalor.conman.input.InputManager>.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
        MonoSingleton<allalor.conman.input.InputManager>.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingMovingBooth);
        if (mSelectedObject)
        {
            mSelectedObject.SetSelectionOrder(mOldSelectionOrder);
        }
    }

    #endregion

    #region Convention Events

    private void OnConventionFloorClicked(ConventionFloorObject aConventionFloorObject)
    {
        if (aConventionFloorObject == null || SelectedObject == aConventionFloorObject)
            return;

        // Bins and toilets awaiting maintenance cannot be selected, so the maintenance click goes
        // to them instead.
        GarbageBin garbageBin = aConventionFloorObject.BoothController as GarbageBin;
        if (garbageBin != null && garbageBin.RequireMaintenance)
            return;

        ToiletController toilet = aConventionFloorObject.BoothController as ToiletController;
        if (toilet != null && toilet.RequireMaintenance)
            return;

        // Reset here so that only moves made during this selection lead to a save on validation.
        mSelectedObjectHasMoved = false;

        ToggleEditModeEvent(true);

        if (SelectedObject == null)
        {
            // A controller may refuse editor selection while its own input is in use.
            if (aConventionFloorObject.BoothController.mBlockedInputForLevelEditorManager)
                return;

            SelectedObject = aConventionFloorObject;
            SelectBoothOrCollectMoney();
        }
        else if (!mSelectedObjectIsNew && SelectedObject != aConventionFloorObject)
        {
            SelectBoothOrCollectMoneyWhileSelected(aConventionFloorObject);
        }
    }

    /// <summary>
    /// Chooses between collecting the bank and opening the editor for the object just selected.
    /// </summary>
    private void SelectBoothOrCollectMoney()
    {
        if (!SelectedObject)
        {
            return;   
        }
        
        // The controller is looked up on the object or its parents.
        BoothController boothController = SelectedObject.GetComponentInParent<BoothController>();
        // A full bank is collected instead of opening the editor, except while the building panel
        // is open.
        if (boothController.Merchand != null && boothController.Merchand.MaxMoneyInBankReached() && !InventoryTrayHUD.IsBuildingPanelOpened())
        {
            ConManAudioManager.Instance.PlaySFX("sfx_ui_rewardBubble", 0.9f);
            CollectMoneyFromBooth();
        }
        else
        {
            boothController.PlaySelectionSound();
            StartConventionObjectEdition(false);
        }
    }

    private void SelectBoothOrCollectMoneyWhileSelected(ConventionFloorObject aConventionFloorObject)
    {
        // Switching selection while the current object overlaps another sends it back to its start
        // before releasing it.
        if (SelectedObject.IsCollidingWithOtherObject)
        {
            CancelConventionObjectMovement();
        }

        // The outgoing object's controller is reported before the new selection replaces it.
        if (UnselectConventionFloorObject != null)
            UnselectConventionFloorObject(SelectedObject.GetComponent<BoothController>());

        DisplayShowdownHudElement();

        SelectedObject = aConventionFloorObject;
        SelectBoothOrCollectMoney();
    }

    #endregion

    #region Moving Object Management

    /// <summary>
    /// Records the start state, hides the tray for new objects, hooks repair, and defers the
    /// edition menu until the current touch is released.
    /// </summary>
    private void StartConventionObjectEdition(bool aSelectedObjectIsNew)
    {
        mSelectedObjectIsNew = aSelectedObjectIsNew;

        // Captured so CancelConventionObjectMovement can restore the exact start position and
        // rotation.
        mObjectStartingPositionOnGrid = SelectedObject.GridPosition;
        mObjectStartingPositionInWorld = SelectedObject.gameObject.transform.position;
        mObjectStartingRotation = SelectedObject.Rotation;

        if (mSelectedObjectIsNew)
            mHUDManagerInstance.HideHud(EScreen.HudInventoryTray);

        // Removed before it is added, so repeated edits of the same object keep a single repair
        // handler.
        mSelectedObject.OnBoothRepaired -= HandleOnConventionObjectRepaired;
        mSelectedObject.OnBoothRepaired += HandleOnConventionObjectRepaired;

        if (DisplayShowdownHudElementDelegate != null)
            DisplayShowdownHudElementDelegate();

        InventoryTrayHUD.CloseLevelEditor();

        // Cleared so the edit menu is fetched again and rehooked when the touch is released.
        mFloorObjectEditionMenuInstance = null;

        // The edition menu opens when the touch that started the edit is released.
        mInputManagerInstance.OnUp += HandleOnTouchInputReleased;
    }

    public void HandleOnTouchInputReleased(TouchInfo aTouchInfo)
    {
        // Unsubscribes itself so it runs once per edit start.
        mInputManagerInstance.OnUp -= HandleOnTouchInputReleased;

        // With nothing selected, for example after a removal, every block set for placement is
        // lifted.
        if (SelectedObject == null)
        {
            BlockConventionFloorObjectSelection = false;
            allalor.conman.input.InputManager.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
            allalor.conman.input.InputManager.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingMovingBooth);
        }
        else
        {
            // An edition menu screen that already exists is shown again and its load handler run
            // directly; otherwise it is loaded with that handler as its callback.
            UIScreen currentHUD = mHUDManagerInstance.GetHudScreen(EScreen.HudFloorObjectEditionMenu);
            if (currentHUD !=null)
            {
                mHUDManagerInstance.ShowHud(EScreen.HudFloorObjectEditionMenu);
                OnFloorObjectEditionMenuLoaded(currentHUD);
            }
            else
            {
                mHUDManagerInstance.DisplayHud(EScreen.HudFloorObjectEditionMenu,
                    OnFloorObjectEditionMenuLoaded);
            }
        }
    }

    private void HandleOnConventionObjectBuilt(ConventionFloorObject aConventionFloorObject)
    {
        if (aConventionFloorObject == null)
            return;

        // Built fires once; unhooking prevents double counting bins and decorations.
        aConventionFloorObject.OnBoothBuilt -= HandleOnConventionObjectBuilt;

        // Objects built after placement are counted and their bins hooked here; bins loaded
        // already built are handled in AddNewConventionObjectFromSave instead.
        if (aConventionFloorObject.BoothController.BoothType == EBoothType.GarbageBin)
        {
            GarbageBinsCount++;

            GarbageBin garbageBin = aConventionFloorObject.GetComponentInChildren<GarbageBin>();
            garbageBin.Filled += OnGarbageBinFilled;
            garbageBin.Emptied += OnGarbageBinEmptied;
            TrashCanObjectList.Add(garbageBin);
            AvailableTrashCanObjectList.Add(garbageBin);
        }

        if (aConventionFloorObject.BoothController.BoothType == EBoothType.Decoration)
        {
            DecorationsCount++;
        }

        // The convention controller learns of an object only once it is built.
        mConventionControllerInstance.AddFloorObjectToList(aConventionFloorObject);
        
        DecorationController decorationController = aConventionFloorObject.BoothController as DecorationController;
        if (decorationController != null)
        {
            decorationController.InitializeBufferList();
        }
        
        // The menu leaves the building state only when the built object is the one being edited.
        if (SelectedObject == aConventionFloorObject && mFloorObjectEditionMenuInstance != null )
            mFloorObjectEditionMenuInstance.ToggleUI(EditModeState.Selected);

        if (AddObjectToConvention != null)
            AddObjectToConvention(aConventionFloorObject);
    }

    /// <summary>
    /// Unhooks itself after one repair; StartConventionObjectEdition, and the loading of damaged
    /// booths, hook it again.
    /// </summary>
    private void HandleOnConventionObjectRepaired(ConventionFloorObject aConventionFloorObject)
    {
        if (aConventionFloorObject != null)
            aConventionFloorObject.OnBoothRepaired -= HandleOnConventionObjectRepaired;

        if (SelectedObject == aConventionFloorObject && mFloorObjectEditionMenuInstance != null)
            mFloorObjectEditionMenuInstance.ToggleUI(EditModeState.Selected);

        if (ObjectWasRepaired != null)
            ObjectWasRepaired(aConventionFloorObject);
    }

    public void ValidateConventionObjectEdition()
    {
        // Objects still under construction are marked placed here; RemoveConventionObject refunds
        // only placed objects.
        if (!SelectedObject.IsBuilt)
        {
            SelectedObject.IsObjectPlaced = true;
        }

        // Kept because EndConventionObjectEdition clears SelectedObject before the move is
        // reported below.
        ConventionFloorObject old = SelectedObject;
        if (mSelectedObjectIsNew)
        {
            // Stackable items are paid for with an inventory unit; otherwise currency type 1 takes
            // soft currency and type 2 hard currency.
            if (SelectedObject.BoothController.Template.stackable)
            {
                // One inventory unit is consumed for stackable items instead of any currency.
                MonoSingleton<InventoryModule>.Instance.RemoveItemFromInventory(SelectedObject.ReferenceIdentifier, 1);
            }
            else if (SelectedObject.Template.buildCurrencyType == 1)
            {
                MonoSingleton<InventoryModule>.Instance.SoftCurrency.Substract(SelectedObject.Template.buildCost);
                MonoSingleton<FacebookModule>.Instance.TrackSoftCurrencySpent(SelectedObject.Template.buildCost, "BuildBooth");
                MonoSingleton<InventoryModule>.Instance.Invalidate();
                mConventionControllerInstance.m_ShowdownHUDComponent.OnUserCashAmountModified();
            }
            else if (SelectedObject.Template.buildCurrencyType == 2)
            {
                MonoSingleton<InventoryModule>.Instance.HardCurrency.Substract(SelectedObject.Template.buildCost);
            }


            // Objects with construction stay selected in the building state; the built event later
            // adds them to the convention.
            if (SelectedObject.HasConstruction)
            {
                // The menu switches to the building or VIP building state, and the object stays
                // selected.
                mFloorObjectEditionMenuInstance.ToggleUI(SelectedObject.BoothController.BoothType != EBoothType.Vip
                    ? EditModeState.Building
                    : EditModeState.BuildingVip);
            }
            else
            {
                if (AddObjectToConvention != null)
                    AddObjectToConvention(SelectedObject);
                EndConventionObjectEdition();
            }

            // Cleared in both branches, so later clicks and releases treat the object as an
            // ordinary placed one.
            mSelectedObjectIsNew = false;
        }
        else
        {
            EndConventionObjectEdition();
        }

        // Only a move or rotation triggers the controller update and a save.
        if (mSelectedObjectHasMoved)
        {
            mConventionControllerInstance.BoothChangedPlace(old);

            MonoSingleton<SaveModule>.Instance.SaveCurrentState(true);
        }
    }

    /// <summary>
    /// Closes an edit in order: repair hook, selection block, arrow, aura, listeners, HUD, and
    /// finally the selection. The block must be lifted before SelectedObject is set to null, or the
    /// setter would ignore the clear.
    /// </summary>
    private void EndConventionObjectEdition()
    {
        // A booth still in repair keeps its handler, so ObjectWasRepaired still fires when the
        // repair ends.
        if (!mSelectedObject.IsInRepair)
        {
            mSelectedObject.OnBoothRepaired -= HandleOnConventionObjectRepaired;
        }

        BlockConventionFloorObjectSelection = false;
        MonoSingleton<allalor.conman.input.InputManager>.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);

        HideSelectionArrow();
        HideDecoAuraVfx();

        if (UnselectConventionFloorObject != null)
            UnselectConventionFloorObject(SelectedObject.gameObject.GetComponent<BoothController>());

        DisplayShowdownHudElement();
        
        ToggleDescriptionPanel(false);
        // The showdown HUD shows all its components again once editing ends.
        ShowdownHUDController componentGroup = (ShowdownHUDController)mHUDManagerInstance.GetHudScreen(EScreen.HudShowdown);
        componentGroup.ShowAllComponent();
        
        if (mFloorObjectEditionMenuInstance != null)
            mFloorObjectEditionMenuInstance.HideScreen();

        // The tray hidden during the edit is shown again.
        mHUDManagerInstance.ShowHud(EScreen.HudInventoryTray);

        SelectedObject = null;
    }
    #endregion

    #region New Object Management
    /// <summary>
    /// Needs a current selection and uses the order saved in AddNewConventionObject.
    /// </summary>
    public void RestoreSelectionOrder()
    {
        mSelectedObject.SetSelectionOrder(mOldSelectionOrder);
    }

    /// <summary>
    /// Makes the new object the selection, gives it a unique id and parents it to the container,
    /// moves it to the drop cell and lists it. It then watches touch up and the built event until
    /// the object is bought or canceled.
    /// </summary>
    public void AddNewConventionObject(GameObject aObjectRData, Vector2 aPosition)
    {
        mHUDManagerInstance.HideHud(EScreen.HudItemDescriptionPopup);
        mHUDManagerInstance.HideHud(EScreen.HudSuperfanDescription);
        mHUDManagerInstance.HideHud(EScreen.HudEventNpcDescription);
        mHUDManagerInstance.HideHud(EScreen.HudCellphone);

        // Touch up is watched from the start; HandleOnTouchUp returns early for a new object
        // without unhooking itself.
        mInputManagerInstance.OnUp += HandleOnTouchUp;

        MonoSingleton<allalor.conman.input.InputManager>.Instance.BlockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
        MonoSingleton<allalor.conman.input.InputManager>.Instance.BlockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingMovingBooth);
        
        mFirstDragOnConventionForObject = true;

        GameObject model = aObjectRData;

        // The setter is bypassed because selection may be blocked here; the old object is released
        // by hand instead.
        if (mSelectedObject != null)
        {
            RemoveSelectionShaderOnConventionObject();
            mSelectedObject.OnCollisionChanged -= OnSelectedObjectCollisionChanged;
            mSelectedObject.UnSelect();
        }

        mSelectedObject = model.GetComponent<ConventionFloorObject>();
        mSelectedObject.Select();
        mSelectedObject.OnCollisionChanged += OnSelectedObjectCollisionChanged;
        // The previous order is kept so RestoreSelectionOrder can put it back after the drag.
        mOldSelectionOrder = mSelectedObject.GetSelectionOrder();
        mSelectedObject.SetSelectionOrder(EInputSelectionOrder.MovingAsset);
        BlockConventionFloorObjectSelection = true;

        // A fresh unique id is issued here, while loaded objects keep their saved one.
        mSelectedObject.UniqueId = SaveUtil.GetUniqueId();

        // Runs after mSelectedObject is set, because it records that object's start position and
        // rotation.
        StartConventionObjectEdition(true);

        SelectedObject.LerpSpeed = m_LerpSpeed;
        SelectedObject.OnClicked += OnConventionFloorClicked;

        // The parent is set before the local position, so the footprint offset is relative to the
        // container.
        SelectedObject.transform.parent = mBoothContainerInstance.transform;

        // Offset by half the footprint so the object's corner starts on the grid origin.
        SelectedObject.transform.localPosition = Vector3.zero + new Vector3(SelectedObject.ActiveGridSize.x / 2f, 0, SelectedObject.ActiveGridSize.y / 2f);

        LevelEditorGridInstance.HookClickRelease();

        // Half the footprint is added so that aPosition names the corner cell. Example: a 4 by 2
        // object dropped at (10, 10) moves to (12, 11) before clamping.
        MoveConventionObject(aPosition + SelectedObject.ActiveGridSize / 2);

        // Listed before purchase, so a cancel takes it out again in RemoveConventionObject.
        ConventionFloorObjectList.Add(SelectedObject);

        mNewConventionObjectToAdd = null;
        mAddingNewConventionObject = false;

        if (ConventionFloorItemCreated != null)
            ConventionFloorItemCreated(SelectedObject.ReferenceIdentifier);

        // Delayed by one call so the freshly created renderers exist before their materials are
        // swapped.
        MonoSingleton<ApplicationManager>.Instance.DelayCall(ApplySelectionShaderOnSelectedObject, 1);

        // For objects with construction, the built event later counts them and adds them to the
        // convention.
        SelectedObject.OnBoothBuilt += HandleOnConventionObjectBuilt;
        LevelEditorGridInstance.HookClickMove();
    }

    public void AddNewConventionObjectFromSave(GameObject aObject, int aId, BoothData aBoothData)
    {
        // Objects without saved position are placed at a fixed grid cell with no rotation.
        AddNewConventionObjectFromSave(aObject, aId, new Vector2(17, 17), 0, aBoothData);
    }

    /// <summary>
    /// Uses the saved grid cell, rotation and unique id.
    /// </summary>
    public void AddNewConventionObjectFromSave(GameObject aObjectRData, BoothData aBoothData)
    {
        AddNewConventionObjectFromSave(aObjectRData, aBoothData.UniqueId, new Vector2(aBoothData.GridX, aBoothData.GridZ), aBoothData.Rotation, aBoothData);
    }

    private void AddNewConventionObjectFromSave(GameObject aObjectRData, int aUniqueId, Vector2 aPosition, byte aRotation, BoothData aBoothData)
    {
        GameObject model = aObjectRData;

        ConventionFloorObject conventionFloorItem = model.GetComponent<ConventionFloorObject>();

        // The local position is set straight from the grid cell, and SetPosition below also places
        // the object in world space.
        model.transform.SetParent(mBoothContainerInstance.transform);
        conventionFloorItem.transform.localPosition = Vector3.zero + new Vector3(aPosition.x, 0, aPosition.y);

        conventionFloorItem.BoothController.SetSaveData(aBoothData);

        conventionFloorItem.UniqueId = aUniqueId;
        conventionFloorItem.ReferenceIdentifier = aBoothData.ReferenceIdentifier;
        conventionFloorItem.LerpSpeed = m_LerpSpeed;

        // The rotation is applied before SetPosition, so the object is placed with its saved
        // orientation.
        conventionFloorItem.Rotation = aRotation;
        conventionFloorItem.SetPosition(aPosition, GridToWorldPosition(aPosition));

        switch (conventionFloorItem.BoothController.BoothType)
        {
            case EBoothType.GarbageBin:
                // A mismatched save type leaves the litter quantity unset instead of throwing,
                // because the cast yields null.
                GarbageBoothData garbageBinData = aBoothData as GarbageBoothData;

                if (garbageBinData != null)
                    conventionFloorItem.GetComponent<GarbageBin>().SetLitterQuantity(garbageBinData.LitterQuantity);

                // A bin still under construction is counted and hooked once it is built.
                if (!aBoothData.IsBuilt)
                    break;

                GarbageBinsCount++;

                GarbageBin garbageBin = conventionFloorItem.GetComponentInChildren<GarbageBin>();
                garbageBin.Filled += OnGarbageBinFilled;
                garbageBin.Emptied += OnGarbageBinEmptied;
                TrashCanObjectList.Add(garbageBin);
                // Full bins are tracked but not offered as available.
                if (!garbageBin.IsFull)
                    AvailableTrashCanObjectList.Add(garbageBin);
                break;
            // A toilet restores its overflow state only when the entry carries toilet data.
            case EBoothType.Toilet:
                ToiletsBoothData toiletsBoothData = aBoothData as ToiletsBoothData;

                if (toiletsBoothData != null)
                {
                    conventionFloorItem.GetComponent<ToiletController>().SetDataFromSave(toiletsBoothData.IsOverflowing, toiletsBoothData.OverflowProgress);
                }
                break;
            case EBoothType.Vip:
                // The Wray booth is excluded from the VIP count and keeps its money cap.
                if (conventionFloorItem.ReferenceIdentifier != BoothController.WrayBoothReferenceId)
                {
                    conventionFloorItem.BoothController.Merchand.RemoveMaxMoneyCap();
                    mVipBoothInConvention++;
                }
                break;
            case EBoothType.Decoration:
                DecorationsCount++;
                break;
        }

        // Read before SetupFromSaveData, which may complete the construction at once.
        bool isBuilt = aBoothData.IsBuilt;
        if (!isBuilt)
        {
            conventionFloorItem.OnBoothBuilt += HandleOnConventionObjectBuilt;
        }

        // Setup runs after the built hook is attached, so a construction completed during setup
        // still reaches HandleOnConventionObjectBuilt.
        conventionFloorItem.SetupFromSaveData(aBoothData);

        ConventionFloorObjectList.Add(conventionFloorItem);

        // Damaged booths listen for repair so the menu returns to the selected state afterwards.
        if (aBoothData.NormalizedHealth < 1)
        {
            conventionFloorItem.OnBoothRepaired += HandleOnConventionObjectRepaired;
        }

        // Loaded objects respond to clicks through the same handler as new ones.
        conventionFloorItem.OnClicked += OnConventionFloorClicked;

        // A booth still under construction is added by HandleOnConventionObjectBuilt.
        if (isBuilt)
            mConventionControllerInstance.AddFloorObjectToList(conventionFloorItem);
    }

    /// <summary>
    /// Deletes the selected object: unlinks it, refunds or returns it if it was placed, unhooks
    /// counters, ends any VIP contract, destroys it, closes the edit and saves.
    /// </summary>
    private void RemoveConventionObject()
    {
        if (SelectedObject == null)
            return;

        // For a new object the selection block is lifted first, so the clear in
        // EndConventionObjectEdition is not ignored.
        if (mSelectedObjectIsNew)
        {
            BlockConventionFloorObjectSelection = false;
            MonoSingleton<allalor.conman.input.InputManager>.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
        }

        SelectedObject.OnClicked -= OnConventionFloorClicked;
        ConventionFloorObjectList.Remove(SelectedObject);
        mConventionControllerInstance.RemoveFloorItemFromList(SelectedObject);

        if (SelectedObject.IsObjectPlaced)
        {
            // Placed decorations go back to the inventory, while other placed types refund a share
            // of their cost in soft currency.
            if (SelectedObject.BoothController.BoothType == EBoothType.Decoration)
            {
                MonoSingleton<InventoryModule>.Instance.AddInventoryItem(SelectedObject.ReferenceIdentifier);
            }
            else
            {
                // Integer percentage refund rounds down. Example: cost 250 at 30 percent refunds
                // 75.
                int sellPrice = (SelectedObject.Template.buildCost * SelectedObject.Template.refundPercentage) / 100;
                MonoSingleton<InventoryModule>.Instance.SoftCurrency.Add(sellPrice);

                MonoSingleton<InventoryModule>.Instance.Invalidate();
                mConventionControllerInstance.m_ShowdownHUDComponent.OnUserCashAmountModified();
            }

            // The Wray booth is excluded, matching the increments on purchase and on load.
            if (SelectedObject.BoothController.BoothType == EBoothType.Vip && SelectedObject.ReferenceIdentifier != BoothController.WrayBoothReferenceId)
            {
                mVipBoothInConvention--;
            }
        }

        // Only facility bins were counted and hooked, so only those are unhooked here.
        if (SelectedObject.BoothController.IsFacility && SelectedObject.BoothController.BoothType == EBoothType.GarbageBin
            && TrashCanObjectList.Contains(SelectedObject.GetComponentInChildren<GarbageBin>()))
        {
            GarbageBinsCount--;

            GarbageBin garbageBin = SelectedObject.GetComponent<GarbageBin>();
            garbageBin.Filled -= OnGarbageBinFilled;
            garbageBin.Emptied -= OnGarbageBinEmptied;
            TrashCanObjectList.Remove(garbageBin);
            AvailableTrashCanObjectList.Remove(garbageBin);
        }

        if (SelectedObject.BoothController.BoothType == EBoothType.Decoration)
            DecorationsCount--;

        // An assigned VIP's contract ends before the booth is destroyed.
        VipBoothController vipBooth = SelectedObject.BoothController as VipBoothController;
        if (vipBooth != null && vipBooth.VIPSystem.AssignedVIP != null)
        {
            vipBooth.VIPSystem.AssignedVIP.EndContract();
        }

        // Destroy in Unity happens at the end of the frame, so SelectedObject stays usable for
        // EndConventionObjectEdition just below.
        Destroy(SelectedObject.gameObject);

        EndConventionObjectEdition();

        // The removal is saved immediately.
        MonoSingleton<SaveModule>.Instance.SaveCurrentState(true);
    }

    /// <summary>
    /// Returns the object to the values captured at edit start or purchase and restores the plain
    /// selection tint; the selection itself is kept.
    /// </summary>
    public void CancelConventionObjectMovement()
    {
        SelectedObject.RevertPosition(mObjectStartingPositionOnGrid, mObjectStartingPositionInWorld, mObjectStartingRotation);

        ApplyNeutralPlacementColor();
    }

    /// <summary>
    /// The first call of a drag switches to building mode, hides the overlay HUDs and hooks touch
    /// up; later calls only move the object.
    /// </summary>
    public void MoveConventionObject(Vector2 aNewCasePosition)
    {
        if (!mButtonHeldDown)
        {
            ToggleEditModeEvent(false);

            mHUDManagerInstance.HideHud(EScreen.HudItemDescriptionPopup);
            mHUDManagerInstance.HideHud(EScreen.HudSuperfanDescription);
            mHUDManagerInstance.HideHud(EScreen.HudEventNpcDescription);
            mHUDManagerInstance.HideHud(EScreen.HudInventoryTray);
            mHUDManagerInstance.HideHud(EScreen.HudCellphone);

            mInputManagerInstance.OnUp += HandleOnTouchUp;

            mButtonHeldDown = true;
        }

        if (SelectedObject != null)
        {
            // Keeps the footprint inside the playable grid. Example: a 4 wide object on a 52 grid
            // is held between 2 and 50.
            Vector2 newCasePosition = new Vector2
            {
                x = Mathf.Clamp(aNewCasePosition.x, SelectedObject.ActiveGridSize.x / 2f,
                    Mathf.FloorToInt(CurrentGridSize - (SelectedObject.ActiveGridSize.x / 2f))),
                y = Mathf.Clamp(aNewCasePosition.y, SelectedObject.ActiveGridSize.y / 2f,
                    Mathf.FloorToInt(CurrentGridSize - (SelectedObject.ActiveGridSize.y / 2f)))
            };

            // The move sound plays only when the clamped cell differs from the current one.
            if (ObjectWillMove(SelectedObject.GridPosition, newCasePosition))
            {
                ConManAudioManager.Instance.PlaySFX("sfx_inGame_moveBooth", 0.9f);
            }

            SelectedObject.SetPosition(newCasePosition, GridToWorldPosition(newCasePosition));
        }

        // Set even when nothing is selected or the cell did not change.
        mSelectedObjectHasMoved = true;
    }

    private static bool ObjectWillMove(Vector2 aCurrentPosition, Vector2 aNextPosition)
    {
        return !aCurrentPosition.x.ApproximatesTo(aNextPosition.x) || !aCurrentPosition.y.ApproximatesTo(aNextPosition.y);
    }

    /// <summary>
    /// The arrow look and the placement tint follow each collision change of the selected object.
    /// </summary>
    private void OnSelectedObjectCollisionChanged(ConventionFloorObject floorObject)
    {
        SetMovableFloorArrowToConventionItem(SelectedObject.transform, !floorObject.IsCollidingWithOtherObject);
        if (floorObject.IsCollidingWithOtherObject)
        {
            ApplyInvalidPlacementColor();
        }
        else
        {
            ApplyValidPlacementColor();
        }
    }

    #endregion

    #region Hooking Inputs
    /// <summary>
    /// A full bin leaves the available list, and emptying adds it back at most once.
    /// </summary>
    private void OnGarbageBinFilled(GarbageBin aBin)
    {
        AvailableTrashCanObjectList.Remove(aBin);
    }

    private void OnGarbageBinEmptied(GarbageBin aBin)
    {
        AvailableTrashCanObjectList.AddUnique(aBin);
    }

    /// <summary>
    /// Every built bin that is hooked; the available list holds those that are not full.
    /// </summary>
    public readonly List<GarbageBin> TrashCanObjectList = new List<GarbageBin>();
    public readonly List<GarbageBin> AvailableTrashCanObjectList = new List<GarbageBin>();

    /// <summary>
    /// Creates a new object from the tray only when every check passes: tray loaded, building panel
    /// open, no creation running, a template armed, the touch off the GUI, and an upward drag.
    /// </summary>
    private void HandleOnMouseMove(TouchInfo aTouchInfo)
    {
        if (InventoryTrayHUD == null)
            return;

        if (!InventoryTrayHUD.IsBuildingPanelOpened())
            return;

        if (mAddingNewConventionObject)
            return;

        if (mNewConventionObjectToAdd == null)
            return;

        if (aTouchInfo.m_IsOverGUI)
            return;

        // Ignores taps and downward drags so only an upward drag out of the tray creates an
        // object.
        if (aTouchInfo.m_ScreenPosLast == aTouchInfo.m_ScreenPosStart)
            return;

        if (aTouchInfo.m_ScreenPosLast.y < aTouchInfo.m_ScreenPosStart.y)
            return;

        // Set before the coroutine starts so further move events do not create a second object
        // while assets load.
        mAddingNewConventionObject = true;

        StopCoroutine("SetNewItemToAdd");

        // The target cell is taken from the raycast hit under the touch.
        StartCoroutine(SetNewItemToAdd(mNewConventionObjectToAdd, LevelEditorGridInstance.GetGridPositionFromRaycastHit(aTouchInfo.m_ObjectHit.point)));
    }

    /// <summary>
    /// Ends a drag of an existing object: restores the HUD and edit controls, clears the drag
    /// flags, and saves when the object overlaps nothing. Only a valid tint is cleared, so an
    /// invalid tint stays visible after release.
    /// </summary>
    private void HandleOnTouchUp(TouchInfo aTouchInfo)
    {
        if (CurrentFloorObjectPlacementState == EFloorObjectPlacementState.Valid)
            ApplyNeutralPlacementColor();

        // A new object keeps its drag state until it is bought or canceled.
        if (mSelectedObjectIsNew)
            return;

        ToggleEditModeEvent(true);

        // Unhooked only after the new-object check, so a new object's drag keeps receiving
        // releases.
        mInputManagerInstance.OnUp -= HandleOnTouchUp;

        ShowdownHUDController componentGroup = (ShowdownHUDController)mHUDManagerInstance.GetHudScreen(EScreen.HudShowdown);
        componentGroup.ShowAllComponent();

        mHUDManagerInstance.ShowHud(EScreen.HudInventoryTray);
        mHUDManagerInstance.ShowHud(EScreen.HudCellphone);

        mButtonHeldDown = false;
        mNewConventionObjectToAdd = null;
        mAddingNewConventionObject = false;

        if (DisplayShowdownHudElementDelegate != null)
            DisplayShowdownHudElementDelegate();

        // The first-drag flag clears once the first drag of the object ends.
        if (FirstDragOnConventionForObject)
            FirstDragOnConventionForObject = false;

        if (!mSelectedObjectIsNew && SelectedObject && !SelectedObject.IsCollidingWithOtherObject)
            MonoSingleton<SaveModule>.Instance.SaveCurrentState(true);
    }
    #endregion

    #region Button Events

    private void HandleOnRotateClicked()
    {
        // Marked as a move, so validation saves the new rotation.
        mSelectedObjectHasMoved = true;
        SelectedObject.RotateClockwise();

        // Rotation swaps the footprint, so the position is clamped again to stay on the grid.
        Vector2 newCasePosition = new Vector2
        {
            x = Mathf.Clamp(SelectedObject.GridPosition.x, SelectedObject.ActiveGridSize.x / 2f,
                Mathf.FloorToInt(CurrentGridSize - (SelectedObject.ActiveGridSize.x / 2f))),
            y = Mathf.Clamp(SelectedObject.GridPosition.y, SelectedObject.ActiveGridSize.y / 2f,
                Mathf.FloorToInt(CurrentGridSize - (SelectedObject.ActiveGridSize.y / 2f)))
        };

        SelectedObject.SetPosition(newCasePosition, GridToWorldPosition(newCasePosition));

        // The arrow is refreshed for the rotated footprint and its collision state.
        SetMovableFloorArrowToConventionItem(SelectedObject.transform, !SelectedObject.IsCollidingWithOtherObject);
    }

    /// <summary>
    /// Stamps construction start and end from server time, makes the bought spot the new cancel
    /// target, counts VIP booths, and then validates, which charges the cost.
    /// </summary>
    private void HandleOnBuyItemClicked()
    {
        MonoSingleton<allalor.conman.input.InputManager>.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
        
        if (SelectedObject != null)
        {
            RestoreSelectionOrder();
            
            double serverTimeStamp = MonoSingleton<TimeModule>.Instance.ServerTimestamp;
            SelectedObject.BoothController.SaveData.ConstructionStartTimestamp = serverTimeStamp;
            // buildingTime is in seconds and the server timestamps are in milliseconds. Example:
            // 60 seconds ends 60000 later.
            SelectedObject.BoothController.SaveData.ConstructionEndTimestamp = serverTimeStamp + (SelectedObject.Template.buildingTime * 1000d);

            // The start values are reset, so a later cancel returns the object here rather than to
            // its first cell.
            mObjectStartingPositionOnGrid = SelectedObject.GridPosition;
            mObjectStartingPositionInWorld = SelectedObject.gameObject.transform.position;
            mObjectStartingRotation = SelectedObject.Rotation;

            SetMovableFloorArrowToConventionItem(SelectedObject.transform, true);

            // The VIP count rises on purchase; loading counts saved VIP booths separately.
            if (SelectedObject.BoothController.BoothType == EBoothType.Vip && SelectedObject.ReferenceIdentifier != BoothController.WrayBoothReferenceId)
            {
                mVipBoothInConvention++;
            }
        }
        ValidateConventionObjectEdition();
    }

    /// <summary>
    /// Removes the unbought object and then reopens the customization menu in the tray.
    /// </summary>
    public void HandleOnCancelBuyClicked()
    {
        MonoSingleton<allalor.conman.input.InputManager>.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
        RemoveConventionObject();
        InventoryTrayHUD.OpenCustomizationMenu();
    }

    private void HandleOnSellItemClicked()
    {
        // ONLY PREVENTS THE LAST GARBAGE BIN FROM BEING SOLD!
        if (SelectedObject.BoothController.BoothType == EBoothType.GarbageBin && GarbageBinsCount == 1)
        {
            return;
        }

        RemoveConventionObject();
    }

    /// <summary>
    /// Finishes construction, charges the price in hard currency, logs it, and then unselects;
    /// because the object is no longer new, unselecting commits or reverts it by its collision
    /// state.
    /// </summary>
    private void HandleOnSpeedUpClicked(int aPrice)
    {
        SelectedObject.SpeedUpConstruction();

        MonoSingleton<InventoryModule>.Instance.HardCurrency.Substract(aPrice);

        TrackFirstHardCurrencySpeedUp(EHardCurrencyTarget.boothRushed);
        MonoSingleton<FacebookModule>.Instance.TrackHardCurrencySpent(aPrice, "RushConstruction");

        UnselectCurrentObject();
    }

    /// <summary>
    /// Info shows the selected arrow look and the description panel; Back restores the movable look
    /// and hides the panel.
    /// </summary>
    private void HandleOnInfoClicked()
    {
        SetSelectedFloorArrowToConventionItem(SelectedObject.transform);
        ToggleDescriptionPanel(true);
    }

    private void HandleOnBackClicked()
    {
        SetMovableFloorArrowToConventionItem(SelectedObject.transform, true);
        ToggleDescriptionPanel(false);
    }


    /// <summary>
    /// The menu returns to the selected state without waiting for a repaired event.
    /// </summary>
    private void HandleOnSpeedUpRepairClicked(int aPrice)
    {
        SelectedObject.SpeedUpRepairs();

        MonoSingleton<InventoryModule>.Instance.HardCurrency.Substract(aPrice);

        TrackFirstHardCurrencySpeedUp(EHardCurrencyTarget.boothRepairRushed);
        MonoSingleton<FacebookModule>.Instance.TrackHardCurrencySpent(aPrice, "RushRepairs");

        mFloorObjectEditionMenuInstance.ToggleUI(EditModeState.Selected);
    }

    /// <summary>
    /// Acts on the booth found by WrayBooth, whichever object is selected.
    /// </summary>
    private void HandleOnSpeedUpFeverModeClicked(int aPrice)
    {
        WrayBooth.FeverModeActivator.SetReady();

        MonoSingleton<InventoryModule>.Instance.HardCurrency.Substract(aPrice);

        TrackFirstHardCurrencySpeedUp(EHardCurrencyTarget.boothFeverModeRushed);
        MonoSingleton<FacebookModule>.Instance.TrackHardCurrencySpent(aPrice, "RushFeverMode");

        mFloorObjectEditionMenuInstance.ToggleUI(EditModeState.Selected);
    }
    #endregion

    #region Events pusher to HUD Components
    private static void TrackFirstHardCurrencySpeedUp(EHardCurrencyTarget aActionType)
    {
        // Logged once per save, and only after the last introductory tutorial is completed.
        if (MonoSingleton<AnalyticsManager>.Instance.SavedData.FirstHCPuchaseLogged)
            return;

        if (!MonoSingleton<Allalor.ConMan.Tutorial.TutorialModule>.Instance.IsTutorialCompleted(Allalor.ConMan.Tutorial.TutorialModule.LAST_FTUE_TUTORIAL_ID))
            return;

        FirstHcPurchaseAnalyticEvent trackEvent = new FirstHcPurchaseAnalyticEvent
        {
            Purchase = aActionType.ToString(),
            BattleRatio = MonoSingleton<AnalyticsManager>.Instance.GetBattleRatio()
        };

        MonoSingleton<AnalyticsManager>.Instance.LogEvent(trackEvent);
        MonoSingleton<AnalyticsManager>.Instance.SavedData.FirstHCPuchaseLogged = true;
    }

    /// <summary>
    /// Logged on every expansion with the new total.
    /// </summary>
    private static void TrackFloorExpansion(int aExpansionCount)
    {
        FloorExpansionAnalyticEvent trackEvent = new FloorExpansionAnalyticEvent
        {
            ExpansionCount = aExpansionCount
        };

        MonoSingleton<AnalyticsManager>.Instance.LogEvent(trackEvent);
    }

    public void DisplayShowdownHudElement()
    {
        if (DisplayShowdownHudElementDelegate != null)
            DisplayShowdownHudElementDelegate();
    }

    public void ToggleEditModeEvent(bool aIsVisible)
    {
        // Building mode is the inverse of edit controls being visible.
        IsInBuildingMode = !aIsVisible;

        if (ToggleEditModeEventDelegate != null)
            ToggleEditModeEventDelegate(aIsVisible);
    }

    /// <summary>
    /// The popup screen is looked up lazily and cached; while no screen exists, nothing happens.
    /// </summary>
    public void ToggleDescriptionPanel(bool aShouldShowPanel)
    {
        if (mItemDescriptionPopupHUDInstance == null)
            mItemDescriptionPopupHUDInstance = mHUDManagerInstance.GetHudScreen(EScreen.HudItemDescriptionPopup);

        if (mItemDescriptionPopupHUDInstance == null)
            return;

        if (aShouldShowPanel)
        {
            // Listeners are told before the popup shows the selected object.
            if (ToggleDescriptionPanelDelegate != null)
                ToggleDescriptionPanelDelegate();

            mItemDescriptionPopupHUDInstance.GetComponent<ItemDescriptionPopupHUDController>().DisplayPopup(SelectedObject);
        }
        else
        {
            mItemDescriptionPopupHUDInstance.GetComponent<ItemDescriptionPopupHUDController>().HidePopup();
        }
    }
    #endregion

    #region FloorObjectArrow
    /// <summary>
    /// The arrow is created once and reused, then parented to the object and sized to its footprint
    /// with the given availability.
    /// </summary>
    private void SetMovableFloorArrowToConventionItem(Transform aObject, bool aIsTileAvailable)
    {
        if (mFloorArrowObjectInstance == null)
            mFloorArrowObjectInstance = Instantiate((GameObject)m_SelectionFloorArrowRdata.target).GetComponent<FloorObjectArrowScaler>();

        SetFloorArrowToParentAndEnable(aObject);
        mFloorArrowObjectInstance.SetAvailableTileSize(SelectedObject.ActiveGridSize.x, SelectedObject.ActiveGridSize.y,
            aIsTileAvailable, SelectedObject);
    }

    private void SetSelectedFloorArrowToConventionItem(Transform aObject)
    {
        if (mFloorArrowObjectInstance == null)
            mFloorArrowObjectInstance = Instantiate((GameObject)m_SelectionFloorArrowRdata.target).GetComponent<FloorObjectArrowScaler>();

        SetFloorArrowToParentAndEnable(aObject);
        mFloorArrowObjectInstance.SetSelectedState(SelectedObject.ActiveGridSize.x, SelectedObject.ActiveGridSize.y);
    }

    /// <summary>
    /// Shared by both arrow looks: activates the arrow and centres it on the object.
    /// </summary>
    private void SetFloorArrowToParentAndEnable(Transform aObject)
    {
        mFloorArrowObjectInstance.gameObject.SetActive(true);
        mFloorArrowObjectInstance.gameObject.transform.SetParent(aObject);

        mFloorArrowObjectInstance.transform.localPosition = Vector3.zero;
        // Copies the object's world rotation into local space, so the arrow ends up rotated twice
        // relative to the world.
        mFloorArrowObjectInstance.transform.localRotation = aObject.rotation;
    }

    /// <summary>
    /// Only disables the arrow; it stays parented to the last object.
    /// </summary>
    private void HideSelectionArrow()
    {
        if (mFloorArrowObjectInstance != null)
            mFloorArrowObjectInstance.DisableFloorArrow();
    }
    #endregion

    #region DECORATION BOX AURA FEEDBACK
    /// <summary>
    /// The pending aura load, or null when none is running; kept so that a newer selection can stop
    /// it.
    /// </summary>
    private Coroutine mDecoAuraVfxLoadingCoroutine;

    /// <summary>
    /// A single aura shared by all decorations and moved to each selected one.
    /// </summary>
    private GameObject mDecoAuraVfx;

    /// <summary>
    /// Clears its own handle once the aura is created.
    /// </summary>
    private IEnumerator LoadDecoAuraVfxRData(RData aRData, DecorationController aTarget)
    {
        yield return aRData.Load();

        CreateDecoAuraVfx(aRData, aTarget);

        mDecoAuraVfxLoadingCoroutine = null;
    }

    private void SetDecoAuraVfxToDeco()
    {
        if (SelectedObject.BoothController.BoothType != EBoothType.Decoration)
            return;

        DecorationController target = (DecorationController)SelectedObject.BoothController;

        if (target == null)
            return;

        // An existing aura is reused and reattached to the new target.
        if (mDecoAuraVfx != null)
        {
            ConfigureDecoAuraVfx(target);
            return;
        }

        RData rData = MonoSingleton<ResourceModule>.Instance.Booth.GetDecoAuraVfxRData();

        if (rData.IsLoaded)
        {
            CreateDecoAuraVfx(rData, target);
            return;
        }

        // A newer selection replaces any pending load so the aura attaches to the current
        // decoration.
        if (mDecoAuraVfxLoadingCoroutine != null)
            StopCoroutine(mDecoAuraVfxLoadingCoroutine);

        mDecoAuraVfxLoadingCoroutine = StartCoroutine(LoadDecoAuraVfxRData(rData, target));
    }

    private void CreateDecoAuraVfx(RData aRData, DecorationController aTarget)
    {
        if (mDecoAuraVfx == null)
        {
            mDecoAuraVfx = Instantiate((GameObject)aRData.target);
        }

        ConfigureDecoAuraVfx(aTarget);
    }

    private void ConfigureDecoAuraVfx(DecorationController aTarget)
    {
        mDecoAuraVfx.SetActive(true);
        mDecoAuraVfx.transform.SetParent(aTarget.transform, false);
        // The scale follows the decoration's buff radius. Example: radius 3 gives a scale of (3,
        // 3, 3).
        mDecoAuraVfx.transform.localScale = Vector3.one * aTarget.Template.buffRadius;
    }

    private void HideDecoAuraVfx()
    {
        if (mDecoAuraVfx == null)
            return;

        mDecoAuraVfx.SetActive(false);
        // Parked under this module so it is not destroyed with the decoration.
        mDecoAuraVfx.transform.SetParent(transform, false);
    }
    #endregion
    
    #region CONVENTION GRID POSITIONS

    /// <summary>
    /// Grid x maps to world x and grid y to world z, offset from this module's position at the
    /// module's height. Example: module at (10, 0, 5) and cell (3, 4) give (13, 0, 9).
    /// </summary>
    public Vector3 GridToWorldPosition(Vector2 aGridPosition)
    {
        Vector3 gridPos = transform.position;

        return new Vector3(gridPos.x + aGridPosition.x,
            transform.position.y,
            transform.position.z + aGridPosition.y);
    }

    #endregion

    private void FetchRequiredShaders()
    {
        mSelectionShaderInstance = (Shader)SelectionShaderRData.target;
    }

    /// <summary>
    /// Only the objects listed in the controller's properties are tinted; a null list leaves the
    /// object untinted.
    /// </summary>
    private void ApplySelectionShaderOnSelectedObject()
    {
        GameObject[] aReceivingSelectionShaderList = SelectedObject.BoothController.Properties.ObjectsReceivingSelectionShaderList;
        if (aReceivingSelectionShaderList == null)
        {
            return;
        }
        aReceivingSelectionShaderList.ForEachExt(ApplySelectionShader);
    }

    private void ApplySelectionShader(GameObject aGameObject)
    {
        Renderer[] renderers = aGameObject.GetComponentsInChildren<Renderer>();
        if (renderers == null)
        {
            return;
        }
        renderers.ForEachExt(ApplySelectionShader);
    }

    private void ApplySelectionShader(Renderer aRenderer)
    {
        // The shared materials are remembered per renderer so removal restores the originals.
        Material[] oldMaterialList = aRenderer.sharedMaterials;

        // When the renderer is already mapped, its first recorded originals are kept, so restoring
        // never brings back tinted materials.
        if (!mSelectionRendererToMaterialMap.ContainsKey(aRenderer))
        {
            mSelectionRendererToMaterialMap.Add(aRenderer, oldMaterialList);
        }

        // Reading materials gives the renderer's own instances, while the map is keyed by the
        // shared originals.
        Material[] matList = aRenderer.materials;

        for (int i = 0, iCount = oldMaterialList.Length; i < iCount; i++)
        {
            Material oldMat = oldMaterialList[i];

            // Selection materials are cached per original material, so objects sharing a material
            // also share its tint.
            if (!mSelectionOldToNewMaterialMap.TryGetValue(oldMat, out var mat))
            {
                // The copy starts from the renderer's material and swaps only the shader, keeping
                // its other properties.
                Material newMat = new Material(matList[i]);
                newMat.shader = mSelectionShaderInstance;

                mat = newMat;
                mSelectionOldToNewMaterialMap.Add(oldMat, mat);
            }

            matList[i] = mat;
        }

        // The array must be assigned back; changing matList alone leaves the renderer unchanged.
        aRenderer.materials = matList;
    }

    private void RemoveSelectionShaderOnConventionObject()
    {
        GameObject[] aReceivingSelectionShaderList = SelectedObject.BoothController.Properties.ObjectsReceivingSelectionShaderList;
        if (aReceivingSelectionShaderList == null)
        {
            return;
        }
        aReceivingSelectionShaderList.ForEachExt(RemoveSelectionShader);
    }

    private void RemoveSelectionShader(GameObject aGameObject)
    {
        Renderer[] renderers = aGameObject.GetComponentsInChildren<Renderer>();
        if (renderers == null)
        {
            return;
        }
        renderers.ForEachExt(RemoveSelectionShader);
    }

    /// <summary>
    /// Renderers that were never tinted are left as they are.
    /// </summary>
    private void RemoveSelectionShader(Renderer aRenderer)
    {
        if (!mSelectionRendererToMaterialMap.TryGetValue(aRenderer, out var oldMaterialList))
        {
            return;
        }

        aRenderer.materials = oldMaterialList;
        mSelectionRendererToMaterialMap.Remove(aRenderer);
    }

    public void ApplyValidPlacementColor()
    {
        // Each state is applied once; repeated calls in the same state skip the material loop.
        if (CurrentFloorObjectPlacementState == EFloorObjectPlacementState.Valid)
        {
            return;
        }

        CurrentFloorObjectPlacementState = EFloorObjectPlacementState.Valid;
        // Tints every cached selection material, not only those on the selected object.
        foreach (KeyValuePair<Material, Material> kvp in mSelectionOldToNewMaterialMap)
        {
            kvp.Value.SetColor(SelectionShaderColorKey, ValidPlacementColor);
        }
    }

    /// <summary>
    /// Uses the same skip rule as the valid tint, with red for overlapping placements.
    /// </summary>
    public void ApplyInvalidPlacementColor()
    {
        if (CurrentFloorObjectPlacementState == EFloorObjectPlacementState.Invalid)
        {
            return;
        }

        CurrentFloorObjectPlacementState = EFloorObjectPlacementState.Invalid;
        foreach (KeyValuePair<Material, Material> kvp in mSelectionOldToNewMaterialMap)
        {
            kvp.Value.SetColor(SelectionShaderColorKey, InvalidPlacementColor);
        }
    }

    /// <summary>
    /// Restores the plain white selection tint; it is called on cancel and on touch up after a
    /// valid drag.
    /// </summary>
    public void ApplyNeutralPlacementColor()
    {
        if (CurrentFloorObjectPlacementState == EFloorObjectPlacementState.None)
        {
            return;
        }

        CurrentFloorObjectPlacementState = EFloorObjectPlacementState.None;
        foreach (KeyValuePair<Material, Material> kvp in mSelectionOldToNewMaterialMap)
        {
            kvp.Value.SetColor(SelectionShaderColorKey, SelectionColor);
        }
    }
}
