/*
 * Drives the collectible office screen, which has a vertically scrolling background of task
 * buttons, a description panel for the selected task, and a fever-mode button with a countdown
 * slider. OnStart builds the button lookup, sizes the camera and the scroll limits, and wires up
 * the scroll buttons. Model updates then show or hide the description and shift the background
 * sideways. A held scroll button registers the view with the update manager so OnUpdate scrolls
 * every frame, while drags scroll directly; both go through ScrollBackgroundPosition, which clamps
 * the position and toggles the scroll buttons. A coroutine refreshes the fever button on a
 * one-second suspend.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using BelmeZa.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CollectibleOfficeView : BaseView<CollectibleOfficeController>, IDraggableHandler, IUpdatable
{

    /// <summary>
    /// Half the background's height in world units: ScrollBackgroundPosition treats the background
    /// as reaching this far above and below its local position, and the camera size is scaled by
    /// the same value.
    /// </summary>
    const float FiveToFourRatio = 1.25f;
    static readonly Vector3 HalfScale = Vector3.up * FiveToFourRatio;

    public CollectibleTaskDescription TaskDescription;

    public Camera BackgroundCamera;
    public Transform BackgroundTransform;
    /// <summary>
    /// Visible area in world units relative to the camera position, set once in
    /// ConfigureBackgroundCamera; its yMin and yMax are the limits the background's edges are
    /// clamped to.
    /// </summary>
    Rect mBackgroundDragRange;

    /// <summary>
    /// Background x used when a focused button lies on the right half; it is negative, so the
    /// background moves left.
    /// </summary>
    float mFocusLeftOffset;

    public EventButton ScrollUpButton;
    public EventButton ScrollDownButton;
    /// <summary>
    /// Per-frame scroll step while a scroll button is held; zero means idle, and only at zero can a
    /// new press start scrolling.
    /// </summary>
    float mScrollSpeed;
    public float ScrollSpeed = 0.1f;

    public List<TaskCollectibleButton> TaskCollectibleButtonList;
    Dictionary<int, TaskCollectibleButton> mTaskCollectibleButtonById;

    public GameObject ConventionWrayLockedState;
    public ButtonIgloo FeverModeButton;
    public Text FeverModeStatusText;
    public SliderIgloo FeverModeBoothSlider;
    FeverModeActivator selectedFeverActivator;

    protected override void OnStart()
    {
        if (!ConManScreenManager.Instance.IsHdResolution)
        {
            var components = GetComponentsInChildren<ShrinkableCollectibleObject>();
            components.ForEachExt(component => component.Shrink());
        }

        ConfigureBackgroundCamera();

        // ToDictionary throws if two buttons share a TaskReferenceId, so every id in the list must
        // be unique.
        mTaskCollectibleButtonById = TaskCollectibleButtonList.ToDictionary(button => button.TaskReferenceId);

        TaskDescription.Hide();

        ScrollUpButton.Pressed += OnScrollButtonPressed;
        ScrollUpButton.Released += OnScrollButtonReleased;

        ScrollDownButton.Pressed += OnScrollButtonPressed;
        ScrollDownButton.Released += OnScrollButtonReleased;

        SetFeverModeButtonData();
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    public override void OnModelReady(BaseModel aModel)
    {
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
        var lModel = (CollectibleOfficeModel)aModel;

        if (lModel.SelectedTask == null)
        {
            TaskDescription.Hide();
            Unfocus();

            return;
        }

        // The activator is switched to the selected task's buff before the refresh, so the button
        // shows that buff's state instead of the default set in SetFeverModeButtonData.
        selectedFeverActivator = MonoSingleton<BuffModule>.Instance.GetFeverModeActivator(lModel.SelectedTask.buffReferenceId);
        RefreshFeverButton();

        TaskDescription.Show(lModel.SelectedTask);

        TaskCollectibleButton taskCollectibleButton;
        // A task without a matching button still gets its description but leaves the background
        // position unchanged.
        if (mTaskCollectibleButtonById.TryGetValue(lModel.SelectedTask.referenceId, out taskCollectibleButton))
        {
            Focus(taskCollectibleButton);
        }
    }

    protected override void Localize()
    {
    }

    public void OnUpdate()
    {
        // Runs only while registered, which lasts from a scroll button press until a release.
        ScrollBackgroundPosition(mScrollSpeed);
        TaskDescription.SpecialConOnBagUpdate();
    }

    public override bool ExecuteBackButton()
    {
        Controller.OnCloseButtonClicked();

        return true;
    }

    protected override void Destroy()
    {
        if (ScrollUpButton != null)
        {
            ScrollUpButton.Pressed -= OnScrollButtonPressed;
            ScrollUpButton.Released -= OnScrollButtonReleased;
        }

        if (ScrollDownButton != null)
        {
            ScrollDownButton.Pressed -= OnScrollButtonPressed;
            ScrollDownButton.Released -= OnScrollButtonReleased;
        }

        // Unregistering is skipped when no update manager exists; it covers a view destroyed while
        // a scroll button is still held.
        if (MonoSingleton<UpdateManager>.IsInstantiated)
            MonoSingleton<UpdateManager>.Instance.Unregister(this);
    }

    void ConfigureBackgroundCamera()
    {
        // The orthographic size is the world half-height; at 1920x1080 it becomes 1.25 × 1080 /
        // 1920 ≈ 0.70, and the view's world width, 2 × size × width / height, always comes out as
        // 2.5 whatever the screen shape.
        BackgroundCamera.orthographicSize = FiveToFourRatio * BackgroundCamera.pixelHeight / BackgroundCamera.pixelWidth;

        // Corners are taken relative to the camera position, so the range is centred on zero
        // rather than on where the camera sits.
        var lBottomLeftPoint = BackgroundCamera.ViewportToWorldPoint(Vector3.zero) - BackgroundCamera.transform.position;
        var lTopLeftPoint = BackgroundCamera.ViewportToWorldPoint(Vector3.up) - BackgroundCamera.transform.position;
        var lBottomRightPoint = BackgroundCamera.ViewportToWorldPoint(Vector3.right) - BackgroundCamera.transform.position;
        var lCenterPoint = BackgroundCamera.ViewportToWorldPoint(Vector3.zero) - BackgroundCamera.transform.position;

        // x and y are the bottom-left corner and width and height the view's size, so yMin is the
        // view's bottom edge and yMax its top edge.
        mBackgroundDragRange = new Rect(lBottomLeftPoint.x, lCenterPoint.y, Vector3.Distance(lBottomRightPoint, lBottomLeftPoint), Vector3.Distance(lTopLeftPoint, lCenterPoint));
        // With the 0.70 size above, focusing shifts the background about 0.63 units left.
        mFocusLeftOffset = -0.9f * BackgroundCamera.orthographicSize;
    }

    #region Dragging

    public void OnBeginDragging(PointerEventData aEventData)
    {
        TaskDescription.Hide();
        Unfocus();
    }

    public void OnContinueDragging(PointerEventData aEventData)
    {
        // Drags whose vertical movement is within 0.5 pixels of zero are ignored, so mostly
        // horizontal moves do not scroll.
        if (aEventData.delta.y.ApproximatesTo(0, 0.5f))
            return;

        // Both pointer positions go through the camera so the background moves by the same world
        // distance as the pointer.
        var lPreviousMousePosition = aEventData.position - aEventData.delta;

        var lPreviousMouseWorldPoint = BackgroundCamera.ScreenToWorldPoint(lPreviousMousePosition);
        var lCurrentMouseWorldPoint = BackgroundCamera.ScreenToWorldPoint(aEventData.position);

        var lYDelta = lCurrentMouseWorldPoint - lPreviousMouseWorldPoint;

        ScrollBackgroundPosition(lYDelta.y);
    }

    public void OnEndDragging(PointerEventData aEventData)
    {
    }

    #endregion Dragging

    #region Background Scrolling

    void ScrollBackgroundPosition(float aValue)
    {
        var lPosition = BackgroundTransform.localPosition;
        lPosition.y += aValue;

        // The background is taken to span from 1.25 below its position to 1.25 above it.
        var lTopBoundary = lPosition + HalfScale;
        var lBottomBoundary = lPosition - HalfScale;

        var lHitMaxYPosition = false;
        var lHitMinYPosition = false;

        // Example with yMax 0.70: a position of -0.60 puts the top at 0.65, so the position rises
        // by 0.05 to -0.55 and the top edge meets the view's top; when both checks would apply,
        // the top one wins.
        if (lTopBoundary.y <= mBackgroundDragRange.yMax)
        {
            lPosition.y += mBackgroundDragRange.yMax - lTopBoundary.y;
            lHitMaxYPosition = true;
        }
        else if (lBottomBoundary.y >= mBackgroundDragRange.yMin)
        {
            lPosition.y += mBackgroundDragRange.yMin - lBottomBoundary.y;
            lHitMinYPosition = true;
        }

        // Reaching the top limit disables scroll up and reaching the bottom disables scroll down;
        // every other call re-enables both.
        ScrollUpButton.interactable = !lHitMaxYPosition;
        ScrollDownButton.interactable = !lHitMinYPosition;

        BackgroundTransform.localPosition = lPosition;
    }

    void Focus(Transform aTarget)
    {
        var lTargetPosition = aTarget.localPosition;
        var lBackgroundPosition = BackgroundTransform.localPosition;

        // Only x changes: a button right of the background's origin moves it to mFocusLeftOffset,
        // any other resets it to zero, and the scroll position is kept.
        lBackgroundPosition.x = lTargetPosition.x > 0 ? mFocusLeftOffset : 0;
        BackgroundTransform.localPosition = lBackgroundPosition;
    }

    void Focus(Component aTaskButton)
    {
        Focus(aTaskButton.transform);
    }

    void Unfocus()
    {
        var lPosition = BackgroundTransform.localPosition;
        lPosition.x = 0;
        BackgroundTransform.localPosition = lPosition;
    }

    #endregion Background Scrolling

    #region Scroll Handling

    void OnScrollButtonPressed(EventButton aButton)
    {
        const float lDirectionUp = -1;
        const float lDirectionDown = 1;

        // A press while already scrolling is ignored, so the first held button keeps control.
        if (!mScrollSpeed.ApproximatesTo(0, float.Epsilon))
            return;

        // Scroll up gives a negative step that moves the background down, lowering its top edge
        // toward the limit that disables this button.
        mScrollSpeed = ScrollSpeed * (aButton == ScrollUpButton ? lDirectionUp : lDirectionDown);
        MonoSingleton<UpdateManager>.Instance.Register(this);
    }

    void OnScrollButtonReleased(EventButton aButton)
    {
        // Any release stops scrolling, including one from the button that did not start it.
        MonoSingleton<UpdateManager>.Instance.Unregister(this);
        mScrollSpeed = 0;
    }

    #endregion Scroll Handling

    public void SetFeverModeButtonData()
    {
        // This default activator is shown until a selected task replaces it in OnModelUpdated.
        selectedFeverActivator = MonoSingleton<BuffModule>.Instance.OrganicSausageFeverModeActivator;

        FeverModeButton.interactable = false;

        // Below level 5 the button stays disabled with a full slider and the unlock text, and no
        // timer coroutine is started.
        if(MonoSingleton<InventoryModule>.Instance.UserLevel < 5)
        {
            ConventionWrayLockedState.SetActive(true);
            var lUnlockString = EUiStringId.GetString(EUiStringId.General_Unlock_Requirement_Level_Label);
            FeverModeStatusText.text = lUnlockString.Replace("[x]", LocalizationUtil.Format(5));
            FeverModeBoothSlider.value = 1.0f;
        }
        else
        {
            if (selectedFeverActivator.IsFeverModeAvailable)
            {
                FeverModeButton.interactable = true;

                FeverModeBoothSlider.value = 0f;

                FeverModeStatusText.text = EUiStringId.GetString(EUiStringId.Start_Fever_Mode);
            }

            // Started even when fever mode is available, so later refreshes switch the button to
            // its countdown once it becomes unavailable.
            StartCoroutine(UpdateFeverModeTimerRoutine());
        }
    }

    IEnumerator UpdateFeverModeTimerRoutine()
    {
        var suspends = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.General, 1.0f);

        // The slider starts at the remaining fraction: an initial normalized cooldown of 0.25
        // gives 0.75.
        FeverModeBoothSlider.value = (1f - selectedFeverActivator.GetInitialNormalizedFeverModeCooldown);

        while (true)
        {
            RefreshFeverButton();
            yield return suspends;
        }
    }

    void RefreshFeverButton()
    {
        // Does nothing below level 5, leaving the locked state from SetFeverModeButtonData in
        // place.
        if (selectedFeverActivator != null && MonoSingleton<InventoryModule>.Instance.UserLevel >= 5)
        {
            if (!selectedFeverActivator.IsFeverModeAvailable)
            {
                FeverModeButton.interactable = false;

                FeverModeStatusText.text = TimeFormatUtil.FormatTimeFromValue(selectedFeverActivator.GetDurationBeforeNextFeverMode());

                // Each call removes 1 / (FeverModeCooldown + FeverModeDuration) from the slider;
                // with a sum of 60, sixty calls drain it from 1 to 0.
                float questInvertedProgress = 1f / (selectedFeverActivator.FeverModeCooldown + selectedFeverActivator.FeverModeDuration);

                FeverModeBoothSlider.value = FeverModeBoothSlider.value - questInvertedProgress;
            }
            else
            {
                FeverModeButton.interactable = true;

                FeverModeBoothSlider.value = 0f;

                FeverModeStatusText.text = EUiStringId.GetString(EUiStringId.Start_Fever_Mode);
            }

        }
    }
}
