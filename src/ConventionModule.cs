/*
 * Runs a convention session: it loads the convention, attendee, unlock and level templates, tracks
 * a clamped hype value, and moves the game into and out of the convention scene. Hype is saved and
 * restored as a fraction of MaximumHype, so OnTemplateFilesUpdated has to run before the
 * save-state handlers; until then MaximumHype is zero and restored hype becomes zero.
 * LaunchConvention only starts the scene change, and the rest of the launch work happens in
 * OnSceneReady. Pausing is counted, so the first PauseConvention freezes convention time and
 * tweens and only the matching last ResumeConvention restores them. Falling hype starts a
 * one-second timer that requests a low-hype tweet once, and hype rising back above the threshold
 * re-arms it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Allalor.ConMan.Tutorial;
using com.garrarel.conman.character.type;
using com.garrarel.conman.convention.attendee.configuration;
using com.garrarel.conman.convention.configuration;
using com.garrarel.conman.convention.level;
using com.garrarel.conman.convention.unlock.configuration;
using DG.Tweening;
using BelmeZa;
using UnityEngine;




public class ConventionModule : ConfigurableModule<ConventionModule, ConventionConfiguration>
{
    public event Action ConventionStopped;
    public event Action ConventionLaunched;
    public event Action ConventionPaused;
    public event Action ConventionResumed;
    public event Action HypeModified;
    public event Action LowHypeTweetRequested;

    public com.garrarel.conman.convention.configuration.ConventionConfiguration Configuration { get; private set; }

    public com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration AttendeesConfiguration { get; private set; }

    /// <summary>
    /// When set, its Data replaces the attendee template on the next template update.
    /// </summary>
    public AttendeesConfiguration AttendeesOverride;

    public UnlockConfiguration UnlockConfiguration { get; private set; }

    public bool IsConventionPaused { get; private set; }
    public bool IsInConvention { get; private set; }

    /// <summary>
    /// Direct writes skip both the clamp to [0, MaximumHype] and the HypeModified event, which
    /// AffectHype applies.
    /// </summary>
    public float Hype;

    public float MaximumHype;

    /// <summary>
    /// For example, Hype 30 with MaximumHype 120 gives 0.25. Before templates load, MaximumHype is
    /// 0 and this float division yields NaN or infinity.
    /// </summary>
    public float NormalizedHype
    {
        get { return Hype / MaximumHype; }
    }

    public ConventionSkin ActiveConventionSkin { get; private set; }

    public float WheelChairAttendantChance { get; private set; }

    public Camera MainCamera { get; private set; }

    /// <summary>
    /// Holds the main camera and its child cameras, captured on each scene ready so rendering can
    /// be toggled as a group.
    /// </summary>
    private readonly List<Camera> mConventionCameras = new List<Camera>(4);

    /// <summary>
    /// Number of PauseConvention calls not yet matched by ResumeConvention.
    /// </summary>
    private int mPauseRequests;
    /// <summary>
    /// Stays true after a tweet request, so no new low-hype timer starts until hype climbs back
    /// above the threshold.
    /// </summary>
    private bool mIsTweetSent;
    private float mLowHypeTimer;

    private SuspendForSeconds mSuspendForSeconds;
    private Coroutine mLowHypeCoroutine;
    private List<ConventionLevel> mConventionLevelList;

    /// <summary>
    /// SaveModule may already be gone during teardown, so the unsubscribe is skipped then.
    /// </summary>
    protected override void Destroy()
    {
        if (!MonoSingleton<SaveModule>.IsInstantiated)
        {
            return;
        }
        MonoSingleton<SaveModule>.Instance.SaveStateLoading -= OnSaveStateLoading;
        MonoSingleton<SaveModule>.Instance.SaveStateSaving -= OnSaveStateSaving;
    }

    protected override void OnModuleReady()
    {
        MonoSingleton<SaveModule>.Instance.SaveStateLoading += OnSaveStateLoading;
        MonoSingleton<SaveModule>.Instance.SaveStateSaving += OnSaveStateSaving;
    }

    protected override void OnTemplateFilesUpdated()
    {
        Configuration = IsConfigurationOverride
            ? m_ConfigurationOverride.Data
            : MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.conman.convention.configuration.ConventionConfiguration>();

        AttendeesConfiguration = AttendeesOverride != null
            ? AttendeesOverride.Data
            : MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration>();

        UnlockConfiguration = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<UnlockConfiguration>();
        
        mConventionLevelList = MonoSingleton<TemplateManager>.Instance.GetTemplateList<ConventionLevel>();
        // Ascending by level. GetConventionLevels hands out this same sorted list.
        mConventionLevelList.Sort((x, y) => { return x.level.CompareTo(y.level); });

        MaximumHype = Configuration.maximumHypeValue;
        // Percentages become fractions, so a maximumHypeValue of 200 with an initialHypePercentage
        // of 50 gives a starting Hype of 100.
        Hype = MaximumHype * (Configuration.initialHypePercentage / 100f);
        // A value of 5 gives a 0.05 chance.
        WheelChairAttendantChance = AttendeesConfiguration.wheelChairAttendantPercentage / 100f;
    }
    
    protected override void OnSaveStateUnloaded()
    {
    }

    private void OnSaveStateLoading(GenericSaveState aSaveState)
    {
        var conventionSeed = aSaveState.ConventionSeed;
        // A zero seed counts as unset. The new seed comes from the int overload of Range, so it
        // falls in [1, Int32.MaxValue), and it is written back so the save keeps it.
        if (conventionSeed == 0)
        {
            conventionSeed = UnityEngine.Random.Range(1, Int32.MaxValue);
            aSaveState.ConventionSeed = conventionSeed;
        }

        // New save states keep the template's initial hype. Existing ones rescale the stored
        // fraction, so a changed maximumHypeValue keeps the same proportion.
        if (!MonoSingleton<SaveModule>.Instance.IsNewSaveState)
        {
            Hype = MaximumHype * aSaveState.HypeNormalized;
        }
    }

    private void OnSaveStateSaving(GenericSaveState aSaveState)
    {
        aSaveState.HypeNormalized = NormalizedHype;
    }

    public void LaunchConvention()
    {
        if (IsInConvention)
        {
            Debug.LogError("Cannot launch the Convention: the Convention is already launched.");
            return;
        }

        // The handler is added before the transition starts and removes itself in OnSceneReady, so
        // it runs once per launch.
        MonoSingleton<SceneLoadingManager>.Instance.SceneReady += OnSceneReady;
        ConManScreenManager.Instance.ChangeLevelWithTransition(EScene.Convention);
    }

    private void OnSceneReady()
    {
        MonoSingleton<SceneLoadingManager>.Instance.SceneReady -= OnSceneReady;

        // The flag is set before saving resumes, so the first save of a new state happens only
        // once the convention scene is ready.
        IsInConvention = true;
        MonoSingleton<SaveModule>.Instance.ResumeSaveProcess();
        if (MonoSingleton<SaveModule>.Instance.IsNewSaveState)
        {
            MonoSingleton<SaveModule>.Instance.SaveCurrentState();
        }

        // FetchCamerasInformation reads this camera's children, so the loaded scene needs a camera
        // that Camera.main finds.
        MainCamera = Camera.main;

        FetchCamerasInformation();

        MonoSingleton<SaveModule>.Instance.UserSettings.UpdateLastKnownVersion(
            MonoSingleton<ApplicationManager>.Instance.AppVersion);
        MonoSingleton<SaveModule>.Instance.UserSettings.UpdateCloudSyncing(
            MonoSingleton<CloudManager>.Instance.IsCloudSavingEnabled);
        MonoSingleton<SaveModule>.Instance.UserSettings.Save();

        if (ConventionLaunched != null)
        {
            ConventionLaunched();    
        }

        LogConventionReady();

        // We need to check if we need to re-engage the user
        if (MonoSingleton<TutorialModule>.Instance.IsTutorialCompleted(TutorialModule.LAST_FTUE_TUTORIAL_ID))
        {
            MonoSingleton<AnalyticsManager>.Instance.Engage.RequestGameStartEngagement();
        }
    }

    public void EndConventionShowdown()
    {
        // The flag is cleared before ConventionStopped fires, so listeners see the stopped state
        // and LaunchConvention is allowed again.
        IsInConvention = false;

        if (ConventionStopped != null)
        {
            ConventionStopped();    
        }
        
        MonoSingleton<HUDManager>.Instance.RemoveAllHuds();

        ConManScreenManager.Instance.ChangeLevelWithTransition(EScene.GameMenu);
    }

    public void ShowConventionCamera()
    {
        // Deactivating the whole camera object differs from StopConventionCamerasRendering, which
        // only disables the Camera components.
        if (MainCamera == null || MainCamera.gameObject.activeSelf)
        {
            return;
        }
        MainCamera.gameObject.SetActive(true);
    }

    public void HideConventionCamera()
    {
        if (MainCamera == null || !MainCamera.gameObject.activeSelf)
        {
            return;
        }
        MainCamera.gameObject.SetActive(false);
    }

    public void LoadConventionSkin(Action aCallback)
    {
        StartCoroutine(LoadConventionSkinCoroutine(aCallback));
    }

    private IEnumerator LoadConventionSkinCoroutine(Action aCallback)
    {
        // Without resource data the callback runs at once, and ActiveConventionSkin keeps its
        // previous value.
        var rdata = MonoSingleton<ResourceModule>.Instance.Convention.GetConventionSkinRData(EConventionSkin.Basic);
        if (RData.IsNullOrEmpty(rdata))
        {
            aCallback();
            yield break;
        }
        yield return rdata.Load();

        var skinGameObject = (rdata.target as GameObject).Instantiate();

        // Passing false keeps the skin's local transform relative to this module.
        skinGameObject.transform.SetParent(transform, false);
        ActiveConventionSkin = skinGameObject.GetComponent<ConventionSkin>();
        aCallback();
    }

    public void PauseConvention()
    {
        // The count goes up even when already paused, so every call needs its own
        // ResumeConvention.
        mPauseRequests++;

        if (IsConventionPaused)
        {
            return;
        }

        IsConventionPaused = true;

        MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention).TimeScale = 0;
        // This pauses every DOTween tween, not only the convention's.
        DOTween.PauseAll();
        CameraUtil.DisableCameraControl();
        MonoSingleton<DooberModule>.Instance.IsHudDoobersVisible = false;

        RaiseConventionPaused();
    }

    public void ResumeConvention()
    {
        // Two pauses need two resumes: the first brings the count to 1 and returns, and the second
        // reaches 0 and resumes. If TimeModule is gone, the state stays paused.
        mPauseRequests--;
        if (mPauseRequests > 0 || !IsConventionPaused || !MonoSingleton<TimeModule>.IsInstantiated)
        {
            return;
        }

        IsConventionPaused = false;

        MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention).TimeScale = 1;
        DOTween.PlayAll();
        CameraUtil.EnableCameraControl();
        MonoSingleton<DooberModule>.Instance.IsHudDoobersVisible = true;

        RaiseConventionResumed();
    }

    public void CheatResetHypeToDefaultValue()
    {
        // This recomputes the template starting value, ignores any saved hype and raises no
        // HypeModified.
        Hype = Configuration.maximumHypeValue * (Configuration.initialHypePercentage / 100f);
    }

    public void AffectHype(float aHype)
    {
        // Near-zero deltas change nothing and raise no event.
        if (aHype.ApproximatesTo(0))
        {
            return;
        }

        // With Hype 95, MaximumHype 100 and a delta of +10, Hype becomes 100.
        Hype = Mathf.Clamp(Hype + aHype, 0, MaximumHype);

        if (HypeModified != null)
        {
            HypeModified();
        }

        // A gain that lifts hype above the threshold cancels any running timer and re-arms the
        // tweet.
        if (aHype > 0 && Hype > Configuration.lowHypeTierThreshold)
        {
            mIsTweetSent = false;
            if (mLowHypeCoroutine != null)
            {
                StopCoroutine(mLowHypeCoroutine);
                mLowHypeCoroutine = null;
            }

            return;
        }

        // This branch covers any loss, and gains that leave hype at or below the threshold. With a
        // threshold of 20, dropping to 18 starts the timer if none is running and no tweet was
        // sent.
        if (mLowHypeCoroutine == null && !mIsTweetSent && Hype <= Configuration.lowHypeTierThreshold)
        {
            mLowHypeCoroutine = StartCoroutine(LowHypeCoroutine());
        }
    }

    public void AffectHypeWithSale()
    {
        AffectHype(AttendeesConfiguration.hypeImpactEachSale);
    }

    private IEnumerator LowHypeCoroutine()
    {
        mLowHypeTimer = 0;
        // The wait runs on the convention time context, so a pause (TimeScale 0) stalls the
        // countdown. The same wait object is reused on every loop.
        mSuspendForSeconds = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.Convention, 1);
        // The loop counts whole seconds. A lowHypeDurationThreshold of 30 means about thirty
        // one-second waits before the request.
        while (mLowHypeTimer < Configuration.lowHypeDurationThreshold)
        {
            mLowHypeTimer++;
            yield return mSuspendForSeconds;
        }

        LowHypeTweetRequested.Raise();
        mIsTweetSent = true;
        mLowHypeCoroutine = null;
    }

    public ConventionLevel GetConventionLevel(int aLevel)
    {
        // Returns null when no level has that number.
        return mConventionLevelList.Find(x => x.level == aLevel);
    }

    public List<ConventionLevel> GetConventionLevels()
    {
        return mConventionLevelList;
    }

    public VendorCharacter GetRandomExhibitorEmployee()
    {
        var randomExhibitorIdentifier = Configuration.exhibitorBoothCharacters.Random();

        // The explicit cast throws if the character found is not a VendorCharacter.
        return (VendorCharacter) MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(randomExhibitorIdentifier);
    }

    public List<VendorCharacter> GetRandomExhibitorEmployees(int aCount)
    {
        // Each pick is removed from a copy, so no identifier is repeated within one call, unless
        // the configuration lists it more than once. The copy also leaves the configuration
        // untouched.
        List<int> boothCharacters = new List<int>(Configuration.exhibitorBoothCharacters);
        var aVendorList = new List<VendorCharacter>(aCount);
        for (int i = 0; i < aCount; ++i)
        {
            var randomExhibitorIdentifier = boothCharacters.Random();
            boothCharacters.Remove(randomExhibitorIdentifier);

            aVendorList.Add((VendorCharacter) MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(randomExhibitorIdentifier));
        }
        return aVendorList;
    }

    public VendorCharacter GetRandomFoodEmployee()
    {
        var randomExhibitorIdentifier = Configuration.foodBoothCharacters.Random();

        return (VendorCharacter)MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(randomExhibitorIdentifier);
    }

    public List<VendorCharacter> GetRandomFoodEmployees(int aCount)
    {
        // The same pick-without-repeat process as the exhibitor version, drawn from the food booth
        // list.
        var boothCharacters = new List<int>(Configuration.foodBoothCharacters);
        var aVendorList = new List<VendorCharacter>(aCount);
        for (int i = 0; i < aCount; ++i)
        {

            var randomExhibitorIdentifier = boothCharacters.Random();
            boothCharacters.Remove(randomExhibitorIdentifier);

            aVendorList.Add((VendorCharacter)MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(randomExhibitorIdentifier));
        }
        return aVendorList;
    }

    private void RaiseConventionPaused()
    {
        if (ConventionPaused != null)
        {
            ConventionPaused();
        }
    }

    private void RaiseConventionResumed()
    {
        if (ConventionResumed != null)
        {
            ConventionResumed();
        }
    }

    private void FetchCamerasInformation()
    {
        // Clearing stops cameras from earlier launches from building up.
        mConventionCameras.Clear();
        mConventionCameras.Add(MainCamera);
        var cameras = MainCamera.gameObject.GetComponentsInChildren<Camera>();
        for (int i = 0, lenght = cameras.Length; i < lenght; ++i)
        {
            var camera = cameras[i];
            mConventionCameras.Add(camera);
        }
    }

    public void StopConventionCamerasRendering()
    {
        // Covers the cameras captured at the last scene ready. Before the first launch the list is
        // empty, so this does nothing.
        for (int i = 0, lenght = mConventionCameras.Count; i < lenght; ++i)
        {
            mConventionCameras[i].enabled = false;
        }
    }
    public void RestoreConventionCamerasRendering()
    {
        for (int i = 0, lenght = mConventionCameras.Count; i < lenght; ++i)
        {
            mConventionCameras[i].enabled = true;
        }
    }

    private static void LogConventionReady()
    {
        // The event is marked as during loading because OnSceneReady logs it while the scene
        // transition finishes.
        var conventionReadyEvent = new BaseAnalyticEvent
        {
            Name = "conventionLoadingScreen",
            IsDuringLoading = true
        };
        MonoSingleton<AnalyticsManager>.Instance.LogEvent(conventionReadyEvent);
    }

    /// <summary>
    /// This method is static and uses no module state, so it can be called whether or not a
    /// convention is running.
    /// </summary>
    public static void LogLevelUpAnalytic()
    {
        var conventionLevelUpEvent = new ConventionLevelUpAnalyticEvent();
        MonoSingleton<AnalyticsManager>.Instance.LogEvent(conventionLevelUpEvent);
    }
}
