/*
 * Tracks how much litter a booth bin holds and turns that fill level into a state visual, a
 * full-bin notification, a pulse effect and optional critter spawning. Litter enters through
 * AddLitterQuantity or SetLitterQuantity, and both funnel into UpdateGarbageBinStatus, which picks
 * one of three state objects by normalized fullness. Tapping the bin or its notification opens the
 * maintenance task menu. GetCleaned hands the cleaning task to a staff member, and its completion
 * callback, OnMaintenanceDone, empties the bin and raises Emptied. FetchBoothProperties must run
 * before Initialize, since Initialize subscribes to the click detector that FetchBoothProperties
 * stores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.conman.booth.type;
using com.garrarel.conman.gameevent.type;
using com.garrarel.conman.inventory.staff.task;
using allalor.conman.input;
using allalor.localization.driver.messaging;
using BelmeZa;


public class GarbageBin : BoothController, ITaskTarget
{
	/// <summary>
	/// Raised when the bin switches to its full visual; it is not raised again until the bin has
	/// shown another visual.
	/// </summary>
	public event Action<GarbageBin> Filled;
	/// <summary>
	/// Raised only from OnMaintenanceDone, after the bin has been emptied.
	/// </summary>
	public event Action<GarbageBin> Emptied;	
	/// <summary>
	/// Upper bound that SetLitterQuantity clamps to; RefreshGarbageBinCapacity can change it at
	/// runtime through buffs.
	/// </summary>
	public float LitterCapacity;
    public float LitterQuantity;

    /// <summary>
    /// Litter amount at which the bin becomes emptiable, set in Initialize as capacity times the
    /// template fraction; capacity 10 with fraction 0.8 gives 8.
    /// </summary>
    [ReadOnly] public float EmptiableCapacityTreshold;

    /// <summary>
    /// When true, the next time the bin turns full the critter spawner is not activated;
    /// DisableGarbageBinEffect and ForceSpawnCritters clear it.
    /// </summary>
    public bool PreventCritterFromSpawningNextFull = false;
    //Components
    private GarbageBoothProperties mGarbageProperties;
    private ClickDetector mClickDetector;
    private GameObject mActiveStateGameObject;
    private GarbageBinEffect mGarbageBinEffect;
    private CrittersSpawner mCrittersSpawner;    
    //References
    private ConventionNotificationInfo mTrashFullNotification;
    private TaskAssigmentMenuHUDController mTaskAssigmentMenuHUDController;
    //Data
    private float mEmptiableThreshold;
    /// <summary>
    /// Cast to ETasks both when assigning the cleaning task and when filling the task menu.
    /// </summary>
    public int m_CleaningTaskReferenceId;

    /// <summary>
    /// Scales the cleaning task duration; 1 means no speed-up, and RefreshCleanTask lowers it.
    /// </summary>
    private float mTaskDurationMultiplier = 1f;
    
    #region ITaskTarget
    public event Action<ITaskTarget> ClickedAsTaskTarget;
    
    /// <summary>
    /// The setters here and on TargetTransform discard the value, so both properties are read-only
    /// in effect.
    /// </summary>
    public Transform TimerContainer
    {
        get { return mGarbageProperties.BubblesContainer; }
        set { }
    }

    public bool IsTaskTarget { get; set; }

    public Transform TargetTransform
    {
        get { return transform; }
        set {}
    }
    #endregion
    /// <summary>
    /// As long as quantities go through SetLitterQuantity, which clamps at capacity, this is true
    /// only when the bin is filled to the brim.
    /// </summary>
    public bool IsFull
    {
        get { return LitterQuantity >= LitterCapacity; }
    }
    
    public float NormalizedFullness
    {
        get { return LitterQuantity / LitterCapacity; }
        // The setter rescales through the current capacity, which lets RefreshGarbageBinCapacity
        // keep the same fill fraction after capacity changes.
        set { LitterQuantity = value * LitterCapacity; }
    }
    
    public float TaskDurationMultiplier
    {
        get { return mTaskDurationMultiplier; }
        set
        {
            mTaskDurationMultiplier = value;
        }
    }

    public bool RequireMaintenance
    {
        // True while a staff member is assigned or a full notification is still pending.
        get { return IsTaskTarget || mTrashFullNotification != null; }
    }
    
    protected void OnDestroy()
    {
        base.OnDestroy();
        mClickDetector.OnTouchUpDetection -= OnTouchUp;
    }

    public void Initialize(GarbageBinBooth aTemplate)
    {
        // Subscribes to mClickDetector, so FetchBoothProperties must already have run.
        InitializeComponents();

        LitterCapacity = (float)aTemplate.litterCapacity;
        m_CleaningTaskReferenceId = aTemplate.taskReferenceId;
        mEmptiableThreshold = aTemplate.emptiableThreshold;
        EmptiableCapacityTreshold = LitterCapacity * mEmptiableThreshold;
        
        // Bins whose template disables critters never get a spawner, so mCrittersSpawner stays
        // null and ForceSpawnCritters must only be used on bins that spawn critters.
        if (!aTemplate.spawnCritters)
        {
            return;
        }

        CreateCrittersSpawner(aTemplate);
    }

    private void InitializeComponents()
    {
        mGarbageBinEffect = GetComponentInChildren<GarbageBinEffect>();
        mClickDetector.OnTouchUpDetection += OnTouchUp;
    }

    private void CreateCrittersSpawner(GarbageBinBooth aTemplate)
    {
        // Looks up the critter game event template by the id on the booth template and hands it to
        // a spawner component added to this object.
        GameEvent crittersGameEventTemplate = MonoSingleton<TemplateManager>.Instance.GetTemplate<GameEvent>(aTemplate.crittersGameEvent);
        mCrittersSpawner = gameObject.AddComponent<CrittersSpawner>();
        mCrittersSpawner.Initialize(crittersGameEventTemplate);
    }


    public override void FetchBoothProperties()
    {
        base.FetchBoothProperties();
        mGarbageProperties = (GarbageBoothProperties)Properties;
        // Only the first click detector of the booth properties is used.
        mClickDetector = mGarbageProperties.ClickDetectorsList[0];
    }

    public void AddLitterQuantity(float aQuantity)
    {
        // Litter added before the bin is built is discarded.
        if (!FloorObject.IsBuilt)
        {
            return;
        }
        
        SetLitterQuantity(LitterQuantity + aQuantity);
    }

    public void SetLitterQuantity(float aLitterQuantity)
    {
        LitterQuantity = aLitterQuantity;
        // Only the upper bound is enforced; values are not checked against zero.
        if (LitterQuantity > LitterCapacity)
        {
            LitterQuantity = LitterCapacity;
        }
        // Every quantity change re-evaluates visual and notification.
        UpdateGarbageBinStatus();
    }

    public void EmptyGarbageBin()
    {
        // Setting zero drops the bin to the lowest visual, stops the effect and deactivates
        // critters before the notification is removed.
        SetLitterQuantity(0);
        MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(mTrashFullNotification);
        mTrashFullNotification = null;
        // Reports finished maintenance to the crowd using the level-1 empty task.
        CrowdComponent.Instance.CompleteFacilityMaintenance(FloorObject, ETasks.EmptyGarbageBinLevel1);
    }

    public void ForceSpawnCritters()
    {
        PreventCritterFromSpawningNextFull = false;
        // Setting elapsed time to the target time makes the spawner due to spawn at once.
        mCrittersSpawner.SpawnElapsedTime = mCrittersSpawner.SpawnTargetTime;
        // An inactive spawner is started by filling the bin, which runs the full branch of
        // UpdateGarbageBinStatus and activates it.
        if (!mCrittersSpawner.IsActive)
        {
            SetLitterQuantity(LitterCapacity);
        }
    }

    #region GarbageBinBehaviour
    /// <summary>
    /// Below half full, visual 0 is shown; below mEmptiableThreshold, visual 1; otherwise the bin
    /// notifies and shows visual 2 only once full. With capacity 10 and threshold 0.8: 4 gives
    /// visual 0, 6 gives visual 1, 9 adds a notification but keeps visual 1, and 10 gives visual 2,
    /// the effect and Filled.
    /// </summary>
    private void UpdateGarbageBinStatus()
    {
        if (NormalizedFullness < 0.5f)
        {
            // These early returns skip work when the matching visual is already active, so effects
            // and Filled are not re-triggered by every litter addition.
            if (mActiveStateGameObject == mGarbageProperties.StateGameObjectList[0])
            {
                return;
            }
            SetGarbageBinVisual(0);
            DisableGarbageBinEffect();
        }
        else if (NormalizedFullness < mEmptiableThreshold)
        {
            if (mActiveStateGameObject == mGarbageProperties.StateGameObjectList[1])
            {
                return;
            }
            SetGarbageBinVisual(1);
            DisableGarbageBinEffect();
        }
        else
        {
            // An assigned bin gets no notification; GetCleaned has already removed it.
            if (!IsTaskTarget)
            {
                CreateNotification();
            }
            
            // During the first 3 seconds after level load, a bin that is emptiable but not full
            // also shows the full visual, so bins already above the threshold at load look full at
            // once.
            if (IsFull || Time.timeSinceLevelLoad <= 3f)
            {
                if (mActiveStateGameObject == mGarbageProperties.StateGameObjectList[2])
                {
                    return;
                }

                if (!IsTaskTarget)
                {
                    CreateNotification();
                }
                SetGarbageBinVisual(2);
                EnableGarbageBinEffect();

                if (Filled != null)
                {
                    Filled(this);
                }
            }
        }
    }

    private void EnableGarbageBinEffect()
    {
        mGarbageProperties.FullnessFeedbackGameObject.SetActive(true);
        mGarbageBinEffect.StartEffect();
        // Critters start only if this bin has a spawner and the skip flag is not set.
        if (mCrittersSpawner != null && !PreventCritterFromSpawningNextFull)
        {
            mCrittersSpawner.Activate();
        }
    }
    
    private void DisableGarbageBinEffect()
    {
        mGarbageProperties.FullnessFeedbackGameObject.SetActive(false);
        mGarbageBinEffect.StopEffect();
        if (mCrittersSpawner != null)
        {
            mCrittersSpawner.Deactivate();
            // Leaving the full state clears the skip flag, so the flag affects only one fill.
            PreventCritterFromSpawningNextFull = false;
        }
    }

    private void SetGarbageBinVisual(int aVisualIndex)
    {
        // Activates the object at the given index, deactivates all others and remembers the active
        // one for the early-return checks in UpdateGarbageBinStatus.
        int visualCount = mGarbageProperties.StateGameObjectList.Length;
        for (int i = 0; i < visualCount; i++)
        {
            if (i == aVisualIndex)
            {
                mActiveStateGameObject = mGarbageProperties.StateGameObjectList[i];
                mActiveStateGameObject.SetActive(true);
                continue;
            }

            mGarbageProperties.StateGameObjectList[i].SetActive(false);
        }
    }

    private void CreateNotification()
    {
        // At most one full notification exists; further calls while it is pending do nothing.
        if (mTrashFullNotification != null)
        {
            return;
        }
        // The floor object stays marked as a game event target until OnMaintenanceDone clears the
        // mark.
        FloorObject.m_GameEventTarget = true;
        mTrashFullNotification = new ConventionNotificationInfo(OnNotificationTouched);
        mTrashFullNotification.SetNotificationBanner(new LocalizationId
        {
            sectionName = ELocalizationSection.Banner,
            stringGuid = EBannerStringId.Banner_Start_Garbage_Full
        }, 3f);

        mTrashFullNotification.SetNotificationAlert(gameObject);
        MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(mTrashFullNotification);
    }

    private void OnNotificationTouched()
    {
        // Notification taps reuse the touch handler with no touch info; OnTouchUp never reads it.
        OnTouchUp(null);
    }
    private void OnTouchUp(TouchInfo aTouchInfo)
    {
        // Taps are ignored while the editor is in building mode.
        if (MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode)
        {
            return;
        }
        
        if (IsTaskTarget)
        {
            if (ClickedAsTaskTarget != null)
            {
                ClickedAsTaskTarget(this);
            }
        }
        else
        {
            // An unassigned bin reacts only once a full notification exists, so tapping a bin
            // below the threshold does nothing.
            if (mTrashFullNotification != null)
            {
                if (MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudAssigmentTaskMenu, OnTaskMenuHudDisplayed))
                {
                    // The sound plays only when DisplayHud reports that the menu was shown.
                    ConManAudioManager.Instance.PlaySFX("sfx_ui_rewardBubble", 0.9f);
                }

                // The camera travels to the bin only for user levels above 3.
                if (MonoSingleton<InventoryModule>.Instance.UserLevel > 3)
                {
                    CameraUtil.TravelToPosition(transform.position);
                }
            }
        }
    }
    #endregion

    public void GetCleaned(MaintenanceStaffController aMaintencanceStaff)
    {
        // Marks the bin as assigned and blocks level editor input; OnMaintenanceDone undoes both.
        IsTaskTarget = true;
        mBlockedInputForLevelEditorManager = true;
        
        // OnMaintenanceDone is passed as the task completion callback.
        aMaintencanceStaff.TryToAssignTask((ETasks)m_CleaningTaskReferenceId, this, OnMaintenanceDone); 
        
        // Dropping the pending notification here, together with the IsTaskTarget check in
        // UpdateGarbageBinStatus, keeps an assigned bin from notifying again.
        if (mTrashFullNotification != null)
        {
            MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(mTrashFullNotification);
            mTrashFullNotification = null;
        }
    }
    
    public void OnMaintenanceDone()
    {
        IsTaskTarget = false;
        mBlockedInputForLevelEditorManager = false;
        EmptyGarbageBin();
        // Clears the game event mark set by CreateNotification.
        FloorObject.m_GameEventTarget = false;
        
        if (Emptied != null)
        {
            Emptied(this);
        }
    }

    private void OnTaskMenuHudDisplayed(BelmeZa.UIScreen aScreen)
    {
        mTaskAssigmentMenuHUDController = (TaskAssigmentMenuHUDController)aScreen;
        // Fills the menu with this bin's cleaning task, the maintenance staff type and this bin as
        // the target.
        mTaskAssigmentMenuHUDController.InitInfos(new TaskAssigmentMenuData((ETasks)m_CleaningTaskReferenceId, EStaffs.Maintenance, this));
    }

    protected override void RefreshBuff(EDecorationBuff aType)
    {
        // Capacity and task speed buffs are handled here; all other buffs go to the base class.
        switch (aType)
        {
            case EDecorationBuff.GarbageBinCapacity:
                RefreshGarbageBinCapacity();
                break;
            case EDecorationBuff.FacilityTaskSpeed:
                RefreshCleanTask();
                break;
            default:
                base.RefreshBuff(aType);
                break;
        }
    }

    private void RefreshGarbageBinCapacity()
    {
        // Keeps the fill fraction across the capacity change: template capacity 10 with a 20 buff
        // becomes 12, and a bin at 5 of 10 becomes 6 of 12.
        float fullness = NormalizedFullness;
        
        LitterCapacity = (float)((GarbageBinBooth) Template).litterCapacity *
                         (1 + GetBuffMultiplier(EDecorationBuff.GarbageBinCapacity) / 100f);

        NormalizedFullness = fullness;
    }
    
    private void RefreshCleanTask()
    {
        List<BoothBuffer> buffers = GetBufferList(EDecorationBuff.FacilityTaskSpeed);
        
        // Only the strongest speed buff applies: a value of 25 gives a multiplier of 0.75. With no
        // buffer, the previous multiplier is kept.
        BoothBuffer highestBuffer = GetHighestBuffer(buffers);

        if (highestBuffer != null)
        {
            mTaskDurationMultiplier = 1 - (float)highestBuffer.Template.value / 100f;
        }
    }
}
