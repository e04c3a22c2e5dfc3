/*
 * Runs the convention floor editor: it keeps the list of every booth on the floor and lets one
 * booth at a time be selected, dragged, rotated, bought, sold, sped up or repaired. It also writes
 * all booths into the save state. Dragging an item from the inventory tray makes HandleOnMouseMove
 * start SetNewItemToAdd, which loads the prefab, fills it from its template and hands it to
 * AddNewConventionObject. A touch on a placed booth goes through OnConventionFloorClicked into
 * StartConventionObjectEdition. The edition menu's buttons end in ValidateConventionObjectEdition,
 * CancelConventionObjectMovement or RemoveConventionObject, and each path finishes in
 * EndConventionObjectEdition. Most selection changes go through the SelectedObject setter, which
 * swaps the selection shader, collision hook and Select/UnSelect calls. Grid size comes from the
 * purchased expansion count, and booths read from a save come back through
 * AddNewConventionObjectFromSave.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.convention.level;
using allalor.conman.input;
using com.garrarel.conman.reward.type;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

/// <summary>
/// Singleton module. OnModuleReady subscribes it to input, save, convention, combat and inventory
/// events, and Destroy removes those subscriptions.
/// </summary>
public class LevelEditorManager : AbstractModule<LevelEditorManager>
{
    /// <summary>
    /// Records which tint was last written into the selection materials, so the
    /// Apply*PlacementColor methods can skip writing the same colour again.
    /// </summary>
    public enum EColliderColorState : byte
    {
        None,
        Valid,
        Invalid,
    }
    
    /// <summary>
    /// A template with this referenceId is left out of the unlockable list and gets the
    /// WrayBoothRData container when spawned. It is never counted as a VIP booth, and it is the
    /// booth the WrayBooth property searches for.
    /// </summary>
    private const int WrayBoothReferenceId = 42;
    /// <summary>
    /// Compared with Template.buildCurrencyType when a new booth is paid for; any value other than
    /// these two charges nothing.
    /// </summary>
    private const int CoinsCurrencyType = 1;
    private const int DiamondsCurrencyType = 2;

    /// <summary>
    /// Both depths are set from the active skin in ConventionLaunched. Their sum is added around
    /// the buildable grid by TotalFloorSize, and OuterSafeZoneDepth also offsets both door
    /// positions.
    /// </summary>
    public int InnerSafeZoneDepth;
    public int OuterSafeZoneDepth;

    /// <summary>
    /// These inspector defaults are overwritten from the convention configuration by
    /// UpdateConventionGrid.
    /// </summary>
    public int m_InitialGridSize = 40;
    public int m_MaximumGridSize = 160;
    public int m_ExpandIncrease = 4;
    /// <summary>
    /// Copied into each floor object's LerpSpeed when it is spawned or loaded from a save.
    /// </summary>
    public int m_LerpSpeed = 20;
    public int m_TileSpaceAtWall;

    /// <summary>
    /// Instantiated lazily the first time a selection arrow is needed, and then reused for every
    /// selection.
    /// </summary>
    public RData m_SelectionFloorArrowRdata = null;
    /// <summary>
    /// Its target is read once in OnModuleReady, so it must already be loaded by then.
    /// </summary>
    public RData m_SelectionShaderRData = null;
    [HideInInspector]
    public bool BlockConventionFloorObjectSelection = false;
    [HideInInspector]
    public List<EInputSelectionOrder> BlockedSelectionOrdersWhenCreatingNewBooth = new List<EInputSelectionOrder>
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
    [HideInInspector]
    public List<EInputSelectionOrder> BlockedSelectionOrdersWhenCreatingMovingBooth = new List<EInputSelectionOrder>
    {
        EInputSelectionOrder.Booth,
        EInputSelectionOrder.InteractableBooth,
        EInputSelectionOrder.Facility
    };

    private ConventionController mConventionControllerInstance;
    private InventoryComponent mInventoryComponentInstance;
    private InputManager mInputManagerInstance;
    private HUDManager mHUDManagerInstance;

    private GameObject mBoothContainerInstance;
    private FloorObjectArrowScaler mFloorArrowObjectInstance;
    private UIScreen mItemDescriptionPopupHUDInstance;
    private FloorObjectEditionMenuController mFloorObjectEditionMenuInstance;
    private Shader mSelectionShaderInstance;

    /// <summary>
    /// Counts VIP booths other than the Wray booth. It goes up for each one loaded from a save or
    /// bought, and down when a placed one is removed.
    /// </summary>
    private int mVipBoothInConvention = 0;
    private ConventionFloorObject mSelectedObject;
    private AbstractBooth mNewConventionObjectToAdd;
    /// <summary>
    /// Latch that keeps HandleOnMouseMove from starting a second spawn coroutine during the same
    /// tray drag. It is cleared when the drag stops or once the object has been added.
    /// </summary>
    private bool mAddingNewConventionObject;
    /// <summary>
    /// Read on each use; drags must start below one third of the screen height.
    /// </summary>
    private float mDragZoneBottom => Screen.height / 3f;

    /// <summary>
    /// Holds every floor object, including a new booth that is not yet bought, since
    /// AddNewConventionObject adds it before payment.
    /// </summary>
    private readonly List<ConventionFloorObject> mConventionFloorObjectList = new List<ConventionFloorObject>();

    /// <summary>
    /// Snapshot of grid position, world position and rotation. It is taken when edition starts and
    /// again after a purchase, and CancelConventionObjectMovement restores it.
    /// </summary>
    private Vector2 mObjectStartingPositionOnGrid;
    private Vector3 mObjectStartingPositionInWorld;
    private byte mObjectStartingRotation;
    /// <summary>
    /// True from AddNewConventionObject until the booth is bought or removed. While it is set,
    /// unselecting removes the object instead of reverting it, and HandleOnTouchUp only adjusts the
    /// tint.
    /// </summary>
    private bool mSelectedObjectIsNew;
    private bool mFirstDragOnConventionForObject = true;
    /// <summary>
    /// Set by the first MoveConventionObject call of a drag, so the HUD is hidden and OnUp is
    /// hooked once per drag; HandleOnTouchUp clears it.
    /// </summary>
    private bool mButtonHeldDown;
    /// <summary>
    /// Makes the edition menu handlers subscribe only once. It is reset to false in
    /// ConventionLaunched and Destroy.
    /// </summary>
    private bool mEditionMenuAlreadyHooked;
    /// <summary>
    /// Cleared when a booth is selected by click and set by any move or rotation.
    /// ValidateConventionObjectEdition notifies the controller and saves only when it is set.
    /// </summary>
    private bool mSelectedObjectHasMoved = false;
    /// <summary>
    /// The new object's own selection order, saved before it is switched to MovingAsset and put
    /// back by RestoreSelectionOrder or the menu button handler.
    /// </summary>
    private EInputSelectionOrder mOldSelectionOrder;
    
    /// <summary>
    /// For each renderer, the shared materials it had before the selection shader was applied;
    /// RemoveSelectionShaderOnConventionObject puts them back.
    /// </summary>
    private readonly Dictionary<Renderer, Material[]> mSelectedMaterialMap = new Dictionary<Renderer, Material[]>();
    /// <summary>
    /// Cache from an original material to its selection-shader copy. It is never cleared, so a
    /// material shared by several booths gets a single copy, and the colour methods tint every
    /// cached copy at once.
    /// </summary>
    private readonly Dictionary<Material, Material> mSelectedMaterialMap2 = new Dictionary<Material, Material>();

    /// <summary>
    /// TrashCanObjectList holds every built garbage bin. AvailableTrashCanObjectList holds only
    /// those that are not full; the Filled and Emptied handlers move bins in and out of it.
    /// </summary>
    public readonly List<GarbageBin> TrashCanObjectList = new List<GarbageBin>();
    public readonly List<GarbageBin> AvailableTrashCanObjectList = new List<GarbageBin>();

    /// <summary>
    /// Both lists are built on first read and then cached. The unlockable list keeps enabled,
    /// non-stackable, non-Wray templates whose levelRequirement is at or above the user level at
    /// that moment, and OnLevelChanged removes entries as their level is reached.
    /// </summary>
    private List<AbstractBooth> mUnlockableBoothTemplateList;
    private List<VipBooth> mVipBoothTemplateList;
    private List<AbstractBooth> UnlockableBoothTemplateList => 
        mUnlockableBoothTemplateList ?? (mUnlockableBoothTemplateList = TemplateManager.Instance.GetTemplateListByType<AbstractBooth>().FindAll(template => template.enabled && !template.stackable && template.referenceId != WrayBoothReferenceId && template.levelRequirement >= InventoryModule.Instance.UserLevel));
    private List<VipBooth> VipBoothTemplateList => 
        mVipBoothTemplateList ?? (mVipBoothTemplateList = TemplateManager.Instance.GetTemplateList<VipBooth>().FindAll(template => template.enabled));

    /// <summary>
    /// One aura instance is reused and moved between decorations. The coroutine handle lets a new
    /// request stop a load that is still running.
    /// </summary>
    private Coroutine mDecoAuraVfxLoadingCoroutine;
    private GameObject mDecoAuraVfx;
    
    public event Action ToggleDescriptionPanelDelegate;
    public event Action DisplayShowdownHudElementDelegate;
    
    public event Action<bool> ToggleEditModeEventDelegate;
    public event Action<ConventionFloorObject> AddObjectToConvention;
    public event Action<ConventionFloorObject> RemoveObjectFromConvention;
    public event Action<ConventionFloorObject> ObjectWasRepaired;
    public event Action SelectConventionFloorObject;
	public event Action SelectAttendant;
	public event Action SelectInventoryTrayConventionObject;

    public event Action<BoothController> UnselectConventionFloorObject;
    public event Action<int> ConventionFloorItemCreated;
    public event Action ConventionFloorItemBought;
    public event Action FloorExpanding;
    public event Action FloorExpanded;
    public event Action FloorExpansionCanceled;

    /// <summary>
    /// Counts built garbage bins only, so bins still under construction are not included;
    /// HandleOnSellItemClicked uses it to keep the last bin.
    /// </summary>
    public int GarbageBinsCount { get; private set; }
    public int VipBoothCount { get { return mVipBoothInConvention; } }

    /// <summary>
    /// The setter unhooks the old selection (restores its materials, drops the collision handler,
    /// calls UnSelect), stores the new one and applies the shader. It then raises
    /// SelectConventionFloorObject only if the value changed, and finally records, selects and
    /// hooks the new object.
    /// </summary>
    public ConventionFloorObject SelectedObject
    {
        get { return mSelectedObject; }
        private set
        {
            if(BlockConventionFloorObjectSelection) return;
            ConventionFloorObject tmpLastSelected = mSelectedObject;
            if(mSelectedObject != null) 
            {
                RemoveSelectionShaderOnConventionObject(SelectedObject);
                mSelectedObject.OnCollisionChanged -= OnSelectedObjectCollisionChanged;
                mSelectedObject.UnSelect();
            }
            mSelectedObject = value;
            
            if(mSelectedObject != null)
            {
                ApplySelectionShaderOnSelectedObject();
            }
            
            // Assigning null while something is selected still raises the event, but returns
            // below, so LastSelectedObject keeps the previous object.
            if (mSelectedObject != tmpLastSelected) SelectConventionFloorObject?.Invoke();
            if (mSelectedObject == null) return;

            LastSelectedObject = mSelectedObject;
            mSelectedObject.Select();

            mSelectedObject.OnCollisionChanged += OnSelectedObjectCollisionChanged;
        }
    }

    /// <summary>
    /// Square of side TotalFloorSize; for example a current grid of 40 with safe zones 2 and 3
    /// gives (45, 45).
    /// </summary>
    public Vector2 GridSize => TotalFloorSize * Vector2.one;

    private WrayBoothController mWrayBooth = null;

    /// <summary>
    /// Searches the floor list only while nothing is cached and keeps the first match. If no Wray
    /// booth exists it returns null, and the next read scans again.
    /// </summary>
    public WrayBoothController WrayBooth
    {
        get
        {
            if (mWrayBooth == null)
            {
                for (int i = 0, max = ConventionFloorObjectList.Count; i < max; i++)
                {
                    ConventionFloorObject conventionFloorObject = ConventionFloorObjectList[i];
                    WrayBoothController wrayBoothController = conventionFloorObject.GetComponent<WrayBoothController>();
                    if (wrayBoothController == null) continue;
                    if (wrayBoothController.Template.referenceId != WrayBoothReferenceId) continue;
                    mWrayBooth = wrayBoothController;
                    break;
                }
            }
            return mWrayBooth;
        }
    }

    private AttendantController mLastSelectedAttendant;
    
    /// <summary>
    /// The setter ignores null, so the last attendant survives a cleared selection. Every non-null
    /// assignment raises SelectAttendant, even if the value is the same.
    /// </summary>
    public AttendantController LastSelectedAttendant
    {
        get { return mLastSelectedAttendant; }
        set
        {
            if (value == null) return;
            mLastSelectedAttendant = value;
            SelectAttendant?.Invoke();
        }
    }

    public ConventionFloorObject LastSelectedObject { get; private set; }
    public int NumberOfPurchasedExpands { get; private set; }

    /// <summary>
    /// With 40 initial, an increase of 4 and 3 expansions, CurrentGridSize is 40 + 12 = 52. After
    /// 31 expansions, 40 + 124 = 164 is capped at the maximum of 160, and CanExpandConvention turns
    /// false.
    /// </summary>
    private int CurrentExpandSize => NumberOfPurchasedExpands * m_ExpandIncrease;
    private int SafeZoneSize => InnerSafeZoneDepth + OuterSafeZoneDepth;
    public int CurrentGridSize => Math.Min(m_InitialGridSize + CurrentExpandSize, m_MaximumGridSize);
    public int TotalFloorSize => CurrentGridSize + SafeZoneSize;

    /// <summary>
    /// True only while a selected object has never been placed and its first drag has not finished;
    /// HandleOnTouchUp clears the flag after that drag.
    /// </summary>
    public bool FirstDragOnConventionForObject
    {
        get { return SelectedObject != null && mFirstDragOnConventionForObject == true && SelectedObject.IsObjectPlaced == false; }
        private set { mFirstDragOnConventionForObject = value; }
    }

    public bool IsInBuildingMode { get; private set; }

    public EditModeState CurrentEditorState
    {
        // Reads from the edition menu instance, so it can only be used once that menu has loaded.
        get { return mFloorObjectEditionMenuInstance.CurrentEditorState; }
    }

    public InventoryTrayHUDController InventoryTrayHUD { get; private set; }
    
    public LevelEditorGrid LevelEditorGridInstance { get; private set; }

    public List<ConventionFloorObject> ConventionFloorObjectList
    {
        get { return mConventionFloorObjectList; }
    }

    public Vector3 EntranceDoorPosition { get; private set; }
    /// <summary>
    /// The exit is centred on x and sits 25 units beyond the outer safe zone on the negative z
    /// side. With grid 40 and outer depth 3 it is at (20, 0, -28), while the entrance set elsewhere
    /// is at (-3, 0, 17.5).
    /// </summary>
    public Vector3 ExitDoorPosition => new Vector3(CurrentGridSize / 2f, 0f, -OuterSafeZoneDepth - 25f);

    public bool CanExpandConvention => m_MaximumGridSize > CurrentGridSize;

    public EColliderColorState CurrentColliderColorState;

    /// <summary>
    /// The shader reference is taken first, because selecting anything later applies that shader.
    /// HandleOnMouseMove stays subscribed for the module's whole lifetime.
    /// </summary>
    protected override void OnModuleReady()
    {
        ObtainShaderReferences();
        mHUDManagerInstance = HUDManager.Instance;

        mInputManagerInstance = InputManager.Instance;
        mInputManagerInstance.OnMove += HandleOnMouseMove;

        ConventionModule.Instance.ConventionLaunched += ConventionLaunched;
        SaveModule.Instance.SaveStateLoading += OnSaveStateLoading;
        SaveModule.Instance.SaveStateSaving += OnSaveStateSaving;
        
        CombatModule.Instance.CombatEnded += OnCombatEnded;
        InventoryModule.Instance.LevelChanged += OnLevelChanged;

        SelectInventoryTrayConventionObject += BlockBoothSelectionOrders;
    }

    protected override void OnTemplateFilesUpdated()
    {
        // Re-reads the grid limits from configuration through a delayed call rather than at once.
        ApplicationManager.Instance.DelayCall(UpdateConventionGrid, 1);
    }
    
    private void UpdateConventionGrid()
    {
        m_InitialGridSize = ConventionModule.Instance.Configuration.initialGridSize;
        m_MaximumGridSize = ConventionModule.Instance.Configuration.maximumGridSize;
        m_ExpandIncrease = ConventionModule.Instance.Configuration.expansionSize;
    }

    protected override void OnSaveStateUnloaded()
    {
    }

    #region Mono

    #region Update

    private void Update()
    {
        if (SelectedObject != null && SelectedObject.IsBuilt == false && mFloorObjectEditionMenuInstance != null)
        {
            mFloorObjectEditionMenuInstance.ToggleAcceptButton(SelectedObject.IsCollidingWithOtherObject == false);
        }
    }

    #endregion

    #endregion

    #region Callbacks

    /// <summary>
    /// Safe zones are read before EntranceDoorPosition because that position depends on
    /// OuterSafeZoneDepth and CurrentGridSize.
    /// </summary>
    private void ConventionLaunched()
    {
        InnerSafeZoneDepth = ConventionModule.Instance.ActiveConventionSkin.InnerWallSafeZone;
        OuterSafeZoneDepth = ConventionModule.Instance.ActiveConventionSkin.OuterWallSafeZone;
        EntranceDoorPosition = new Vector3(-OuterSafeZoneDepth, 0f, (CurrentGridSize / 2f) - 2.5f);

        mSelectedObjectIsNew = false;
        mFirstDragOnConventionForObject = true;
        mButtonHeldDown = false;
        mEditionMenuAlreadyHooked = false;
        IsInBuildingMode = false;

        // Writes the field directly rather than using the setter, so no UnSelect, shader removal
        // or selection event happens here.
        mSelectedObject = null;
        mNewConventionObjectToAdd = null;
        mAddingNewConventionObject = false;
    }

    /// <summary>
    /// Every external module is checked with IsInstantiated before unsubscribing, because those
    /// modules may already be gone during teardown.
    /// </summary>
    protected override void Destroy()
    {
        // Only FloorExpanded is cleared; the other events keep their subscribers.
        FloorExpanded = null;

        if (mInputManagerInstance)
        {
            mInputManagerInstance.OnMove -= HandleOnMouseMove;
            mInputManagerInstance.OnUp -= HandleOnTouchInputReleased;
        }
        
        if (SaveModule.IsInstantiated)
        {
            SaveModule.Instance.SaveStateLoading -= OnSaveStateLoading;
            SaveModule.Instance.SaveStateSaving -= OnSaveStateSaving;
        }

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
            mFloorObjectEditionMenuInstance.OnCancelBuyClicked -= OnFloorObjectEditionMenuButtonClick;
            mFloorObjectEditionMenuInstance.OnBuyItemClicked -= OnFloorObjectEditionMenuButtonClick;
        }

        if (ConventionModule.IsInstantiated)
        {
            ConventionModule.Instance.ConventionLaunched -= ConventionLaunched;
        }
        
        if (CombatModule.IsInstantiated)
        {
            CombatModule.Instance.CombatEnded -= OnCombatEnded;
        }
        
        if (InventoryModule.IsInstantiated)
        {
            InventoryModule.Instance.LevelChanged -= OnLevelChanged;
        }

        SelectInventoryTrayConventionObject -= BlockBoothSelectionOrders;
    }

    /// <summary>
    /// Restores the expansion count, which in turn fixes CurrentGridSize. A null BoothList is
    /// replaced with an empty list so that OnOpenStateSaving can call Clear on it.
    /// </summary>
    private void OnSaveStateLoading(GenericSaveState aSaveState)
    {
        NumberOfPurchasedExpands = aSaveState.FloorExpansions;

        if (aSaveState.BoothList == null)
        {
            aSaveState.BoothList = new List<BoothData>();
        }
    }

    /// <summary>
    /// Rebuilds BoothList from the floor list, in list order. Each booth's own SaveData object is
    /// added and then updated in place, so the values written later in the loop end up in the saved
    /// list.
    /// </summary>
    private void OnSaveStateSaving(GenericSaveState aSaveState)
    {
        aSaveState.FloorExpansions = NumberOfPurchasedExpands;

        aSaveState.BoothList.Clear();
        for (int index = ConventionFloorObjectList.Count, i = 0; i < index; i++)
        {
            ConventionFloorObject conventionFloorObject = ConventionFloorObjectList[i];
            BoothData boothData = conventionFloorObject.BoothController.SaveData;
            aSaveState.BoothList.Add(boothData);
            switch (conventionFloorObject.BoothController.BoothType)
            {
                case EBoothType.GarbageBin:
                    GarbageBin garbageBin = conventionFloorObject.GetComponent<GarbageBin>();
                    // This continue moves to the next booth, so an entry whose component is
                    // missing is saved without refreshed id, position, rotation or health.
                    if (garbageBin == null) continue;
                    GarbageBoothData garbageBoothData = (GarbageBoothData)boothData;
                    garbageBoothData.LitterQuantity = garbageBin.LitterQuantity;
                    break;
                case EBoothType.Toilet:
                    ToiletController toiletController = conventionFloorObject.GetComponent<ToiletController>();
                    if (toiletController == null) continue;
                    ToiletsBoothData toiletsBoothData = (ToiletsBoothData)boothData;
                    toiletsBoothData.IsOverflowing = toiletController.IsToiletOverflowing;
                    toiletsBoothData.OverflowProgress = toiletController.OverflowProgress;
                    break;
            }

            boothData.UniqueId = conventionFloorObject.UniqueId;
            boothData.ReferenceIdentifier = conventionFloorObject.ReferenceIdentifier;
            // The casts drop fractional grid coordinates and keep only the low 8 bits, so
            // positions must stay within 0 to 255.
            boothData.GridX = (byte) conventionFloorObject.GridPosition.x;
            boothData.GridZ = (byte) conventionFloorObject.GridPosition.y;
            boothData.Rotation = conventionFloorObject.Rotation;
            // Health is stored for every booth type except GarbageBin and None.
            if (conventionFloorObject.BoothController.BoothType != EBoothType.GarbageBin
                && conventionFloorObject.BoothController.BoothType != EBoothType.None)
            {
                boothData.NormalizedHealth = conventionFloorObject.BoothController.Health.NormalizedHealth;
            }
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Shows the same two screens as DisplayHUD but in the opposite order, and does not initialize
    /// the grid.
    /// </summary>
    public void DisplayLevelEditorHUD()
    {
        mHUDManagerInstance.DisplayHud(EScreen.HudInventoryTray, OnInventoryTrayHUDLoaded);
        mHUDManagerInstance.DisplayHud(EScreen.HudFloorObjectEditionMenu);
    }

    /// <summary>
    /// This and the next three setters keep the first non-null value; once a reference is set,
    /// later calls are ignored.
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

    public void SetInventoryComponent(InventoryComponent aInventoryComponent)
    {
        if (mInventoryComponentInstance == null)
        {
            mInventoryComponentInstance = aInventoryComponent;
        }
    }
    
    /// <summary>
    /// Acts only on the currently selected object. A valid position commits the edit; an invalid
    /// one reverts the move and ends edition.
    /// </summary>
    public void ClickedOutsideOfTheCurrentBooth(bool objectPositionValid, ConventionFloorObject aObject)
    {
        if(SelectedObject != aObject) return;
        
        //Does not valid the operation if the menu is in a confirmation process.
        if(mFloorObjectEditionMenuInstance.CurrentEditorState == EditModeState.ConfirmSpeedBuilding 
           || mFloorObjectEditionMenuInstance.CurrentEditorState == EditModeState.ConfirmSell
           || mFloorObjectEditionMenuInstance.CurrentEditorState == EditModeState.ConfirmSpeedRepair
           || TutorialModule.Instance.IsTutorialActive())
            return;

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
    /// Only raises the event; nothing in this method changes the floor.
    /// </summary>
    public void PrepareFloorExpansion()
    {
        if (FloorExpanding != null)
        {
            FloorExpanding();
        }
    }

    public void CancelFloorExpansion()
    {
        if (FloorExpansionCanceled != null)
        {
            FloorExpansionCanceled();
        }
    }

    /// <summary>
    /// Raises the count, logs the new total, and moves the entrance because CurrentGridSize has
    /// grown. FloorExpanded is raised last, so its listeners see the new sizes.
    /// </summary>
    public void ExpandConvention()
    {
        NumberOfPurchasedExpands++;

        LogFloorExpansionAnalytic(NumberOfPurchasedExpands);

        EntranceDoorPosition = new Vector3(-OuterSafeZoneDepth, 0f, (CurrentGridSize / 2f) - 2.5f);

        if (FloorExpanded != null)
        {
            FloorExpanded();
        }
    }

    /// <summary>
    /// Raising this event also blocks the creation selection orders, through the handler subscribed
    /// in OnModuleReady.
    /// </summary>
    public void ObjectSelectedInEditorMenu()
    {
        if (SelectInventoryTrayConventionObject != null)
        {
            SelectInventoryTrayConventionObject();
        }
    }

    /// <summary>
    /// A new, unbought object is removed; its refund applies only if it was already placed. A
    /// placed object is reverted when forced or when colliding, and committed otherwise.
    /// </summary>
    public void UnselectCurrentObject(bool forceReset = false)
    {
        if (SelectedObject == null) return;

        if (mSelectedObjectIsNew)
        {
            InputManager.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
            RemoveConventionObject();
            return;
        }
        
        if (forceReset || SelectedObject.IsCollidingWithOtherObject)
        {
            CancelConventionObjectMovement();
            EndConventionObjectEdition();
        }
        else
        {
            ValidateConventionObjectEdition();
        }
    }
    
    public void DisplayHUD()
    {
        mHUDManagerInstance.DisplayHud(EScreen.HudFloorObjectEditionMenu);
        mHUDManagerInstance.DisplayHud(EScreen.HudInventoryTray, OnInventoryTrayHUDLoaded);
        LevelEditorGridInstance.Initialize();
    }

    /// <summary>
    /// A booth already in repair only refreshes its timer. Otherwise the menu is switched to the
    /// speed-repair state first if this booth is selected, and then the repair starts.
    /// </summary>
    public void StartRepairOnBooth(ConventionFloorObject aConventionFloorObject)
    {
        if (aConventionFloorObject.IsInRepair)
        {
            aConventionFloorObject.RefreshRepairTime();
            return;
        }
        
        if (aConventionFloorObject == SelectedObject)
        {
            mFloorObjectEditionMenuInstance.ToggleUI(EditModeState.SpeedRepair);
        }
        
        aConventionFloorObject.Repair();
    }

    #endregion

    #region Private Methods
    
    /// <summary>
    /// Collects from both the booth and its merchant, then clears the selection through the setter,
    /// so the booth is not opened for edition.
    /// </summary>
    private void CollectMoneyFromBooth()
    {
        BoothController boothController = SelectedObject.GetComponent<BoothController>();
        boothController.CollectMoney();
        boothController.Merchand.CollectMoney();
        SelectedObject = null;
    }

    #region Inventory HUD

    /// <summary>
    /// Subscribes the drag handlers each time the tray finishes loading.
    /// </summary>
    private void OnInventoryTrayHUDLoaded(UIScreen aUIScreen)
    {
        InventoryTrayHUD = (InventoryTrayHUDController)aUIScreen;
        InventoryTrayHUD.DragInventoryItem += HandleOnInventoryItemDragged;
        InventoryTrayHUD.StopDraggingItem += HandleOnStopDraggingInventoryItem;
    }

    /// <summary>
    /// Remembers the dragged template; HandleOnMouseMove decides when to spawn it.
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
    /// Picks the container by template (Wray or booth type), loads the container and the prefab
    /// RData if needed, and parents the prefab under the container. It then copies template values
    /// into the controller components and hands the result to AddNewConventionObject.
    /// </summary>
    private IEnumerator SetNewItemToAdd(AbstractBooth aAbstractBooth, Vector2 aPosition)
    {
        RData containerRData = aAbstractBooth.referenceId == WrayBoothReferenceId
            ? ResourceModule.Instance.Booth.WrayBoothRData
            : ResourceModule.Instance.Booth.GetContainerRDataFromType((EBoothType) aAbstractBooth.boothType);
        RData rdata = ResourceModule.Instance.Booth.GetBoothPrefabRData(aAbstractBooth.referenceString);
        if (!containerRData.IsLoaded)
        {
            yield return containerRData.Load();
        }
        
        if (!rdata.IsLoaded)
        {
            yield return rdata.Load();
        }

        GameObject container = (containerRData.target as GameObject).Instantiate();
        GameObject newGameObject = (GameObject)Instantiate(rdata.target);
        newGameObject.transform.SetParent(container.transform, false);
        
        ConventionFloorObject floorInner = container.GetComponent<ConventionFloorObject>();
        floorInner.Template = aAbstractBooth;
        floorInner.ReferenceIdentifier = aAbstractBooth.referenceId;

        BoothController boothController = container.GetComponent<BoothController>();
        boothController.SetTemplate(aAbstractBooth);
        boothController.FetchBoothProperties();

        if (boothController.Merchand != null)
        {
            boothController.Merchand.UnitPrice = aAbstractBooth.incomePerSale;
            // Example: maximumSales 10 and incomePerSale 5 give a MaxMoney of 50.
            boothController.Merchand.MaxMoney = aAbstractBooth.maximumSales * aAbstractBooth.incomePerSale;
        }

        if (boothController.VisitorsSystem != null)
        {
            boothController.VisitorsSystem.Capacity = aAbstractBooth.attendeeCapacity;
        }
        
        Health healthSystem = container.GetComponent<Health>();
        if (healthSystem != null)
        {
            healthSystem.CurrentHealth = aAbstractBooth.health;
            healthSystem.MaximumHealth = aAbstractBooth.health;
        }

        VisitorsSystem visitorsSystem = container.GetComponent<VisitorsSystem>();
        if (visitorsSystem != null)
        {
            // The float time is truncated, so 12.7 seconds becomes 12.
            visitorsSystem.VisitTimeLimitInSeconds = (int)aAbstractBooth.timeSpentAtBooth;
        }
        
        // The save-data subclass is chosen here so that the casts in OnSaveStateSaving match the
        // booth type.
        switch ((EBoothType)aAbstractBooth.boothType)
        {
            case EBoothType.GarbageBin:
                container.GetComponentInChildren<GarbageBin>().Initialize((GarbageBinBooth) aAbstractBooth);
                boothController.SetSaveData(new GarbageBoothData());
                break;
            case EBoothType.Toilet:
                ToiletController toiletController = container.GetComponent<ToiletController>();
                toiletController.SetValue((ToiletBooth)aAbstractBooth);
                boothController.SetSaveData(new ToiletsBoothData());
                break;
            default:
                boothController.SetSaveData(new BoothData());
                break;
        }

        AddNewConventionObject(container, aPosition);
    }

    #endregion

    /// <summary>
    /// Needs SelectedObject to be non-null, since the arrow and the aura both read it.
    /// </summary>
    private void OnFloorObjectEditionMenuLoaded(UIScreen aUIScreen)
    {
        mFloorObjectEditionMenuInstance = aUIScreen.GetComponent<FloorObjectEditionMenuController>();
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
            mFloorObjectEditionMenuInstance.OnCancelBuyClicked += OnFloorObjectEditionMenuButtonClick;
            mFloorObjectEditionMenuInstance.OnBuyItemClicked += OnFloorObjectEditionMenuButtonClick;
        }
        
        mFloorObjectEditionMenuInstance.SetSelectedObject(SelectedObject);
        mFloorObjectEditionMenuInstance.ToggleUI(GetEditModeState());

        SetMovableFloorArrowToConventionItem(SelectedObject.gameObject.transform, !SelectedObject.IsCollidingWithOtherObject);

        SetDecoAuraVfxToDeco();
    }
    
    /// <summary>
    /// The checks run in priority order: new booth, then unbuilt, then in repair, then plain
    /// selected.
    /// </summary>
    private EditModeState GetEditModeState()
    {
        if (mSelectedObjectIsNew)
        {
            return EditModeState.Buy;
        }
        
        if (!SelectedObject.IsBuilt)
        {
            return EditModeState.Building;
        }

        if (SelectedObject.IsInRepair)
        {
            return EditModeState.SpeedRepair;
        }
        
        return EditModeState.Selected;
    }
    
    /// <summary>
    /// Unblocks the creation orders after a fight, whatever its outcome.
    /// </summary>
    private void OnCombatEnded(CombatOutcome aCombatOutcome)
    {
        InputManager.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
    }

    /// <summary>
    /// Sends a notification for each unlockable template whose requirement equals the new level,
    /// and removes those templates from the cached list. Unless one of them is a VIP booth, it then
    /// looks up this level's unlock rewards. If any reward has type 9, it notifies every enabled
    /// VIP template.
    /// </summary>
    private void OnLevelChanged()
    {
        byte level = InventoryModule.Instance.UserLevel;
        
        List<AbstractBooth> removeList = new List<AbstractBooth>();
        UnlockableBoothTemplateList.ForAll(template => template.levelRequirement == level, template =>
        {
            ConventionNotificationInfo info = new ConventionNotificationInfo(true)
            {
                PhoneNotificationIcon = EPhoneNotificationIconType.FloorObject,
                TargetSpecificId = template.referenceId
            };

            ConventionNotificationManager.Instance.AddNotification(info, false);
            removeList.Add(template);
        });

        UnlockableBoothTemplateList.RemoveRange(removeList);

        bool containsVip = removeList.Any(template => template is VipBooth);
        if (containsVip)
        {
            return;
        }

        ConventionLevel conventionLevel = ConventionModule.Instance.GetConventionLevels().Find(template => template.level == level);
        // Relies on a ConventionLevel entry existing for the current level.
        List<Reward> unlockableContractReward = conventionLevel.unlockReward.FindAll(reward => reward.type == 9);
        if (unlockableContractReward.Count <= 0)
        {
            return;
        }

        VipBoothTemplateList.ForEach(template =>
        {
            ConventionNotificationInfo info = new ConventionNotificationInfo(true)
            {
                PhoneNotificationIcon = EPhoneNotificationIconType.FloorObject,
                TargetSpecificId = template.referenceId
            };

            ConventionNotificationManager.Instance.AddNotification(info, false);
        });
    }

    private void BlockBoothSelectionOrders()
    {
        InputManager.Instance.BlockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
    }
    
    /// <summary>
    /// Subscribed after HandleOnBuyItemClicked and HandleOnCancelBuyClicked, so it runs after them.
    /// The Unity bool check skips restoring the order when cancel has already destroyed and
    /// deselected the object.
    /// </summary>
    private void OnFloorObjectEditionMenuButtonClick()
    {
        InputManager.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
        InputManager.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingMovingBooth);
        if (mSelectedObject)
        {
            mSelectedObject.SetSelectionOrder(mOldSelectionOrder);
        }
    }

    #region Convention Objects

    /// <summary>
    /// Ignores null, the already selected booth, and garbage bins or toilets that need maintenance.
    /// With nothing selected it selects the booth, unless that booth blocks the editor. With
    /// another booth selected it switches, except while a new booth is being placed.
    /// </summary>
    private void OnConventionFloorClicked(ConventionFloorObject aConventionFloorObject)
    {
        if (aConventionFloorObject == null || SelectedObject == aConventionFloorObject)
        {
            return;
        }

        GarbageBin garbageBin = aConventionFloorObject.BoothController as GarbageBin;
        if (garbageBin != null && garbageBin.RequireMaintenance)
        {
            return;
        }

        ToiletController toiletController = aConventionFloorObject.BoothController as ToiletController;
        if (toiletController != null && toiletController.RequireMaintenance)
        {
            return;
        }

        mSelectedObjectHasMoved = false;
        ToggleEditModeEvent(true);
        
        if (SelectedObject == null)
        {
            if (aConventionFloorObject.BoothController.mBlockedInputForLevelEditorManager)
            {
                return;
            }
            SelectedObject = aConventionFloorObject;
            SelectBoothOrCollectMoney();
            return;
        }

        if (mSelectedObjectIsNew == false && SelectedObject != aConventionFloorObject)
        {
            SelectBoothOrCollectMoneyWhileSelected(aConventionFloorObject);
        }
    }

    /// <summary>
    /// A booth whose merchant bank is full is collected instead of edited, but only while the
    /// building panel is closed; otherwise the select sound plays and edition starts.
    /// </summary>
    private void SelectBoothOrCollectMoney()
    {
        if (!SelectedObject) return;

        BoothController boothController = SelectedObject.GetComponentInParent<BoothController>();
        if (boothController.Merchand != null && boothController.Merchand.MaxMoneyInBankReached() &&
            !InventoryTrayHUD.IsBuildingPanelOpened())
        {
            ConManAudioManager.Instance.PlaySFX("sfx_ui_rewardBubble");
            CollectMoneyFromBooth();
        }
        else
        {
            PlaySelectSound(boothController);
            StartConventionObjectEdition(false);
        }
    }

    /// <summary>
    /// A colliding previous selection is reverted before the switch. A non-colliding one stays
    /// wherever it was moved.
    /// </summary>
    private void SelectBoothOrCollectMoneyWhileSelected(ConventionFloorObject aConventionFloorObject)
    {
        if (SelectedObject.IsCollidingWithOtherObject)
        {
            CancelConventionObjectMovement();
        }

        if (UnselectConventionFloorObject != null)
        {
            UnselectConventionFloorObject(SelectedObject.GetComponent<BoothController>());
        }

        DisplayShowdownHudElement();
        SelectedObject = aConventionFloorObject;
        SelectBoothOrCollectMoney();
    }

    /// <summary>
    /// Takes the revert snapshot. The repair handler is removed before it is added, so repeated
    /// edits never subscribe it twice. The menu reference is cleared and OnUp is hooked, so the
    /// menu opens on the release that follows.
    /// </summary>
    private void StartConventionObjectEdition(bool aSelectedObjectIsNew)
    {
        mSelectedObjectIsNew = aSelectedObjectIsNew;
        mObjectStartingPositionOnGrid = SelectedObject.GridPosition;
        mObjectStartingPositionInWorld = SelectedObject.gameObject.transform.position;
        mObjectStartingRotation = SelectedObject.Rotation;

        if (mSelectedObjectIsNew)
        {
            mHUDManagerInstance.HideHud(EScreen.HudInventoryTray);
        }

        mSelectedObject.OnBoothRepaired -= HandleOnConventionObjectRepaired;
        mSelectedObject.OnBoothRepaired += HandleOnConventionObjectRepaired;

        if (DisplayShowdownHudElementDelegate != null)
        {
            DisplayShowdownHudElementDelegate();
        }

        InventoryTrayHUD.CloseLevelEditor();

        mFloorObjectEditionMenuInstance = null;
        mInputManagerInstance.OnUp += HandleOnTouchInputReleased;
    }
    
    /// <summary>
    /// One-shot handler: it unhooks itself, then reuses the menu screen if it exists or loads it
    /// with the same callback.
    /// </summary>
    public void HandleOnTouchInputReleased(TouchInfo aTouchInfo)
    {
        mInputManagerInstance.OnUp -= HandleOnTouchInputReleased;

        var uiScreen = mHUDManagerInstance.GetHudScreen(EScreen.HudFloorObjectEditionMenu);
        if (uiScreen != null)
        {
            mHUDManagerInstance.ShowHud(EScreen.HudFloorObjectEditionMenu);
            OnFloorObjectEditionMenuLoaded(uiScreen);
        }
        else
        {
            mHUDManagerInstance.DisplayHud(EScreen.HudFloorObjectEditionMenu, OnFloorObjectEditionMenuLoaded);
        }
    }

    /// <summary>
    /// One-shot handler. Garbage bins are registered only once built, and a newly built bin is
    /// always counted as available. The booth then goes to the controller's list, and listeners
    /// hear AddObjectToConvention.
    /// </summary>
    private void HandleOnConventionObjectBuilt(ConventionFloorObject aConventionFloorObject)
    {
        if (aConventionFloorObject == null)
        {
            return;
        }

        aConventionFloorObject.OnBoothBuilt -= HandleOnConventionObjectBuilt;
        if (aConventionFloorObject.BoothController.BoothType == EBoothType.GarbageBin)
        {
            GarbageBinsCount += 1;
            GarbageBin garbageBin = aConventionFloorObject.GetComponentInChildren<GarbageBin>();
            garbageBin.Filled += OnGarbageBinFilled;
            garbageBin.Emptied += OnGarbageBinEmptied;
            TrashCanObjectList.Add(garbageBin);
            AvailableTrashCanObjectList.Add(garbageBin);
        }

        mConventionControllerInstance.AddFloorObjectToList(aConventionFloorObject);

        DecorationController decorationController = aConventionFloorObject.BoothController as DecorationController;
        if (decorationController != null)
        {
            decorationController.InitializeBufferList();
        }

        if (SelectedObject == aConventionFloorObject && mFloorObjectEditionMenuInstance != null)
        {
            mFloorObjectEditionMenuInstance.ToggleUI(EditModeState.Selected);
        }

        if (AddObjectToConvention != null)
        {
            AddObjectToConvention(aConventionFloorObject);
        }
    }

    /// <summary>
    /// Unhooks itself and, if the repaired booth is selected, returns the menu to the selected
    /// state.
    /// </summary>
    private void HandleOnConventionObjectRepaired(ConventionFloorObject aConventionFloorObject)
    {
        if (aConventionFloorObject != null)
        {
            aConventionFloorObject.OnBoothRepaired -= HandleOnConventionObjectRepaired;
        }

        if (SelectedObject == aConventionFloorObject && mFloorObjectEditionMenuInstance != null)
        {
            mFloorObjectEditionMenuInstance.ToggleUI(EditModeState.Selected);
        }

        if (ObjectWasRepaired != null)
        {
            ObjectWasRepaired(aConventionFloorObject);
        }
    }

    /// <summary>
    /// For a new booth it charges one inventory item if stackable, or buildCost in coins or
    /// diamonds otherwise. A booth with construction keeps its selection and shows the building
    /// state; one without construction is announced and edition ends.
    /// </summary>
    public void ValidateConventionObjectEdition()
    {
        if (!SelectedObject.IsBuilt)
        {
            SelectedObject.IsObjectPlaced = true;
        }

        // Captured because EndConventionObjectEdition sets SelectedObject to null.
        ConventionFloorObject lastMovedItem = SelectedObject;

        if (mSelectedObjectIsNew)
        {
            if(SelectedObject.BoothController.Template.stackable)
            {
                InventoryModule.Instance.RemoveItemFromInventory(SelectedObject.ReferenceIdentifier, 1);
            }
            else
            {
                if (SelectedObject.Template.buildCurrencyType == CoinsCurrencyType)
                {
                    mInventoryComponentInstance.SubstractUserMoney(SelectedObject.Template.buildCost);
                }
                else if (SelectedObject.Template.buildCurrencyType == DiamondsCurrencyType)
                {
                    InventoryModule.Instance.HardCurrency.Substract(SelectedObject.Template.buildCost);
                }
            }

            if (SelectedObject.HasConstruction)
            {
                mFloorObjectEditionMenuInstance.ToggleUI(EditModeState.Building);
            }
            else {
                if (AddObjectToConvention != null)
                {
                    AddObjectToConvention(SelectedObject);
                }
                
                EndConventionObjectEdition();
            }
            
            mSelectedObjectIsNew = false;
        }
        else
        {
            EndConventionObjectEdition();
        }
        
        // A new booth always passes this check, because AddNewConventionObject calls
        // MoveConventionObject, which sets the flag.
        if(!mSelectedObjectHasMoved) return;

        mConventionControllerInstance.BoothChangedPlace(lastMovedItem);
        SaveModule.Instance.SaveCurrentState(true);
    }

    /// <summary>
    /// Keeps the repair handler only while the booth is still in repair. The selection block is
    /// lifted before the selection is cleared, since the setter ignores assignments while it is
    /// set. Needs both the edition menu and the showdown HUD to exist.
    /// </summary>
    private void EndConventionObjectEdition()
    {
        if (!mSelectedObject.IsInRepair)
        {
            mSelectedObject.OnBoothRepaired -= HandleOnConventionObjectRepaired;
        }

        BlockConventionFloorObjectSelection = false;
        
        InputManager.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);

        HideSelectionArrow();
        HideDecoAuraVfx();

        if (UnselectConventionFloorObject != null)
        {
            UnselectConventionFloorObject(SelectedObject.gameObject.GetComponent<BoothController>());
        }

        DisplayShowdownHudElement();
        ToggleDescriptionPanel(false);

        ShowdownHUDController hudShowdownController = (ShowdownHUDController)mHUDManagerInstance.GetHudScreen(EScreen.HudShowdown);
        hudShowdownController.ShowAllComponent();

        mFloorObjectEditionMenuInstance.HideScreen();
        mHUDManagerInstance.ShowHud(EScreen.HudInventoryTray);
        SelectedObject = null;
    }

    /// <summary>
    /// Hides the description popups, hooks touch-up, blocks both order lists and selects the
    /// object, switching it to MovingAsset. Setting the field directly lets the switch happen even
    /// if selection is blocked, but it also skips SelectConventionFloorObject and
    /// LastSelectedObject.
    /// </summary>
    public void AddNewConventionObject(GameObject aObjectRData, Vector2 aPosition)
    {
        mHUDManagerInstance.HideHud(EScreen.HudItemDescriptionPopup);
        mHUDManagerInstance.HideHud(EScreen.HudSuperfanDescription);
        mHUDManagerInstance.HideHud(EScreen.HudEventNpcDescription);
        mHUDManagerInstance.HideHud(EScreen.HudCellphone);
        mInputManagerInstance.OnUp += HandleOnTouchUp;
        InputManager.Instance.BlockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
        InputManager.Instance.BlockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingMovingBooth);
        mFirstDragOnConventionForObject = true;

        GameObject tempGameObject = aObjectRData;
        if (mSelectedObject != null)
        {
            RemoveSelectionShaderOnConventionObject(SelectedObject);
            mSelectedObject.OnCollisionChanged -= OnSelectedObjectCollisionChanged;
            mSelectedObject.UnSelect();
        }
        
        mSelectedObject = tempGameObject.GetComponent<ConventionFloorObject>();
        mSelectedObject.Select();
        
        mSelectedObject.OnCollisionChanged += OnSelectedObjectCollisionChanged;

        mOldSelectionOrder = mSelectedObject.GetSelectionOrder();
        mSelectedObject.SetSelectionOrder(EInputSelectionOrder.MovingAsset);
        
        BlockConventionFloorObjectSelection = true;

        // A fresh unique id is assigned before edition starts, so the save can tell this booth
        // apart.
        mSelectedObject.UniqueId = SaveUtil.GetUniqueId();
        StartConventionObjectEdition(true);
        SelectedObject.LerpSpeed = m_LerpSpeed;
        SelectedObject.OnClicked += OnConventionFloorClicked;
        SelectedObject.transform.parent = mBoothContainerInstance.transform;
        // The object starts half a footprint in from the container origin; the move below then
        // puts it at the touched cell.
        SelectedObject.transform.localPosition = Vector3.zero + new Vector3(SelectedObject.ActiveGridSize.x / 2f, 0f, SelectedObject.ActiveGridSize.y / 2f);

        LevelEditorGridInstance.HookClickRelease();
        // Example: a 2x3 footprint at grid (10, 4) is sent to (11, 5.5) and then clamped inside
        // the grid.
        MoveConventionObject(aPosition + (SelectedObject.ActiveGridSize / 2f));
        ConventionFloorObjectList.Add(SelectedObject);
        mNewConventionObjectToAdd = null;
        mAddingNewConventionObject = false;

        if (ConventionFloorItemCreated != null)
        {
            ConventionFloorItemCreated(SelectedObject.ReferenceIdentifier);
        }
        
        // Applied again after a delayed call, on top of the application already made at selection.
        ApplicationManager.Instance.DelayCall(ApplySelectionShaderOnSelectedObject, 1);
        
        SelectedObject.OnBoothBuilt += HandleOnConventionObjectBuilt;
        LevelEditorGridInstance.HookClickMove();
    }

    public void RestoreSelectionOrder()
    {
        mSelectedObject.SetSelectionOrder(mOldSelectionOrder);
    }

    /// <summary>
    /// Places the booth at a fixed grid position with rotation 0 instead of using the position
    /// saved in the data.
    /// </summary>
    public void AddNewConventionObjectFromSave(GameObject aObject, int aId, BoothData aBoothData)
    {
        AddNewConventionObjectFromSave(aObject, aId, new Vector2(17f, 17f), 0, aBoothData);
    }

    public void AddNewConventionObjectFromSave(GameObject aObjectRData, BoothData aBoothData)
    {
        AddNewConventionObjectFromSave(aObjectRData, aBoothData.UniqueId, new Vector2(aBoothData.GridX, aBoothData.GridZ), aBoothData.Rotation, aBoothData);
    }

    /// <summary>
    /// Parents the object, assigns its save data, id and rotation, then sets its grid and world
    /// position. Type-specific state is restored next: bin litter, toilet overflow, and an
    /// uncapped, counted VIP merchant for non-Wray VIP booths.
    /// </summary>
    private void AddNewConventionObjectFromSave(GameObject aObjectRData, int aUniqueId, Vector2 aPosition, byte aRotation, BoothData aBoothData)
    {
        GameObject tempGameObject = aObjectRData;
        ConventionFloorObject conventionFloorObject = tempGameObject.GetComponent<ConventionFloorObject>();
        tempGameObject.transform.SetParent(mBoothContainerInstance.transform);
        conventionFloorObject.transform.localPosition = Vector3.zero + new Vector3(aPosition.x, 0f, aPosition.y);
        
        conventionFloorObject.BoothController.SetSaveData(aBoothData);
        conventionFloorObject.UniqueId = aUniqueId;
        conventionFloorObject.ReferenceIdentifier = aBoothData.ReferenceIdentifier;
        conventionFloorObject.LerpSpeed = m_LerpSpeed;
        conventionFloorObject.Rotation = aRotation;
        conventionFloorObject.SetPosition(aPosition, GridToWorldPosition(aPosition));

        switch (conventionFloorObject.BoothController.BoothType)
        {
            case EBoothType.GarbageBin:
                GarbageBoothData garbageBoothData = aBoothData as GarbageBoothData;
                if (garbageBoothData != null)
                {
                    conventionFloorObject.GetComponent<GarbageBin>().SetLitterQuantity(garbageBoothData.LitterQuantity);
                }
                // An unbuilt bin is registered later by HandleOnConventionObjectBuilt; a full bin
                // is tracked but not made available.
                if (!aBoothData.IsBuilt) break;
                GarbageBinsCount += 1;
                GarbageBin garbageBin = conventionFloorObject.GetComponentInChildren<GarbageBin>();
                garbageBin.Filled += OnGarbageBinFilled;
                garbageBin.Emptied += OnGarbageBinEmptied;
                TrashCanObjectList.Add(garbageBin);
                if (!garbageBin.IsFull)
                {
                    AvailableTrashCanObjectList.Add(garbageBin);
                }
                break;
            case EBoothType.Toilet:
                ToiletsBoothData toiletsBoothData = aBoothData as ToiletsBoothData;
                if (toiletsBoothData != null)
                {
                    conventionFloorObject.GetComponent<ToiletController>().SetDataFromSave(toiletsBoothData.IsOverflowing, toiletsBoothData.OverflowProgress);
                }
                break;
            case EBoothType.Vip:
                if (conventionFloorObject.ReferenceIdentifier != WrayBoothReferenceId)
                {
                    conventionFloorObject.BoothController.Merchand.RemoveMaxMoneyCap();
                    mVipBoothInConvention++;
                }
                break;
        }
        
        // Only unfinished booths need the built callback; finished ones were already counted as
        // built when saved. IsBuilt is read before SetupFromSaveData, which may complete the
        // construction at once.
        bool isBuilt = aBoothData.IsBuilt;
        if (!isBuilt)
        {
            conventionFloorObject.OnBoothBuilt += HandleOnConventionObjectBuilt;
        }
        conventionFloorObject.SetupFromSaveData(aBoothData);
        
        ConventionFloorObjectList.Add(conventionFloorObject);
        // Booths saved below full health get the repair handler so that the menu and listeners
        // react when they are repaired.
        if (aBoothData.NormalizedHealth < 1f)
        {
            conventionFloorObject.OnBoothRepaired += HandleOnConventionObjectRepaired;
        }
        conventionFloorObject.OnClicked += OnConventionFloorClicked;
        if (isBuilt)
        {
            mConventionControllerInstance.AddFloorObjectToList(conventionFloorObject);
        }
    }

    /// <summary>
    /// Unhooks clicks and takes the booth off both lists. Refunds only if the booth was placed: a
    /// decoration goes back to the inventory, and anything else returns a share of its build cost.
    /// It then unregisters bins, ends a VIP contract, destroys the object, ends edition and saves.
    /// </summary>
    private void RemoveConventionObject()
    {
        if (SelectedObject == null) return;
        
        if (mSelectedObjectIsNew)
        {
            BlockConventionFloorObjectSelection = false;
            
            InputManager.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
        }

        SelectedObject.OnClicked -= OnConventionFloorClicked;

        ConventionFloorObjectList.Remove(SelectedObject);
        mConventionControllerInstance.RemoveFloorItemFromList(SelectedObject);

        if (SelectedObject.IsObjectPlaced)
        {
            if (SelectedObject.BoothController.BoothType == EBoothType.Decoration)
            {
                InventoryModule.Instance.AddInventoryItem(SelectedObject.ReferenceIdentifier, 1);
            }
            else
            {
                // Integer maths truncates: a cost of 250 at 40 percent gives 100, and a cost of 99
                // at 50 percent gives 4950 / 100 = 49.
                int refund = SelectedObject.Template.buildCost * SelectedObject.Template.refundPercentage / 100;
                mInventoryComponentInstance.AddUserMoney(refund);
            }

            if (SelectedObject.BoothController.BoothType == EBoothType.Vip && SelectedObject.ReferenceIdentifier != WrayBoothReferenceId)
            {
                mVipBoothInConvention--;
            }
        }

        if (SelectedObject.BoothController.IsFacility && SelectedObject.BoothController.BoothType == EBoothType.GarbageBin)
        {
            // The count goes down only for bins that were registered, which means bins that had
            // been built.
            if (TrashCanObjectList.Contains(SelectedObject.GetComponent<GarbageBin>()))
            {
                GarbageBinsCount -= 1;
            }
            GarbageBin garbageBin = SelectedObject.GetComponent<GarbageBin>();
            garbageBin.Filled -= OnGarbageBinFilled;
            garbageBin.Emptied -= OnGarbageBinEmptied;
            TrashCanObjectList.Remove(garbageBin);
            AvailableTrashCanObjectList.Remove(garbageBin);
        }

        VipBoothController vipBoothController = SelectedObject.BoothController as VipBoothController;
        if (vipBoothController != null && vipBoothController.VIPSystem.AssignedVIP != null)
        {
            vipBoothController.VIPSystem.AssignedVIP.EndContract();
        }

        if (RemoveObjectFromConvention != null)
        {
            RemoveObjectFromConvention(SelectedObject);
        }

        // Unity destroys the object at the end of the frame, so EndConventionObjectEdition can
        // still read it below.
        Destroy(SelectedObject.gameObject);
        EndConventionObjectEdition();
        SaveModule.Instance.SaveCurrentState(true);
    }

    /// <summary>
    /// Restores the edition-start snapshot and clears the tint.
    /// </summary>
    public void CancelConventionObjectMovement()
    {
        SelectedObject.RevertPosition(mObjectStartingPositionOnGrid, mObjectStartingPositionInWorld, mObjectStartingRotation);
        ApplyNeutralPlacementColor();
    }

    /// <summary>
    /// The first call of a drag hides the HUD, leaves edit mode and hooks touch-up. Each call
    /// clamps the position so the footprint stays inside CurrentGridSize, and plays the move sound
    /// only when the cell changes.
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
            Vector2 nextPosition = new Vector2();
            // Example: grid 40 and a footprint width of 3 clamp x to the range 1.5 to
            // FloorToInt(38.5) = 38, so 0 becomes 1.5 and 50 becomes 38.
            nextPosition.x = Mathf.Clamp(aNewCasePosition.x, SelectedObject.ActiveGridSize.x / 2f, Mathf.FloorToInt(CurrentGridSize - (SelectedObject.ActiveGridSize.x / 2f)));
            nextPosition.y = Mathf.Clamp(aNewCasePosition.y, SelectedObject.ActiveGridSize.y / 2f, Mathf.FloorToInt(CurrentGridSize - (SelectedObject.ActiveGridSize.y / 2f)));

            bool objectWillMove = ObjectWillMove(SelectedObject.GridPosition, nextPosition);
            
            if (objectWillMove)
            {
                ConManAudioManager.Instance.PlaySFX("sfx_inGame_moveBooth");
            }

            SelectedObject.SetPosition(nextPosition, GridToWorldPosition(nextPosition));
        }

        mSelectedObjectHasMoved = true;
    }

    /// <summary>
    /// Compares both axes with the project's approximate float equality, so tiny float differences
    /// do not count as movement.
    /// </summary>
    private static bool ObjectWillMove(Vector2 aCurrentPosition, Vector2 aNextPosition)
    {
        return aCurrentPosition.x.ApproximatesTo(aNextPosition.x) == false ||
               aCurrentPosition.y.ApproximatesTo(aNextPosition.y) == false;
    }

    /// <summary>
    /// Updates the arrow's availability and switches the materials to red while colliding and green
    /// otherwise.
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

    private void OnGarbageBinFilled(GarbageBin aBin)
    {
        AvailableTrashCanObjectList.Remove(aBin);
    }

    private void OnGarbageBinEmptied(GarbageBin aBin)
    {
        // AddUnique keeps a bin from being listed twice if it is emptied more than once.
        AvailableTrashCanObjectList.AddUnique(aBin);
    }
    
    #endregion

    #endregion

    #region - Input Callbacks -

    /// <summary>
    /// A spawn starts only if the building panel is open, no spawn is pending, a tray item is being
    /// dragged and the touch is not over the GUI. The pointer must also have moved without going
    /// downward, and must have started in the bottom third of the screen, where screen y counts up
    /// from the bottom.
    /// </summary>
    private void HandleOnMouseMove(TouchInfo aTouchInfo)
    {
        if (!InventoryTrayHUD.IsBuildingPanelOpened() || mAddingNewConventionObject || mNewConventionObjectToAdd == null || aTouchInfo.m_IsOverGUI || aTouchInfo.m_ScreenPosLast == aTouchInfo.m_ScreenPosStart || aTouchInfo.m_ScreenPosLast.y < aTouchInfo.m_ScreenPosStart.y || aTouchInfo.m_ScreenPosStart.y >= mDragZoneBottom)
        {
            return;
        }

        mAddingNewConventionObject = true;
        StopCoroutine("SetNewItemToAdd");
        StartCoroutine(SetNewItemToAdd(mNewConventionObjectToAdd, LevelEditorGridInstance.GetGridPositionFromRaycastHit(aTouchInfo.m_ObjectHit.point)));
    }

    /// <summary>
    /// A green tint resets to neutral on any release. While the object is new the handler returns
    /// before unsubscribing, so it runs again on later releases until the booth is bought or
    /// removed.
    /// </summary>
    private void HandleOnTouchUp(TouchInfo aTouchInfo)
    {
        if (CurrentColliderColorState == EColliderColorState.Valid)
        {
            ApplyNeutralPlacementColor();
        }
        if (mSelectedObjectIsNew)
        {
            return;
        }
        
        ToggleEditModeEvent(true);
        mInputManagerInstance.OnUp -= HandleOnTouchUp;
        ShowdownHUDController hudShowdownController = (ShowdownHUDController)mHUDManagerInstance.GetHudScreen(EScreen.HudShowdown);
        hudShowdownController.ShowAllComponent();
        mHUDManagerInstance.ShowHud(EScreen.HudInventoryTray);
        mHUDManagerInstance.ShowHud(EScreen.HudCellphone);
        mButtonHeldDown = false;
        mNewConventionObjectToAdd = null;
        mAddingNewConventionObject = false;

        if (DisplayShowdownHudElementDelegate != null)
        {
            DisplayShowdownHudElementDelegate();
        }

        if (FirstDragOnConventionForObject)
        {
            FirstDragOnConventionForObject = false;
        }
        
        // Saves only for an existing booth that was released at a free spot.
        if(!mSelectedObjectIsNew && SelectedObject && !SelectedObject.IsCollidingWithOtherObject)
            SaveModule.Instance.SaveCurrentState(true);
    }

    #endregion

    #region - Edit Mode Menu Callbacks -

    /// <summary>
    /// Marks the booth as moved so that validation saves the rotation. The clamp below reads the
    /// footprint after rotating, then the arrow is refreshed.
    /// </summary>
    private void HandleOnRotateClicked()
    {
        mSelectedObjectHasMoved = true;
        
        SelectedObject.RotateClockwise();

        // Make sure the next position fits within the grid
        Vector2 nextPosition = new Vector2();
        nextPosition.x = Mathf.Clamp(SelectedObject.GridPosition.x, SelectedObject.ActiveGridSize.x / 2f, Mathf.FloorToInt(CurrentGridSize - (SelectedObject.ActiveGridSize.x / 2f)));
        nextPosition.y = Mathf.Clamp(SelectedObject.GridPosition.y, SelectedObject.ActiveGridSize.y / 2f, Mathf.FloorToInt(CurrentGridSize - (SelectedObject.ActiveGridSize.y / 2f)));

        SelectedObject.SetPosition(nextPosition, GridToWorldPosition(nextPosition));
        SetMovableFloorArrowToConventionItem(SelectedObject.transform, !SelectedObject.IsCollidingWithOtherObject);
    }

    /// <summary>
    /// Unblocks orders, announces the purchase, restores the selection order and stamps
    /// construction times. It retakes the revert snapshot at the bought position, counts non-Wray
    /// VIP booths, then commits through ValidateConventionObjectEdition.
    /// </summary>
    private void HandleOnBuyItemClicked()
    {
        InputManager.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
        
        if (SelectedObject != null)
        {
            if (ConventionFloorItemBought != null)
            {
                ConventionFloorItemBought();
            }

            RestoreSelectionOrder();
            
            double timestamp = TimeModule.Instance.ServerTimestamp;
            SelectedObject.BoothController.SaveData.ConstructionStartTimestamp = timestamp;
            // buildingTime is scaled by 1000 before being added, so a value of 60 ends
            // construction 60000 after the start timestamp.
            SelectedObject.BoothController.SaveData.ConstructionEndTimestamp = timestamp + (SelectedObject.Template.buildingTime * 1000d);
            mObjectStartingPositionOnGrid = SelectedObject.GridPosition;
            mObjectStartingPositionInWorld = SelectedObject.gameObject.transform.position;
            mObjectStartingRotation = SelectedObject.Rotation;
            SetMovableFloorArrowToConventionItem(SelectedObject.transform, true);

            if (SelectedObject.BoothController.BoothType == EBoothType.Vip && SelectedObject.ReferenceIdentifier != WrayBoothReferenceId)
            {
                mVipBoothInConvention++;
            }
        }

        ValidateConventionObjectEdition();
    }

    /// <summary>
    /// Removes the unbought booth, then reopens the customization menu so the player can choose
    /// again.
    /// </summary>
    public void HandleOnCancelBuyClicked()
    {
        InputManager.Instance.UnblockClickDetectionOrders(BlockedSelectionOrdersWhenCreatingNewBooth);
        RemoveConventionObject();
        InventoryTrayHUD.OpenCustomizationMenu();
    }

    private void HandleOnSellItemClicked()
    {
        if (SelectedObject.BoothController.BoothType == EBoothType.GarbageBin && GarbageBinsCount == 1) return; //cannot sell last garbage bin
        RemoveConventionObject();
    }

    /// <summary>
    /// Reads the spent total before subtracting the price and passes it to analytics, then rushes
    /// construction and closes the selection.
    /// </summary>
    private void HandleOnSpeedUpClicked(int aPrice)
    {
        SelectedObject.SpeedUpConstruction();

        int hardCurrencySpentTotal = AnalyticsManager.Instance.SavedData.HardCurrencySpentTotal;
        InventoryModule.Instance.HardCurrency.Substract(aPrice);
        LogTransactionAnalytic(EHardCurrencyTarget.boothRushed, hardCurrencySpentTotal);

        UnselectCurrentObject();
    }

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
    /// Rushes the repair, charges hard currency and logs it, then returns the menu to its plain
    /// selected state.
    /// </summary>
    private void HandleOnSpeedUpRepairClicked(int aPrice)
    {
        SelectedObject.SpeedUpRepairs();
        
        int hardCurrencySpentTotal = AnalyticsManager.Instance.SavedData.HardCurrencySpentTotal;
        InventoryModule.Instance.HardCurrency.Substract(aPrice);
        LogTransactionAnalytic(EHardCurrencyTarget.boothRepairRushed, hardCurrencySpentTotal);
        
        mFloorObjectEditionMenuInstance.ToggleUI(EditModeState.Selected);
    }

    #endregion

    #region Events

    public void DisplayShowdownHudElement()
    {
        if (DisplayShowdownHudElementDelegate != null)
        {
            DisplayShowdownHudElementDelegate();
        }
    }

    /// <summary>
    /// Building mode is the inverse of the visibility flag that listeners receive.
    /// </summary>
    public void ToggleEditModeEvent(bool aIsVisible)
    {
        IsInBuildingMode = !aIsVisible;
        if (ToggleEditModeEventDelegate != null)
        {
            ToggleEditModeEventDelegate(aIsVisible);
        }
    }

    /// <summary>
    /// Looks up the popup screen lazily and does nothing if it is not available yet.
    /// </summary>
    public void ToggleDescriptionPanel(bool aShouldShowPanel)
    {
        if (mItemDescriptionPopupHUDInstance == null)
        {
            mItemDescriptionPopupHUDInstance = mHUDManagerInstance.GetHudScreen(EScreen.HudItemDescriptionPopup);
        }

        if (mItemDescriptionPopupHUDInstance == null) return;

        if (aShouldShowPanel)
        {
            if (ToggleDescriptionPanelDelegate != null)
            {
                ToggleDescriptionPanelDelegate();
            }
            mItemDescriptionPopupHUDInstance.GetComponent<ItemDescriptionPopupHUDController>().DisplayPopup(SelectedObject);
        }
        else
        {
            mItemDescriptionPopupHUDInstance.GetComponent<ItemDescriptionPopupHUDController>().HidePopup();
        }
    }
    #endregion
    
    #region Floor Arrow Methods

    /// <summary>
    /// Creates the arrow on first use, parents it under the object, and sizes it to the object's
    /// footprint with the available or blocked look.
    /// </summary>
    private void SetMovableFloorArrowToConventionItem(Transform aObject, bool aIsTileAvailable)
    {
        if (mFloorArrowObjectInstance == null)
        {
            mFloorArrowObjectInstance = ((GameObject)Instantiate(m_SelectionFloorArrowRdata.target)).GetComponent<FloorObjectArrowScaler>();
        }

        SetFloorArrowToParentAndEnable(aObject);

        mFloorArrowObjectInstance.SetAvailableTileSize(SelectedObject.ActiveGridSize.x, SelectedObject.ActiveGridSize.y, aIsTileAvailable, SelectedObject);
    }

    /// <summary>
    /// Same setup as the movable arrow, but the selected look is shown while the info panel is
    /// open.
    /// </summary>
    private void SetSelectedFloorArrowToConventionItem(Transform aObject)
    {
        if (mFloorArrowObjectInstance == null)
        {
            mFloorArrowObjectInstance = ((GameObject)Instantiate(m_SelectionFloorArrowRdata.target)).GetComponent<FloorObjectArrowScaler>();
        }

        SetFloorArrowToParentAndEnable(aObject);

        mFloorArrowObjectInstance.SetSelectedState(SelectedObject.ActiveGridSize.x, SelectedObject.ActiveGridSize.y);
    }

    /// <summary>
    /// The arrow's local rotation is set from the target's world rotation.
    /// </summary>
    private void SetFloorArrowToParentAndEnable(Transform aObject)
    {
        mFloorArrowObjectInstance.gameObject.SetActive(true);
        mFloorArrowObjectInstance.gameObject.transform.SetParent(aObject);
        mFloorArrowObjectInstance.transform.localPosition = Vector3.zero;
        mFloorArrowObjectInstance.transform.localRotation = aObject.rotation;
    }
    
    private void HideSelectionArrow()
    {
        if(mFloorArrowObjectInstance != null){
            mFloorArrowObjectInstance.DisableFloorArrow();
        }
    }
    
    #endregion

    #region Deco Auras VFX

    /// <summary>
    /// Applies only to decorations. The aura instance is reused if it exists, created at once if
    /// its RData is loaded, or loaded by a coroutine that replaces any load still running.
    /// </summary>
    private void SetDecoAuraVfxToDeco()
    {
        BoothController boothController = SelectedObject.BoothController;
        if (boothController.BoothType != EBoothType.Decoration)
        {
            return;
        }
        
        DecorationController decorationController = (DecorationController)boothController;
        if (decorationController == null)
        {
            return;
        }

        if (mDecoAuraVfx != null)
        {
            ConfigureDecoAuraVfx(decorationController);
            return;
        }
        
        RData decoAuraVfxRData = ResourceModule.Instance.Booth.GetDecoAuraVfxRData();
        if (decoAuraVfxRData.IsLoaded)
        {
            CreateDecoAuraVfx(decoAuraVfxRData, decorationController);
            return;
        }

        if (mDecoAuraVfxLoadingCoroutine != null)
        {
            StopCoroutine(mDecoAuraVfxLoadingCoroutine);
        }
        mDecoAuraVfxLoadingCoroutine = StartCoroutine(LoadDecoAuraVfxRData(decoAuraVfxRData, decorationController));
    }

    /// <summary>
    /// Clears its handle once finished so the next request does not stop a completed coroutine.
    /// </summary>
    private IEnumerator LoadDecoAuraVfxRData(RData aRData, DecorationController aTarget)
    {
        yield return aRData.Load();
        
        CreateDecoAuraVfx(aRData, aTarget);

        mDecoAuraVfxLoadingCoroutine = null;
    }

    /// <summary>
    /// Instantiates only when no aura exists yet, so two finishing loads still leave one instance.
    /// </summary>
    private void CreateDecoAuraVfx(RData aRData, DecorationController aTarget)
    {
        if (mDecoAuraVfx == null)
        {
            mDecoAuraVfx = (GameObject)Instantiate(aRData.target);
        }
        ConfigureDecoAuraVfx(aTarget);
    }

    /// <summary>
    /// Parents the aura to the decoration and scales it uniformly, so a buffRadius of 3 gives a
    /// scale of (3, 3, 3).
    /// </summary>
    private void ConfigureDecoAuraVfx(DecorationController aTarget)
    {
        mDecoAuraVfx.SetActive(true);
        mDecoAuraVfx.transform.SetParent(aTarget.transform, false);
        mDecoAuraVfx.transform.localScale = Vector3.one * aTarget.Template.buffRadius;
    }

    /// <summary>
    /// Moves the aura back under the manager when it is hidden, so it is not destroyed along with
    /// the decoration.
    /// </summary>
    private void HideDecoAuraVfx()
    {
        if (mDecoAuraVfx == null)
        {
            return;
        }
        
        mDecoAuraVfx.SetActive(false);
        mDecoAuraVfx.transform.SetParent(transform, false);
    }

    #endregion
    
    /// <summary>
    /// Adds the grid offset on x and z to the manager's position and keeps its y; with the manager
    /// at (10, 0, 5), grid (3, 4) maps to (13, 0, 9).
    /// </summary>
    public Vector3 GridToWorldPosition(Vector2 aGridPosition)
    {
        Vector3 gridCenter = transform.position;
        return new Vector3(gridCenter.x + aGridPosition.x, transform.position.y, transform.position.z + aGridPosition.y);
    }
    
    #region Selection Shader

    private void ObtainShaderReferences()
    {
        mSelectionShaderInstance = m_SelectionShaderRData.target as Shader;
    }
    /// <summary>
    /// For each renderer under the listed objects, it records the shared materials and then
    /// replaces each one with the cached selection-shader copy for that original. A copy is made
    /// from the renderer's material instance the first time an original is seen. Any earlier entry
    /// for the same renderer is replaced.
    /// </summary>
    public void ApplySelectionShaderOnSelectedObject()
    {
        SelectedObject.BoothController.Properties.ObjectsReceivingSelectionShaderList.ForEachExt(go =>
        {
            Renderer[] listMesh = go.GetComponentsInChildren<Renderer>();
            if (listMesh == null)
            {
                return;
            }

            listMesh.ForEachExt(goRenderer =>
            {
                if (mSelectedMaterialMap.ContainsKey(goRenderer))
                {
                    mSelectedMaterialMap.Remove(goRenderer);
                }

                Material[] tempOriginalMaterialList = goRenderer.sharedMaterials;
                mSelectedMaterialMap.Add(goRenderer, tempOriginalMaterialList);
                Material[] tempMaterials = goRenderer.materials;
                for (var i = 0; i < tempOriginalMaterialList.Length; i++)
                {
                    Material originalMaterial = tempOriginalMaterialList[i];
                    Material modifiedMaterial;
                    if (!mSelectedMaterialMap2.TryGetValue(originalMaterial, out modifiedMaterial))
                    {
                        modifiedMaterial = new Material(tempMaterials[i]);
                        modifiedMaterial.shader = mSelectionShaderInstance;
                        mSelectedMaterialMap2.Add(originalMaterial, modifiedMaterial);
                    }

                    tempMaterials[i] = modifiedMaterial;
                }

                goRenderer.materials = tempMaterials;
            });
        });
    }

    /// <summary>
    /// A booth at full health has its Damage reset to 0. Materials are restored only for renderers
    /// recorded by the apply step, and their entries are then dropped.
    /// </summary>
    public void RemoveSelectionShaderOnConventionObject(ConventionFloorObject aObject)
    {
        if (aObject.BoothController.Health != null && aObject.BoothController.Health.IsAtMaxHealth)
        {
            aObject.Damage = 0f;
        }
        
        aObject.BoothController.Properties.ObjectsReceivingSelectionShaderList.ForEachExt(go =>
        {
            Renderer[] listMesh = go.GetComponentsInChildren<Renderer>();
            if (listMesh == null)
            {
                return;
            }

            listMesh.ForEachExt(goRenderer =>
            {
                if (!mSelectedMaterialMap.ContainsKey(goRenderer))
                {
                    return;
                }

                goRenderer.materials = mSelectedMaterialMap[goRenderer];
                mSelectedMaterialMap.Remove(goRenderer);
            });
        });
    }
    #endregion

    #region Collider Color
    /// <summary>
    /// The state check avoids rewriting colours; when the state changes, every cached copy gets
    /// "_SelectionColor" set to green.
    /// </summary>
    public void ApplyValidPlacementColor()
    {
        if (CurrentColliderColorState == EColliderColorState.Valid)
        {
            return;
        }

        CurrentColliderColorState = EColliderColorState.Valid;
        
        foreach (var pair in mSelectedMaterialMap2)
        {
            pair.Value.SetColor("_SelectionColor", Color.green);
        }
    }
    

    /// <summary>
    /// Same pattern as the valid colour, using red.
    /// </summary>
    public void ApplyInvalidPlacementColor()
    {
        if (CurrentColliderColorState == EColliderColorState.Invalid)
        {
            return;
        }
        
        CurrentColliderColorState = EColliderColorState.Invalid;
        foreach (var pair in mSelectedMaterialMap2)
        {
            pair.Value.SetColor("_SelectionColor", Color.red);
        }
    }
    
    /// <summary>
    /// Same pattern, using white. CancelConventionObjectMovement and HandleOnTouchUp call it to
    /// clear the tint.
    /// </summary>
    public void ApplyNeutralPlacementColor()
    {
        if (CurrentColliderColorState == EColliderColorState.None)
        {
            return;
        }
        
        CurrentColliderColorState = EColliderColorState.None;
        
        foreach (var pair in mSelectedMaterialMap2)
        {
            pair.Value.SetColor("_SelectionColor", Color.white);
        }
    }
    #endregion

    /// <summary>
    /// Applies 999 damage to the selected booth.
    /// </summary>
    public void DestroyCurrentBoothCheat()
    {
        SelectedObject.BoothController.ReceiveDamages(999f);
    }
    
    /// <summary>
    /// Applies half the selected booth's maximum health as damage.
    /// </summary>
    public void DamageCurrentBoothCheat()
    {
        SelectedObject.BoothController.ReceiveDamages(SelectedObject.BoothController.Health.MaximumHealth / 2f);
    }
    
    #region Analytics

    /// <summary>
    /// Logs the first hard-currency purchase once, and only after the last onboarding tutorial is
    /// complete. The saved flag then stops any further logging.
    /// </summary>
    private static void LogTransactionAnalytic(EHardCurrencyTarget aTarget, int aHardCurrencySpentTotal)
    {
        if (AnalyticsManager.Instance.SavedData.FirstHCPuchaseLogged == false
            && TutorialModule.Instance.IsTutorialCompleted(TutorialModule.LAST_FTUE_TUTORIAL_ID))
        {
            FirstHcPurchaseAnalyticEvent analyticsEvent = new FirstHcPurchaseAnalyticEvent
            {
                Purchase = aTarget.ToString(),
                BattleRatio = AnalyticsManager.Instance.GetBattleRatio()
            };
            AnalyticsManager.Instance.LogEvent(analyticsEvent);
            AnalyticsManager.Instance.SavedData.FirstHCPuchaseLogged = true;
        }
    }
    
    private static void LogFloorExpansionAnalytic(int aExpansionNumber)
    {
        FloorExpansionAnalyticEvent analyticsEvent = new FloorExpansionAnalyticEvent
        {
            ExpansionCount = aExpansionNumber
        };
        AnalyticsManager.Instance.LogEvent(analyticsEvent);
    }

    #endregion

    #region Audio
    
    /// <summary>
    /// A VIP booth with an assigned VIP plays that VIP's voice-over instead of the selection sound.
    /// Otherwise it plays the type or theme sound, plus a Wray voice-over when the Wray booth is
    /// available.
    /// </summary>
    private static void PlaySelectSound(BoothController aBoothController)
    {
        if (aBoothController.IsVipBooth)
        {
            VIPController vipController = ((VipBoothController)aBoothController).VIPSystem.AssignedVIP;
            if (vipController != null)
            {
                PlaySelectVipSound(vipController.ReferenceIdentifier);
                return;
            }
        }
        
        ConManAudioManager.Instance.PlaySFX(GetSelectedSound(aBoothController.BoothType, aBoothController.BoothTheme));

        if (aBoothController.Template.referenceId == WrayBoothReferenceId)
        {
            WrayBoothController wrayBoothController = (WrayBoothController)aBoothController;
            if (wrayBoothController.IsWrayAvailable)
            {
                ConManAudioManager.Instance.PlayVoiceOver("wray_booth_selection");
            }
        }
    }

    /// <summary>
    /// Maps a theme to a sound event name; unknown themes return "NONE".
    /// </summary>
    private static string GetSelectedSoundByTheme(EBoothTheme aTheme)
    {
        switch (aTheme)
        {
            case EBoothTheme.Exhibitor:
                return "sfx_ui_selectExhibitor";
            case EBoothTheme.Fantasy:
                return "sfx_ui_selectFantasy";
            case EBoothTheme.Horror:
                return "sfx_ui_selectHorror";
            case EBoothTheme.SciFi:
                return "sfx_ui_selectScifi";
            case EBoothTheme.Superfans:
                return "sfx_ui_genericselectButton";
            case EBoothTheme.Supers:
                return "sfx_ui_selectSuperHeroes";
            case EBoothTheme.Vip:
                return "sfx_ui_selectVIPbooth";
            default:
                return "NONE";
        }
    }
    
    /// <summary>
    /// Generic and None types fall back to the theme sound, and unmapped types return "NONE".
    /// </summary>
    private static string GetSelectedSound(EBoothType aType, EBoothTheme aTheme)
    {
        switch (aType)
        {
            case EBoothType.Decoration:
                return "sfx_ui_genericselectButton";
            case EBoothType.Food:
                return "sfx_ui_SelectFoodBooths";
            case EBoothType.GarbageBin:
                return "sfx_ui_selectGarbageBin";
            case EBoothType.Generic:
                return GetSelectedSoundByTheme(aTheme);
            case EBoothType.Toilet:
                return "sfx_ui_selectToilets";
            case EBoothType.Vip:
                return "sfx_ui_selectVIPbooth";
            case EBoothType.None:
                return GetSelectedSoundByTheme(aTheme);
            default:
                return "NONE";
        }
    }

    private static void PlaySelectVipSound(EVip aVip)
    {
        VipModule.Instance.PlayAssignVipVoiceOver(aVip);
    }
    
    #endregion
}
