/*
 * Tracks how many visitors use a toilet booth and, once the count reaches a threshold, rolls a
 * percentage chance that the toilet overflows. An overflow posts a notification, plays a looping
 * effect and cancels all visitors. A flushtergeist event posts a notification the same way but has
 * no effect. Clicking the booth or its notification opens a task menu, and GetCleaned hands a
 * cleaning or exorcism task to maintenance staff, whose completion callback OnMaintenanceDone
 * clears the state. Buff callbacks pause visit counting and shorten task duration.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using allalor.conman.input;
using allalor.localization.driver.messaging;

public class ToiletController : BoothController, ITaskTarget
{
    #region Constants
    /// <summary>
    /// Random.Range with int arguments excludes its upper bound, so this yields rolls from 0 to 100
    /// inclusive.
    /// </summary>
    private const int MAX_PERCENTAGE_CHANCE = 101;
    #endregion

    #region Variables
    public        ClickDetector ClickDetector;
    public        Transform     m_BubbleContainer;
    public        RData         m_OverflowVfxRData;
    /// <summary>
    /// Visit threshold from the overflow specialisation. OverflowProgress divides by it and
    /// SetDataFromSave multiplies by it, so it must be set by SetValue first.
    /// </summary>
    public        double        NumberOfVisitsBeforeOverflow;
    public        double        ChanceOfOverflow;
    /// <summary>
    /// Rises by one per counted visit and returns to 0 on a failed overflow roll or after overflow
    /// cleaning.
    /// </summary>
    public        double        CurrentVisitCount;
    private       GameObject    mOverflowGameObject;
    private       RuntimeMovieClip mOverflowRuntimeMovieClip;
    private       ConventionNotificationInfo mToiletOverFlowNotification;
    private       ConventionNotificationInfo mFlushtergeistNotification;
    /// <summary>
    /// Kept so PlayOutAnimation and DestroyOverFlow can stop an effect load that is still running.
    /// </summary>
    private       Coroutine     mLoadFxAndDisplayCoroutine;
    /// <summary>
    /// Read through TaskDurationMultiplier and recomputed by RefreshCleanTask from the strongest
    /// task-speed buff.
    /// </summary>
    private       float         mTaskDurationMultiplier = 1f;
    /// <summary>
    /// True while the bladder-control buff is active; VisitorArrived then ignores arrivals.
    /// </summary>
    private       bool          mIsPausedByBuff;

    public        bool          m_IsGettingCleaned;
    public        bool          m_CanOverflow;
    public        int           m_GhostTaskReferenceId;
    public        int           m_CleaningTaskReferenceId;
    public        int           FlushtergeistScaredTweetId;

    private       ToiletsBoothProperties mProperties;

    /// <summary>
    /// True from the start of LoadFxAndDisplay until the clip is playing; PlayOutAnimation will not
    /// animate while it is set.
    /// </summary>
    private       bool          mLoadingFx;
    #endregion

    #region Properties
    public event System.Action<ITaskTarget>         ClickedAsTaskTarget;
    /// <summary>
    /// Looks up the child properties component on first use and caches it. The Unity bool test also
    /// triggers a new lookup if the cached component was destroyed.
    /// </summary>
    public        ToiletsBoothProperties            Properties
    {
        get
        {
            if (!mProperties)
            {
                mProperties = gameObject.GetComponentInChildren<ToiletsBoothProperties>();
            }
            return mProperties;
        }
    }
    public        bool                              IsToiletOverflowing
    {
        get;
        set;
    }
    /// <summary>
    /// Fraction of the threshold reached, e.g. 15 visits of 20 gives 0.75; this is the value
    /// SetDataFromSave expects back.
    /// </summary>
    public        double                            OverflowProgress
    {
        get
        {
            return CurrentVisitCount / NumberOfVisitsBeforeOverflow;
        }
    }
    public        bool                              IsFlushtergeistIn
    {
        get;
        set;
    }
    public        double                            ToiletVisitCount
    {
        get
        {
            return CurrentVisitCount;
        }
    }
    public com.garrarel.conman.booth.type.ToiletBooth ToiletTemplate
    {
        get;
        private set;
    }
    public        com.garrarel.conman.gameevent.specialization.ToiletOverflowGameEvent ToiletOverflowSpecialisation
    {
        get;
        private set;
    }
    /// <summary>
    /// True while staff hold a task here, or while an overflow or flushtergeist still has its
    /// notification posted. GetCleaned removes the notification but sets IsTaskTarget, so the flag
    /// stays true until OnMaintenanceDone.
    /// </summary>
    public        bool                              RequireMaintenance
    {
        get
        {
            return IsTaskTarget ||
                   (IsToiletOverflowing && mToiletOverFlowNotification != null) ||
                   (IsFlushtergeistIn && mFlushtergeistNotification != null);
        }
    }
    #endregion

    #region MonoBehaviour Functions
    /// <summary>
    /// Properties is read before the explicit lookup below, so the lazy getter has already filled
    /// mProperties by then. The click detector is the first entry of the properties list.
    /// </summary>
    protected override void OnStart()
    {
        MonoSingleton<BuffModule>.Instance.BuffActivated += OnBuffActivated;
        MonoSingleton<BuffModule>.Instance.BuffDeactivated += OnBuffDeactivated;
        Entrance = Properties.Entrance;
        ClickDetector = Properties.ClickDetectorsList[0];
        mProperties = gameObject.GetComponentInChildren<ToiletsBoothProperties>();

        if (mProperties != null)
        {
            PointsOfInterestHandler.SetPointsOfInterest(mProperties.PointsOfInterestList);
        }

        if (ClickDetector != null)
        {
            ClickDetector.OnTouchUpDetection += HandleOnTouchUp;
        }
    }

    /// <summary>
    /// The buff module is only unsubscribed from if it still exists, which matters when objects are
    /// torn down in any order.
    /// </summary>
    protected void OnDestroy()
    {
        if (ClickDetector != null)
        {
            ClickDetector.OnTouchUpDetection -= HandleOnTouchUp;
        }

        if (MonoSingleton<BuffModule>.IsInstantiated)
        {
            MonoSingleton<BuffModule>.Instance.BuffActivated -= OnBuffActivated;
            MonoSingleton<BuffModule>.Instance.BuffDeactivated -= OnBuffDeactivated;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Order matters. Building mode ignores taps, and an assigned task only raises
    /// ClickedAsTaskTarget. Otherwise the menu opens only for an overflow or flushtergeist whose
    /// notification is still posted.
    /// </summary>
    private void HandleOnTouchUp(TouchInfo aTouchInfo)
    {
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
            return;
        }

        if (IsToiletOverflowing)
        {
            if (mToiletOverFlowNotification == null)
            {
                return;
            }
        }
        else if (IsFlushtergeistIn)
        {
            if (mFlushtergeistNotification == null)
            {
                return;
            }
        }
        else
        {
            return;
        }

        // The menu is filled in the display callback, and the camera moves to the booth at the
        // same time.
        MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudAssigmentTaskMenu, OnTaskMenuHUDDisplayed);
        CameraUtil.TravelToPosition(gameObject.transform.position);
    }

    /// <summary>
    /// Overflow is checked before the flushtergeist, so a toilet in both states offers the cleaning
    /// task.
    /// </summary>
    private void OnTaskMenuHUDDisplayed(UIScreen aScreen)
    {
        TaskAssigmentMenuHUDController HUD = (TaskAssigmentMenuHUDController)aScreen;

        if (IsToiletOverflowing)
        {
            HUD.InitInfos(new TaskAssigmentMenuData((ETasks)m_CleaningTaskReferenceId, EStaffs.Maintenance, this));
        }
        else if (IsFlushtergeistIn)
        {
            HUD.InitInfos(new TaskAssigmentMenuData((ETasks)m_GhostTaskReferenceId, EStaffs.Maintenance, this));
        }
    }

    /// <summary>
    /// Passed as the completion callback to TryToAssignTask. It clears the task flags, then
    /// resolves only one event, overflow first. Cleaning also resets the visit count and starts the
    /// effect's out animation.
    /// </summary>
    public void OnMaintenanceDone()
    {
        IsTaskTarget = false;
        m_IsGettingCleaned = false;
        mBlockedInputForLevelEditorManager = false;

        if (IsToiletOverflowing)
        {
            IsToiletOverflowing = false;
            CurrentVisitCount = 0;
            PlayOutAnimation();
            CrowdComponent.Instance.CompleteFacilityMaintenance(gameObject.GetComponent<ConventionFloorObject>(), ETasks.CleaningToiletLevel1);
        }
        else if (IsFlushtergeistIn)
        {
            IsFlushtergeistIn = false;
            CrowdComponent.Instance.CompleteFacilityMaintenance(gameObject.GetComponent<ConventionFloorObject>(), ETasks.ExorciseFlushtergeist);

            // Broadcast only for the exorcism branch; overflow cleaning sends no message.
            Messenger.Broadcast("FlushtergeistExorcised");
        }
    }

    /// <summary>
    /// The saved progress is a fraction of the threshold, e.g. 0.5 with a threshold of 20 restores
    /// 10 visits. A saved overflow is replayed through OverFlow, which posts a fresh notification
    /// and effect.
    /// </summary>
    public void SetDataFromSave(bool aIsOverflowing, double aOverflowProgress)
    {
        IsToiletOverflowing = aIsOverflowing;
        CurrentVisitCount = aOverflowProgress * NumberOfVisitsBeforeOverflow;

        if (IsToiletOverflowing)
        {
            OverFlow();
        }
    }

    /// <summary>
    /// Resolves the booth template's overflow game event, then that event's specialisation, and
    /// copies the cleaning task id, visit threshold and percentage chance from it.
    /// </summary>
    public void SetValue(com.garrarel.conman.booth.type.ToiletBooth aTemplate)
    {
        ToiletTemplate = aTemplate;
        com.garrarel.conman.gameevent.type.GameEvent lOverflowTemplate = MonoSingleton<TemplateManager>.Instance.GetTemplate<com.garrarel.conman.gameevent.type.GameEvent>(aTemplate.overflowGameEvent);
        ToiletOverflowSpecialisation = MonoSingleton<TemplateManager>.Instance.GetTemplate<com.garrarel.conman.gameevent.specialization.ToiletOverflowGameEvent>(lOverflowTemplate.specializationId);
        m_CleaningTaskReferenceId = ToiletOverflowSpecialisation.taskReferenceId;
        NumberOfVisitsBeforeOverflow = ToiletOverflowSpecialisation.numberOfVisitBeforeOverflow;
        ChanceOfOverflow = ToiletOverflowSpecialisation.overflowPercentageChance;
        m_CanOverflow = aTemplate.canOverflow;
    }

    /// <summary>
    /// Each counted visit can trigger the overflow check immediately.
    /// </summary>
    public void VisitorArrived()
    {
        if (mIsPausedByBuff)
        {
            return;
        }

        CurrentVisitCount++;
        CheckForOverflow();
    }

    /// <summary>
    /// A pending overflow or flushtergeist has its notification removed and gets a task whose
    /// completion calls OnMaintenanceDone. With neither pending, a given task is assigned with no
    /// callback and no flag changes.
    /// </summary>
    public void GetCleaned(MaintenanceStaffController aMaintencanceStaff, StaffTaskData aTask = null)
    {
        if (IsToiletOverflowing)
        {
            if (mToiletOverFlowNotification != null)
            {
                MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(mToiletOverFlowNotification);

                mToiletOverFlowNotification = null;
            }

            m_IsGettingCleaned               = true;
            mBlockedInputForLevelEditorManager = true;
            IsTaskTarget                     = true;
            aMaintencanceStaff.TryToAssignTask((ETasks)m_CleaningTaskReferenceId, this, OnMaintenanceDone);
        }
        else if (IsFlushtergeistIn)
        {
            if (mFlushtergeistNotification != null)
            {
                MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(mFlushtergeistNotification);

                mFlushtergeistNotification = null;
            }

            m_IsGettingCleaned               = true;
            mBlockedInputForLevelEditorManager = true;
            IsTaskTarget                     = true;
            aMaintencanceStaff.TryToAssignTask((ETasks)m_GhostTaskReferenceId, this, OnMaintenanceDone);
        }
        else if (aTask != null)
        {
            aMaintencanceStaff.TryToAssignTask((ETasks)aTask.ReferenceIdentifier, this, null);
        }
    }

    /// <summary>
    /// The roll only happens once the count reaches the threshold. For ChanceOfOverflow 30, rolls 0
    /// to 30 (31 of 101 values) overflow, and rolls 31 to 100 reset the count, so a full threshold
    /// must be reached again.
    /// </summary>
    private void CheckForOverflow()
    {
        if (!m_CanOverflow || IsToiletOverflowing)
        {
            return;
        }

        if (CurrentVisitCount < NumberOfVisitsBeforeOverflow)
        {
            return;
        }

        if (Random.Range(0, MAX_PERCENTAGE_CHANCE) > ChanceOfOverflow)
        {
            CurrentVisitCount = 0;

            return;
        }

        OverFlow();
    }

    /// <summary>
    /// The notification's callback simulates a tap, so tapping it follows the same path as clicking
    /// the booth.
    /// </summary>
    public void OverFlow()
    {
        MonoSingleton<GameEventModule>.Instance.TrackGenericGameEvent(ToiletOverflowSpecialisation.Name);

        mToiletOverFlowNotification = new ConventionNotificationInfo(() => {
                                                                         HandleOnTouchUp(new TouchInfo(0));
                                                                     }, false
                                                                    );
        mToiletOverFlowNotification.SetNotificationBanner(new LocalizationId
        {
            sectionName = ELocalizationSection.Banner,
            stringGuid  = EBannerStringId.Banner_Start_Toilets_Overflow
        }, 3f
                                                         );
        mToiletOverFlowNotification.SetNotificationAlert(gameObject);
        MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(mToiletOverFlowNotification, false);
        // Set after the notification exists, which is what lets HandleOnTouchUp open the menu.
        IsToiletOverflowing = true;

        LoadAndPlayFX();

        ConManAudioManager.Instance.PlaySFX("sfx_inGame_toiletOverflowing", 0.9f, 0f, 0f);
        ConManAudioManager.Instance.PlayVoiceOver("wray_toilet_overflowing", 1f, 0f, 0f);
        // The visual effect loads asynchronously, while the sound, voice-over and visitor
        // cancellation happen at once.
        VisitorsSystem.CancelAllVisitors();
    }

    public void LoadAndPlayFX()
    {
        mLoadFxAndDisplayCoroutine = StartCoroutine(LoadFxAndDisplay());
    }

    /// <summary>
    /// Waits for the asset load, then parents the instance to the booth slightly above its origin.
    /// It polls each frame until the movie clip component exists and reports it is created, then
    /// plays "in".
    /// </summary>
    private IEnumerator LoadFxAndDisplay()
    {
        mLoadingFx = true;
        yield return m_OverflowVfxRData.Load();

        mOverflowGameObject = Instantiate(m_OverflowVfxRData.target as GameObject);
        mOverflowGameObject.transform.SetParent(transform);
        mOverflowGameObject.transform.localPosition = new Vector3(0, 0.02f, 0);
        mOverflowRuntimeMovieClip = mOverflowGameObject.GetComponentInChildren<RuntimeMovieClip>();

        while (mOverflowRuntimeMovieClip == null)
        {
            yield return null;
            mOverflowRuntimeMovieClip = mOverflowGameObject.GetComponentInChildren<RuntimeMovieClip>();
        }

        while (!mOverflowRuntimeMovieClip.isCreated)
        {
            yield return null;
        }

        mOverflowRuntimeMovieClip.GotoAndPlay("in", 0f, -1f, 1, true);
        // OnInAnimationComplete switches to "loop" once "in" finishes.
        mOverflowRuntimeMovieClip.Completed += OnInAnimationComplete;
        // The asset data is released once the instance exists.
        m_OverflowVfxRData.Dispose();
        mLoadingFx = false;
        mLoadFxAndDisplayCoroutine = null;
    }

    /// <summary>
    /// When staff are already cleaning, no notification is posted, so taps on the booth return
    /// early in HandleOnTouchUp until the event ends or is handled.
    /// </summary>
    public void FlushtergeistEventStarted(bool aIsGettingCleaned)
    {
        IsFlushtergeistIn = true;

        if (aIsGettingCleaned)
        {
            return;
        }

        mFlushtergeistNotification = new ConventionNotificationInfo(() => {
                                                                        HandleOnTouchUp(new TouchInfo(0));
                                                                    }, false
                                                                   );

        mFlushtergeistNotification.SetNotificationAlert(gameObject);
        MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(mFlushtergeistNotification, false);
    }

    /// <summary>
    /// Clears the flag and any notification still posted, without notifying staff already assigned.
    /// </summary>
    public void FlushtergeistEventEnded()
    {
        IsFlushtergeistIn = false;

        if (mFlushtergeistNotification != null)
        {
            MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(mFlushtergeistNotification);

            mFlushtergeistNotification = null;
        }
    }

    /// <summary>
    /// The handler is removed first so completions of the looping clip do not restart it.
    /// </summary>
    private void OnInAnimationComplete(MovieClipSkeleton aSkeleton)
    {
        mOverflowRuntimeMovieClip.Completed -= OnInAnimationComplete;
        mOverflowRuntimeMovieClip.GotoAndPlay("loop", 0f, -1f, -1, true);
    }

    /// <summary>
    /// If the effect is still loading or was never created, the load is stopped and nothing
    /// animates out.
    /// </summary>
    public void PlayOutAnimation()
    {
        if (mLoadingFx || mOverflowRuntimeMovieClip == null || mOverflowGameObject == null)
        {
            if (mLoadFxAndDisplayCoroutine != null)
            {
                StopCoroutine(mLoadFxAndDisplayCoroutine);
                mLoadFxAndDisplayCoroutine = null;
            }

            return;
        }

        // The clip is fetched again from the instance before playing "out", and its completion
        // destroys the effect.
        mOverflowRuntimeMovieClip = mOverflowGameObject.GetComponentInChildren<RuntimeMovieClip>();
        mOverflowRuntimeMovieClip.GotoAndPlay("out", 0f, -1f, 1, true);
        mOverflowRuntimeMovieClip.Completed += OnOutAnimationCompleted;
    }

    private void OnOutAnimationCompleted(MovieClipSkeleton aSkeleton)
    {
        mOverflowRuntimeMovieClip.Completed -= OnOutAnimationCompleted;
        DestroyOverFlow();
    }

    /// <summary>
    /// Stops any pending load, stops the clip and destroys the instance. It can be called directly
    /// to remove the effect without the out animation.
    /// </summary>
    public void DestroyOverFlow()
    {
        if (mLoadFxAndDisplayCoroutine != null)
        {
            StopCoroutine(mLoadFxAndDisplayCoroutine);
            mLoadFxAndDisplayCoroutine = null;
        }

        if (mOverflowRuntimeMovieClip != null)
        {
            mOverflowRuntimeMovieClip.Stop();
            mOverflowRuntimeMovieClip = null;
        }

        if (mOverflowGameObject != null)
        {
            Destroy(mOverflowGameObject);
        }
    }
    #endregion

    #region ITaskTarget
    public bool      IsTaskTarget
    {
        get;
        set;
    }
    /// <summary>
    /// Timers use the container from the properties component, and assignments to this property are
    /// discarded.
    /// </summary>
    public Transform TimerContainer
    {
        get
        {
            return Properties.BubblesContainer;
        }
        set
        {
        }
    }
    /// <summary>
    /// Always the booth's own transform; the setter discards assignments.
    /// </summary>
    public Transform TargetTransform
    {
        get
        {
            return transform;
        }
        set
        {
        }
    }
    public float TaskDurationMultiplier
    {
        get
        {
            return mTaskDurationMultiplier;
        }
        set
        {
            mTaskDurationMultiplier = value;
        }
    }
    #endregion

    #region Buffs
    /// <summary>
    /// Only the facility task-speed buff is handled here; other buff types fall through to the base
    /// booth.
    /// </summary>
    protected override void RefreshBuff(EDecorationBuff aType)
    {
        switch (aType)
        {
            case EDecorationBuff.FacilityTaskSpeed:
                RefreshCleanTask();
                break;
            default:
                base.RefreshBuff(aType);
                break;
        }
    }

    private void RefreshCleanTask()
    {
        var lBuff = GetHighestBuffer(GetBufferList(EDecorationBuff.FacilityTaskSpeed));
        // Converts the strongest buff's percentage into a duration factor, e.g. a value of 25
        // gives 1 - 0.25 = 0.75.
        mTaskDurationMultiplier = 1f - (float)lBuff.Template.value / 100f;
    }

    private void OnBuffActivated(int aReferenceIdentifier, double aMultiplier)
    {
        // While the bladder-control buff is active, visits are dropped rather than deferred, so they never
        // count toward overflow.
        if (aReferenceIdentifier == (int)EBuff.BladderControl)
        {
            mIsPausedByBuff = true;
        }
    }

    /// <summary>
    /// Visits arriving while the buff was active are not restored, so counting resumes from where
    /// it stopped.
    /// </summary>
    private void OnBuffDeactivated(int aReferenceIdentifier)
    {
        if (aReferenceIdentifier == (int)EBuff.BladderControl)
        {
            mIsPausedByBuff = false;
        }
    }
    #endregion
}
