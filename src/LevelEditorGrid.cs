/*
 * Lets the player drag selected booths across the convention floor grid and buy floor expansions.
 * Initialize subscribes to touch input and to the convention launch. The launch handler builds the
 * expansion tiles and buttons, places the camera and shows the buttons only from the unlock level
 * onward. A press on a booth stores the offset between the booth and the grid cell under the
 * finger, each move applies that offset, and release unhooks the move listeners and gives camera
 * control back. Buying checks funds, blocks the convention and shows a popup. Its yes and no
 * buttons lead to ExpandGrid or CancelGridExpansion, which use the controller stored when the
 * popup loaded.
 */
using allalor.conman.input;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelEditorGrid : MonoBehaviour
{
    /// <summary>
    /// Difference between the dragged object's x/z position and the grid cell first touched, so the
    /// object keeps its place relative to the finger instead of snapping its anchor under it.
    /// </summary>
    private Vector2 mSelectionOffset = Vector2.zero;
    public RData GridTileRData;
    public RData ExpandBtnRData;
    public GameObject GridExpandContainer;
    /// <summary>
    /// Last grid target sent to MoveConventionObject; reset to zero on release.
    /// </summary>
    private Vector2 m_PreviousSelection;
    /// <summary>
    /// Extra margin around the camera bounds: x pads the top corner, y the bottom, width the
    /// left/right corners and height the right corner in ExpandGrid; nothing in this class assigns
    /// it after this initializer.
    /// </summary>
    private Rect m_TargetBoundBuffer = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
    /// <summary>
    /// Both prices come from CalculatePriceForNextExpansion and are read by the funds checks, the
    /// popup data and the button labels, so they must be recalculated whenever the grid size
    /// changes.
    /// </summary>
    private int mPriceForNextExpandHard;
    private int mPriceForNextExpandSoft;
    /// <summary>
    /// Set only by a press on a booth-type object or HookClickMove; HandleOnMouseMove ignores moves
    /// while it is false.
    /// </summary>
    private bool mClickedOnBooth;
    /// <summary>
    /// Makes the edition menu hide once per press, on the first move that actually shifts the
    /// object, rather than on every move event.
    /// </summary>
    private bool mNeedToHideEditionMenu;
    /// <summary>
    /// Selection orders whose clicks are blocked while the expansion popup is open; the same list
    /// is passed to both block and unblock so they stay paired.
    /// </summary>
    [HideInInspector]
    public List<EInputSelectionOrder> BlockedSelectionOrdersWhenInExpansionMenu = new List<EInputSelectionOrder>()
    {
        EInputSelectionOrder.Untagged,
        EInputSelectionOrder.Attendant,
        EInputSelectionOrder.Booth,
        EInputSelectionOrder.Facility,
        EInputSelectionOrder.InteractableBooth,
        EInputSelectionOrder.Jerry,
        EInputSelectionOrder.Karen,
        EInputSelectionOrder.Wray,
        EInputSelectionOrder.Superfan,
        EInputSelectionOrder.Staff,
        EInputSelectionOrder.AttendantHatParty,
        EInputSelectionOrder.Alien,
        EInputSelectionOrder.Critter,
        EInputSelectionOrder.Doober,
        EInputSelectionOrder.RewardBubble,
        EInputSelectionOrder.Troublemaker,
        EInputSelectionOrder.TopUI,
        EInputSelectionOrder.Exposed,
        EInputSelectionOrder.MovingAsset
    };
    /// <summary>
    /// Flat tiles under GridExpandContainer that preview the strips the next expansion adds along
    /// the left and front walls.
    /// </summary>
    private GameObject LeftWallExpansionTile;
    private GameObject FrontWallExpansionTile;
    private ConventionEditorModule mConventionEditorModule;
    private InputManager mInputManager;
    private FloorExpansionPopupController mFloorExpansionPopupController;

    public ExpansionButton LeftWallExpandButton { get; private set; }

    public ExpansionButton FrontWallExpandButton { get; private set; }

    /// <summary>
    /// True from ShowExpansionPopup until ExpandGrid or CancelGridExpansion; CancelGridExpansion
    /// does nothing while it is false.
    /// </summary>
    public bool IsExpanding { get; private set; }

    /// <summary>
    /// Removes the booth press, move and release listeners. Camera control is re-enabled because a
    /// drag in progress may have disabled it.
    /// </summary>
    protected void OnDestroy()
    {
        // mInputManager is only set by Initialize, so without it there is nothing to detach.
        if (!this.mInputManager)
            return;
        this.mInputManager.DetachListener(EInputSelectionOrder.InteractableBooth, ESelectionTriggerType.OnDown, this.HandleOnMouseDownOnBooth);
        this.mInputManager.DetachListener(EInputSelectionOrder.Booth, ESelectionTriggerType.OnDown, this.HandleOnMouseDownOnBooth);
        this.mInputManager.DetachListener(EInputSelectionOrder.Facility, ESelectionTriggerType.OnDown, this.HandleOnMouseDownOnBooth);
        this.mInputManager.DetachListener(EInputSelectionOrder.MovingAsset, ESelectionTriggerType.OnDown, this.HandleOnMouseDownOnBooth);
        this.mInputManager.OnMove -= this.HandleOnMouseMove;
        this.mInputManager.OnUp -= this.HandleOnTouchUp;
        CameraUtil.EnableCameraControl();
    }

    /// <summary>
    /// Must run before any input handling, because every handler reads mInputManager and
    /// mConventionEditorModule. The global OnDown catches taps anywhere, while the four ordered
    /// listeners fire only for booth-like objects.
    /// </summary>
    public void Initialize()
    {
        // The grid, buttons and camera are set up on launch, not here, since they depend on the
        // launched convention's floor size.
        MonoSingleton<ConventionModule>.Instance.ConventionLaunched += this.OnConventionLaunched;
        this.CalculatePriceForNextExpansion();
        this.mInputManager = MonoSingleton<InputManager>.Instance;
        this.mConventionEditorModule = MonoSingleton<ConventionEditorModule>.Instance;
        this.mInputManager.OnDown += this.HandleOnMouseDown;
        this.mInputManager.AttachListener(EInputSelectionOrder.InteractableBooth, ESelectionTriggerType.OnDown, this.HandleOnMouseDownOnBooth);
        this.mInputManager.AttachListener(EInputSelectionOrder.Booth, ESelectionTriggerType.OnDown, this.HandleOnMouseDownOnBooth);
        this.mInputManager.AttachListener(EInputSelectionOrder.Facility, ESelectionTriggerType.OnDown, this.HandleOnMouseDownOnBooth);
        this.mInputManager.AttachListener(EInputSelectionOrder.MovingAsset, ESelectionTriggerType.OnDown, this.HandleOnMouseDownOnBooth);
    }

    private void OnConventionLaunched()
    {
        // Unsubscribing makes the launch setup run once per subscription; level changes from then
        // on cancel any open expansion.
        MonoSingleton<ConventionModule>.Instance.ConventionLaunched -= this.OnConventionLaunched;
        MonoSingleton<InventoryModule>.Instance.LevelChanged += this.OnLevelChanged;
        MonoSingleton<InventoryModule>.Instance.ParaConLevelChanged += this.OnLevelChanged;
        // The preview tiles are created only once and then reused.
        if (this.LeftWallExpansionTile == null)
            this.SetUpConventionElements();
        this.InitializeGrid();
        this.SetUpCamera(true);
        // Buttons exist only if InitializeGrid found room for another expansion.
        if (this.LeftWallExpandButton)
        {
            // Below the unlock level the buttons stay hidden, and OnLevelUpPopupsClosed re-checks
            // after each level-up.
            if (MonoSingleton<InventoryModule>.Instance.UserLevel >= (int) MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForConventionExpansion)
            {
                this.ToggleExpandButtonsActiveState(true);
            }
            else
            {
                MonoSingleton<RewardModule>.Instance.LevelUpPopupsClosed += this.OnLevelUpPopupsClosed;
                this.ToggleExpandButtonsActiveState(false);
            }
            // Availability keeps refreshing for as long as the coroutine runs, which Unity ends
            // when this component is destroyed.
            this.StartCoroutine(this.UpdateExpansionAvailability());
        }
    }

    private IEnumerator UpdateExpansionAvailability()
    {
        // One suspend object, created once and yielded again on every pass, pauses two seconds of
        // convention time between refreshes.
        SuspendForSeconds suspend = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.Convention, 2f);
        while (true)
        {
            yield return suspend;
            this.LeftWallExpandButton.UpdateAvailability();
            this.FrontWallExpandButton.UpdateAvailability();
        }
    }

    /// <summary>
    /// Stays subscribed until a level-up reaches the expansion unlock level, then shows the buttons
    /// and unsubscribes.
    /// </summary>
    private void OnLevelUpPopupsClosed(bool aIsParaConLevel)
    {
        if (MonoSingleton<InventoryModule>.Instance.UserLevel < (int)MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForConventionExpansion)
            return;
        MonoSingleton<RewardModule>.Instance.LevelUpPopupsClosed -= this.OnLevelUpPopupsClosed;
        this.ToggleExpandButtonsActiveState(true);
    }

    /// <summary>
    /// Any change of level closes an open expansion popup; when nothing is being expanded
    /// CancelGridExpansion returns at once.
    /// </summary>
    private void OnLevelChanged() => this.CancelGridExpansion();

    /// <summary>
    /// Creates both expansion buttons on first use from the same prefab, then places them and
    /// refreshes their price text.
    /// </summary>
    private void InitializeGrid()
    {
        // If one more increase would pass the maximum, no buttons are made or moved. With a
        // maximum of 40 and an increase of 4, a size of 36 still passes (40 is not above 40), but
        // 40 stops here.
        if (this.mConventionEditorModule.CurrentGridSize + this.mConventionEditorModule.m_ExpandIncrease > this.mConventionEditorModule.m_MaximumGridSize)
            return;
        if (this.LeftWallExpandButton == null)
        {
            this.LeftWallExpandButton = ((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)this.ExpandBtnRData.target, Vector3.zero, Quaternion.identity)).GetComponent<ExpansionButton>();
            this.LeftWallExpandButton.Initialize();
            this.FrontWallExpandButton = ((GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)this.ExpandBtnRData.target, Vector3.zero, Quaternion.identity)).GetComponent<ExpansionButton>();
            this.FrontWallExpandButton.Initialize();
        }
        this.RepositionExpansionButtons();
        this.UpdatePriceLabel();
    }

    private void RepositionExpansionButtons()
    {
        // The two buttons mirror each other across the floor diagonal, a third of the way along
        // one wall and 8 units in from the far edge. With TotalFloorSize 30, left sits at (10,
        // 4.5, 22) and front at (22, 4.5, 10).
        this.LeftWallExpandButton.transform.position = new Vector3((float)this.mConventionEditorModule.TotalFloorSize / 3f, 4.5f, (float)(this.mConventionEditorModule.TotalFloorSize - 8));
        this.FrontWallExpandButton.transform.position = new Vector3((float)(this.mConventionEditorModule.TotalFloorSize - 8), 4.5f, (float)this.mConventionEditorModule.TotalFloorSize / 3f);
        // Both share the same slight tilt; yaw 180 and 270 turn each button to face out from its
        // own wall.
        this.LeftWallExpandButton.gameObject.transform.rotation = Quaternion.Euler(353.68f, 180f, 0.0f);
        this.FrontWallExpandButton.gameObject.transform.rotation = Quaternion.Euler(353.68f, 270f, 0.0f);
    }

    /// <summary>
    /// Creates the two preview tiles under GridExpandContainer and hides the container until a
    /// purchase is being previewed.
    /// </summary>
    private void SetUpConventionElements()
    {
        this.LeftWallExpansionTile = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)this.GridTileRData.target);
        this.LeftWallExpansionTile.transform.SetParent(this.GridExpandContainer.transform);
        this.FrontWallExpansionTile = (GameObject)UnityEngine.Object.Instantiate((UnityEngine.Object)this.GridTileRData.target);
        this.FrontWallExpansionTile.transform.SetParent(this.GridExpandContainer.transform);
        this.GridExpandContainer.SetActive(false);
    }

    /// <summary>
    /// Recomputes the four corners that bound the camera from the floor size and safe zones, then
    /// refreshes the camera's bounds.
    /// </summary>
    public void SetUpCamera(bool aIsFirstTime)
    {
        Vector2 vector = ((float)this.mConventionEditorModule.TotalFloorSize * Vector2.one);
        // With TotalFloorSize 30, InnerSafeZoneDepth 2 and a zero buffer, the top corner is (28,
        // 0, 28); the bottom corner is pushed past the origin by OuterSafeZoneDepth.
        this.TopGridCornerPosition = new Vector3(vector.x + this.m_TargetBoundBuffer.x - this.mConventionEditorModule.InnerSafeZoneDepth, 0.0f, vector.x + this.m_TargetBoundBuffer.x - this.mConventionEditorModule.InnerSafeZoneDepth);
        this.BottomGridCornerPosition = new Vector3(-this.m_TargetBoundBuffer.y - this.mConventionEditorModule.OuterSafeZoneDepth, 0.0f, -this.m_TargetBoundBuffer.y - this.mConventionEditorModule.OuterSafeZoneDepth);
        this.LeftGridCornerPosition = new Vector3(-this.m_TargetBoundBuffer.width - this.mConventionEditorModule.OuterSafeZoneDepth, 0.0f, vector.y + this.m_TargetBoundBuffer.width - this.mConventionEditorModule.OuterSafeZoneDepth);
        // The right corner is the left corner with x and z swapped, mirroring it across the floor
        // diagonal.
        this.RightGridCornerPosition = new Vector3(this.LeftGridCornerPosition.z, this.LeftGridCornerPosition.y, this.LeftGridCornerPosition.x);
        // Only the first setup zooms out and centres on the grid; later calls keep the player's
        // view and only refresh it.
        if (aIsFirstTime)
        {
            float halfGridSize = this.mConventionEditorModule.CurrentGridSize * 0.5f;
            Vector3 gridCentre = new Vector3(halfGridSize, 0.0f, halfGridSize);
            CameraUtil.CameraTarget.m_SimpleCamera.SetDistance(1375f);
            CameraUtil.CameraTarget.transform.position = gridCentre;
            CameraUtil.TravelToPosition(gridCentre);
        }
        else
            CameraUtil.CameraTarget.m_SimpleCamera.Refresh();
        // Runs after the corner properties are updated, since the camera reads the new bounds from
        // them.
        CameraUtil.CameraTarget.SetupTargetBounds();
    }

    /// <summary>
    /// The release handler removes itself, so this has to be hooked again for each press.
    /// </summary>
    public void HookClickRelease() => this.mInputManager.OnUp += this.HandleOnTouchUp;

    /// <summary>
    /// Ends a drag: removes the move and release listeners, clears drag state, gives camera control
    /// back and passes the release to the editor module.
    /// </summary>
    private void HandleOnTouchUp(TouchInfo aTouchInfo)
    {
        // During combat the release is ignored and both listeners stay attached, so the drag goes
        // on until a release outside combat.
        if (MonoSingleton<CombatModule>.Instance.IsInCombat)
            return;
        this.mInputManager.OnUp -= this.HandleOnTouchUp;
        this.mInputManager.OnMove -= this.HandleOnMouseMove;
        this.mClickedOnBooth = false;
        this.m_PreviousSelection = Vector2.zero;
        this.mSelectionOffset = (Vector2)Vector3.zero;
        CameraUtil.EnableCameraControl();
        this.mConventionEditorModule.HandleOnTouchInputReleased(aTouchInfo);
    }

    /// <summary>
    /// Handles a press anywhere while an object is selected, treating it as a click away from that
    /// object.
    /// </summary>
    private void HandleOnMouseDown(TouchInfo aTouchInfo)
    {
        // Presses on GUI, with nothing selected, or that hit the selected object itself are left
        // to other handlers.
        if (aTouchInfo.m_IsOverGUI || this.mConventionEditorModule.SelectedObject == null || aTouchInfo.HighestSelectionOrderObjects.Contains(this.mConventionEditorModule.SelectedObject.gameObject))
            return;
        this.mInputManager.OnMove -= this.HandleOnMouseMove;
        // Outside Buy mode the editor is told the player clicked away; the flag is true only when
        // the object has finished moving and overlaps nothing.
        if (this.mConventionEditorModule.CurrentEditorState != EditModeState.Buy)
            this.mConventionEditorModule.ClickedOutsideOfTheCurrentBooth(!this.mConventionEditorModule.SelectedObject.BoothIsLerpingToTargetPosition && !this.mConventionEditorModule.SelectedObject.IsCollidingWithOtherObject, this.mConventionEditorModule.SelectedObject);
        else
            CameraUtil.EnableCameraControl();
    }

    /// <summary>
    /// Starts a drag on a booth, facility or moving asset: hooks move and release, locks the camera
    /// and records the grab offset.
    /// </summary>
    private void HandleOnMouseDownOnBooth(TouchInfo aTouchInfo)
    {
        if (mConventionEditorModule.SelectedObject == null || aTouchInfo.m_IsOverGUI)
            return;
        this.mInputManager.OnMove += this.HandleOnMouseMove;
        CameraUtil.DisableCameraControl();
        this.HookClickRelease();
        // Hits on the Ground layer are picked out so the grid cell comes from the floor under the
        // finger, not from the top of the object that was hit.
        var list = aTouchInfo.m_ObjectsHit.Where((RaycastHit r) => { return r.collider != null && r.collider.gameObject.layer == LayerMask.NameToLayer("Ground"); }).ToList();
        this.mClickedOnBooth = true;
        this.mNeedToHideEditionMenu = true;
        // Falls back to the main hit point when no ground hit is present.
        Vector3 point = aTouchInfo.m_ObjectHit.point;
        if (list.Count > 0)
            point = list[0].point;
        Vector2 gridPositionFromRaycastHit = this.GetGridPositionFromRaycastHit(point);
        Vector3 position = this.mConventionEditorModule.SelectedObject.gameObject.transform.position;
        Vector2 selectedGridPosition = new Vector2(position.x, this.mConventionEditorModule.SelectedObject.gameObject.transform.position.z);
        // For a booth at (5, 0, 8) and a ground hit at (6.3, 0, 8.9), the cell is (7, 9) and the
        // offset (-2, -1); a later move over cell (10, 12) then targets (8, 11).
        this.mSelectionOffset = selectedGridPosition - gridPositionFromRaycastHit;
    }

    /// <summary>
    /// Starts a drag without a press handler, for example right after an object is placed, by
    /// turning on moves and locking the camera.
    /// </summary>
    public void HookClickMove()
    {
        this.mInputManager.OnMove += this.HandleOnMouseMove;
        CameraUtil.DisableCameraControl();
        this.mClickedOnBooth = true;
    }

    /// <summary>
    /// Moves the selected object to the grid cell under the finger plus the grab offset.
    /// </summary>
    private void HandleOnMouseMove(TouchInfo aTouchInfo)
    {
        // A drag that began over GUI is ignored unless it is the object's first drag on the
        // convention; moves over nothing with a collider are ignored too.
        if (aTouchInfo.m_HasStartedOverGUI && !MonoSingleton<ConventionEditorModule>.Instance.FirstDragOnConventionForObject || !aTouchInfo.m_ObjectHit.collider)
            return;
        var list = aTouchInfo.m_ObjectsHit.Where((RaycastHit r) => { return r.collider != null && r.collider.gameObject.layer == LayerMask.NameToLayer("Ground"); }).ToList();

        Vector3 point = aTouchInfo.m_ObjectHit.point;
        if (list.Count > 0)
            point = list[0].point;
        Vector2 gridPositionFromRaycastHit = this.GetGridPositionFromRaycastHit(point) + this.mSelectionOffset;
        ConventionFloorObject selectedObject = this.mConventionEditorModule.SelectedObject;
        // The target is computed first but used only for a real move of a selected object during a
        // drag started on it.
        if (selectedObject == null || !this.mClickedOnBooth || !aTouchInfo.m_IsMove)
            return;
        float magnitude = (gridPositionFromRaycastHit - selectedObject.GridPosition).magnitude;
        // Zero-distance moves are dropped except on the first drag, which always places the
        // object.
        if (!this.mConventionEditorModule.FirstDragOnConventionForObject && (double)magnitude <= 0.0)
            return;
        // Runs once per press. The valid-placement colour is applied only when no placement state
        // is set yet.
        if (this.mNeedToHideEditionMenu)
        {
            if (this.mConventionEditorModule.CurrentFloorObjectPlacementState == ConventionEditorModule.EFloorObjectPlacementState.None)
                this.mConventionEditorModule.ApplyValidPlacementColor();
            MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudFloorObjectEditionMenu);
            this.mNeedToHideEditionMenu = false;
        }
        // The editor module receives the target cell; clamping in GetGridPositionFromRaycastHit
        // happens before the offset is added.
        this.m_PreviousSelection = gridPositionFromRaycastHit;
        this.mConventionEditorModule.MoveConventionObject(this.m_PreviousSelection);
    }

    public void ActivateExpandBtn(bool aActivate) => this.ToggleExpandButtonsActiveState(aActivate);

    /// <summary>
    /// Turning on is refused below the unlock level; turning off always goes through; nothing
    /// happens if the buttons were never created.
    /// </summary>
    private void ToggleExpandButtonsActiveState(bool newState)
    {
        if (newState && MonoSingleton<InventoryModule>.Instance.UserLevel < (int)MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForConventionExpansion || !this.LeftWallExpandButton)
            return;
        ((Component)this.LeftWallExpandButton).gameObject.SetActive(newState);
        ((Component)this.FrontWallExpandButton).gameObject.SetActive(newState);
    }

    /// <summary>
    /// Called once the popup screen exists; stores its controller and wires the buttons.
    /// </summary>
    private void OnFloorExpansionPopupLoaded(UIScreen aScreen)
    {
        this.mFloorExpansionPopupController = aScreen.gameObject.GetComponent<FloorExpansionPopupController>();
        // Checks both currencies when the popup loads; if either falls short, yes leads to the
        // shortfall popup and a cancel instead of the purchase.
        if (MonoSingleton<InventoryModule>.Instance.SoftCurrency.Quantity >= this.mPriceForNextExpandSoft && MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity >= (double)this.mPriceForNextExpandHard)
            this.mFloorExpansionPopupController.OnYesButtonClicked += new FloorExpansionPopupController.ButtonPressed(this.ExpandGrid);
        else
            this.mFloorExpansionPopupController.OnYesButtonClicked += new FloorExpansionPopupController.ButtonPressed(this.ExpandWithNoEnoughCurrency);
        this.mFloorExpansionPopupController.OnNoButtonClicked += new FloorExpansionPopupController.ButtonPressed(this.CancelGridExpansion);
        this.ShowGridExpansionBorder();
    }

    /// <summary>
    /// Returns true and shows a shortfall popup when either price is too high. Soft currency is
    /// checked first, so only one popup appears.
    /// </summary>
    private bool TryShowNotEnoughCurrencyPopup()
    {
        // With a soft price of 500 and 320 held, the popup asks for the 180 missing.
        if (this.mPriceForNextExpandSoft > MonoSingleton<InventoryModule>.Instance.SoftCurrency.Quantity)
        {
            MonoSingleton<PopupManager>.Instance.ShowNotEnoughCurrencyPopup(ECurrencyType.Soft, this.mPriceForNextExpandSoft - MonoSingleton<InventoryModule>.Instance.SoftCurrency.Quantity, (Action<PopupResponse>) (response =>
            {
                // Any answer other than Okay forces a special offer.
                if (response.UserResponse == EPopupResponse.Okay)
                    return;
                MonoSingleton<RewardModule>.Instance.ForceSpecialOffer();
            }));
            return true;
        }
        // Reaching this line means soft currency is enough; false means both prices are covered.
        if (this.mPriceForNextExpandHard <= MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity)
            return false;
        MonoSingleton<PopupManager>.Instance.ShowNotEnoughCurrencyPopup(ECurrencyType.Hard, this.mPriceForNextExpandHard - MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity, (Action<PopupResponse>)(response =>
        {
            if (response.UserResponse == EPopupResponse.Okay)
                return;
            MonoSingleton<RewardModule>.Instance.ForceSpecialOffer();
        }));
        return true;
    }

    /// <summary>
    /// Opens the purchase popup for the expansion buttons; the position argument is not read here.
    /// </summary>
    public void ShowExpansionPopup(Vector3 aExpansionButtonPosition)
    {
        // When funds are short, only the shortfall popup shows and nothing is blocked.
        if (this.TryShowNotEnoughCurrencyPopup())
            return;
        MonoSingleton<HUDManager>.Instance.RemoveHud(EScreen.HudAssigmentTaskMenu);
        this.IsExpanding = true;
        MonoSingleton<ConventionBlocker>.Instance.BlockConvention();
        MonoSingleton<InputManager>.Instance.BlockClickDetectionOrders(this.BlockedSelectionOrdersWhenInExpansionMenu);
        // Cleared so that a controller from an earlier popup is not reused;
        // OnFloorExpansionPopupLoaded sets the new one.
        this.mFloorExpansionPopupController = null;
        // Buttons are hidden while the popup is open and shown again by ExpandGrid or
        // CancelGridExpansion.
        this.ActivateExpandBtn(false);
        
        FloorExpansionPopupData data = new FloorExpansionPopupData();
        // Button wiring waits for this callback, since the controller only exists after the screen
        // loads.
        data.ScreenLoadedCallback += this.OnFloorExpansionPopupLoaded;
        data.PriceSoft =  LocalizationUtil.Format(this.mPriceForNextExpandSoft);
        data.PriceHard = LocalizationUtil.Format(this.mPriceForNextExpandHard);
        data.CurrencyType = (ECurrencyType)MonoSingleton<ConventionModule>.Instance.Configuration.expansionCurrencyType;
        this.mConventionEditorModule.InventoryTrayHUD.gameObject.SetActive(false);
        MonoSingleton<PopupManager>.Instance.ShowPopup(data);
    }

    /// <summary>
    /// Handles the popup's yes button: ends expansion mode, unblocks input, re-checks funds, then
    /// grows the floor, charges both prices and updates the buttons and camera bounds.
    /// </summary>
    private void ExpandGrid()
    {
        this.ActivateExpandBtn(true);
        this.IsExpanding = false;
        MonoSingleton<ConventionBlocker>.Instance.UnblockConvention();
        MonoSingleton<InputManager>.Instance.UnblockClickDetectionOrders(this.BlockedSelectionOrdersWhenInExpansionMenu);
        this.mFloorExpansionPopupController.OnYesButtonClicked -= new FloorExpansionPopupController.ButtonPressed(this.ExpandGrid);
        this.mFloorExpansionPopupController.OnNoButtonClicked -= new FloorExpansionPopupController.ButtonPressed(this.CancelGridExpansion);
        this.mConventionEditorModule.InventoryTrayHUD.gameObject.SetActive(true);
        this.GridExpandContainer.SetActive(false);
        ECurrencyType currencyType = (ECurrencyType)MonoSingleton<ConventionModule>.Instance.Configuration.expansionCurrencyType;
        Currency currency = MonoSingleton<InventoryModule>.Instance.GetCurrency(currencyType);
        // Funds are checked again because currency may have changed while the popup was open. When
        // short, the layout is refreshed without expanding.
        if ((double)this.mPriceForNextExpandSoft > currency.Quantity || MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity < (double)this.mPriceForNextExpandHard)
        {
            if ((double)this.mPriceForNextExpandSoft > currency.Quantity)
                MonoSingleton<PopupManager>.Instance.ShowNotEnoughCurrencyPopup(currencyType, currency.Quantity - this.mPriceForNextExpandSoft, null);
            else
                MonoSingleton<PopupManager>.Instance.ShowNotEnoughCurrencyPopup(ECurrencyType.Hard, MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity - this.mPriceForNextExpandHard, null);
            this.InitializeGrid();
            this.SetUpCamera(false);
        }
        else
        {
            // ExpandConvention is called only while the editor module still allows growth.
            if (this.mConventionEditorModule.CanExpandConvention)
            {
                this.mConventionEditorModule.ExpandConvention();
                this.InitializeGrid();
                this.SetUpCamera(false);
            }
            // The soft spend is tracked before both currencies are reduced.
            MonoSingleton<FacebookModule>.Instance.TrackSoftCurrencySpent(this.mPriceForNextExpandSoft, "FloorExpansion");
            MonoSingleton<InventoryModule>.Instance.SoftCurrency.Substract(this.mPriceForNextExpandSoft);
            MonoSingleton<InventoryModule>.Instance.HardCurrency.Substract(this.mPriceForNextExpandHard);
            // The prices are recalculated after the floor grows, so they follow the new
            // CurrentGridSize.
            this.CalculatePriceForNextExpansion();
            // When no further expansion is allowed, both buttons are destroyed instead of
            // relabelled.
            if (this.mConventionEditorModule.CanExpandConvention)
                this.UpdatePriceLabel();
            else
            {
                UnityEngine.Object.Destroy((UnityEngine.Object)((Component)this.LeftWallExpandButton).gameObject);
                UnityEngine.Object.Destroy((UnityEngine.Object)((Component)this.FrontWallExpandButton).gameObject);
            }
            // Overwrites the corners SetUpCamera just set. Top is computed the same way; Bottom
            // keeps its value.
            Vector2 vector = ((float)this.mConventionEditorModule.TotalFloorSize * Vector2.one);
            this.TopGridCornerPosition = new Vector3(vector.x + this.m_TargetBoundBuffer.x - this.mConventionEditorModule.InnerSafeZoneDepth, 0.0f, vector.x + this.m_TargetBoundBuffer.x - this.mConventionEditorModule.InnerSafeZoneDepth);
            // Unlike SetUpCamera, Left and Right here leave out OuterSafeZoneDepth, and Right uses
            // the buffer's height instead of swapping Left's axes.
            this.LeftGridCornerPosition = new Vector3(-this.m_TargetBoundBuffer.width, 0.0f, vector.y + this.m_TargetBoundBuffer.width);
            this.RightGridCornerPosition = new Vector3(vector.x + this.m_TargetBoundBuffer.height, 0.0f, -this.m_TargetBoundBuffer.height);
        }
    }

    /// <summary>
    /// Handles the yes button when funds were short at load: shows the shortfall popup, then closes
    /// the expansion.
    /// </summary>
    private void ExpandWithNoEnoughCurrency()
    {
        this.TryShowNotEnoughCurrencyPopup();
        this.CancelGridExpansion();
    }

    /// <summary>
    /// Undoes ShowExpansionPopup: unblocks the convention and input, shows the buttons and tray,
    /// hides the preview, unwires the popup and closes it.
    /// </summary>
    private void CancelGridExpansion()
    {
        // Makes repeat calls and level changes outside expansion do nothing.
        if (!this.IsExpanding)
            return;
        MonoSingleton<ConventionBlocker>.Instance.UnblockConvention();
        this.ActivateExpandBtn(true);
        this.IsExpanding = false;
        this.mFloorExpansionPopupController.OnYesButtonClicked -= new FloorExpansionPopupController.ButtonPressed(this.ExpandGrid);
        this.mFloorExpansionPopupController.OnNoButtonClicked -= new FloorExpansionPopupController.ButtonPressed(this.CancelGridExpansion);
        this.mConventionEditorModule.InventoryTrayHUD.gameObject.SetActive(true);
        this.GridExpandContainer.SetActive(false);
        this.mConventionEditorModule.CancelFloorExpansion();
        // Closes the popup with Quit after its handlers are removed, so closing cannot run these
        // handlers again.
        this.mFloorExpansionPopupController.ClosePopup(EPopupResponse.Quit);
        // Prices are recalculated; the input listeners attached by Initialize stay in place.
        this.CalculatePriceForNextExpansion();
        MonoSingleton<InputManager>.Instance.UnblockClickDetectionOrders(this.BlockedSelectionOrdersWhenInExpansionMenu);
    }

    /// <summary>
    /// Shows the strips that the next expansion would add along the left and front walls.
    /// </summary>
    private void ShowGridExpansionBorder()
    {
        this.GridExpandContainer.SetActive(true);
        this.mConventionEditorModule.PrepareFloorExpansion();
        if (this.LeftWallExpansionTile)
        {
            // With a grid of 20, outer safe zone 3 and an increase of 4, the left tile measures 27
            // by 4, nearly flat.
            this.LeftWallExpansionTile.transform.localScale = new Vector3((float)(this.mConventionEditorModule.CurrentGridSize + this.mConventionEditorModule.OuterSafeZoneDepth + this.mConventionEditorModule.m_ExpandIncrease), 0.01f, (float)this.mConventionEditorModule.m_ExpandIncrease);
            // Centred at x = 20 − 13.5 + 4 = 10.5 and z = 22, so it covers x from −3 to 24 and z
            // from 20 to 24, the new band beyond the current edge.
            this.LeftWallExpansionTile.transform.localPosition = new Vector3((float)this.mConventionEditorModule.CurrentGridSize - this.LeftWallExpansionTile.transform.localScale.x / 2f + (float)this.mConventionEditorModule.m_ExpandIncrease, 0.0f, (float)this.mConventionEditorModule.CurrentGridSize + this.LeftWallExpansionTile.transform.localScale.z / 2f);
        }
        if (this.FrontWallExpansionTile == null)
            return;
        // The front tile is the left tile with x and z swapped, covering the band beyond the other
        // edge.
        this.FrontWallExpansionTile.transform.localScale = new Vector3((float)this.mConventionEditorModule.m_ExpandIncrease, 0.01f, (float)(this.mConventionEditorModule.CurrentGridSize + this.mConventionEditorModule.OuterSafeZoneDepth + this.mConventionEditorModule.m_ExpandIncrease));
        this.FrontWallExpansionTile.transform.localPosition = new Vector3((float)this.mConventionEditorModule.CurrentGridSize + this.FrontWallExpansionTile.transform.localScale.x / 2f, 0.0f, (float)this.mConventionEditorModule.CurrentGridSize - this.FrontWallExpansionTile.transform.localScale.z / 2f + (float)this.mConventionEditorModule.m_ExpandIncrease);
    }

    /// <summary>
    /// Derives both prices from how many increases the grid already holds, minus 5.
    /// </summary>
    private void CalculatePriceForNextExpansion()
    {
        // Integer division truncates: a grid of 40 with an increase of 4 gives 10 − 5 = 5.
        int aLvl = MonoSingleton<ConventionEditorModule>.Instance.CurrentGridSize / MonoSingleton<ConventionEditorModule>.Instance.m_ExpandIncrease - 5;
        // At level 5: 5^1.15 ≈ 6.37, times 2.3 ≈ 14.64, plus 10 gives 24.64, which rounds up to
        // 25. Level 0 costs 10.
        this.mPriceForNextExpandHard = Mathf.CeilToInt(Mathf.Pow((float)aLvl, 1.15f) * 2.3f + 10f);
        // The configured formula has "[lvl]" replaced by the level and is evaluated; the result is
        // truncated to an int.
        this.mPriceForNextExpandSoft = (int)NCalcUtil.Evaluate(MonoSingleton<ConventionModule>.Instance.Configuration.expansionPriceFormula.Replace("[lvl]", aLvl.ToString()), 0);
    }

    /// <summary>
    /// Copies the current prices onto both buttons; the buttons must exist.
    /// </summary>
    private void UpdatePriceLabel()
    {
        this.LeftWallExpandButton.UpdateContent(this.mPriceForNextExpandSoft, this.mPriceForNextExpandHard);
        this.FrontWallExpandButton.UpdateContent(this.mPriceForNextExpandSoft, this.mPriceForNextExpandHard);
    }

    /// <summary>
    /// Rounds the hit up to whole cells and clamps to the grid. With a 20 by 20 grid, (3.2, 0, 7.0)
    /// gives (4, 7), (25.1, 0, −0.5) gives (20, 0).
    /// </summary>
    public Vector2 GetGridPositionFromRaycastHit(Vector3 aHit) => new Vector2(Mathf.Clamp(Mathf.Ceil(aHit.x), 0f, (float)this.mConventionEditorModule.GridSize.x), Mathf.Clamp(Mathf.Ceil(aHit.z), 0f, (float)this.mConventionEditorModule.GridSize.y));

    /// <summary>
    /// The four corners are written by SetUpCamera and ExpandGrid and read after SetupTargetBounds.
    /// </summary>
    public Vector3 TopGridCornerPosition { get; private set; }

    public Vector3 BottomGridCornerPosition { get; private set; }

    public Vector3 LeftGridCornerPosition { get; private set; }

    public Vector3 RightGridCornerPosition { get; private set; }
}
