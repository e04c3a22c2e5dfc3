/*
 * Runs one combat at a time as a chain of asynchronous stages. CreateCombat builds the Combat
 * object and its operators, blocks the convention and covers the screen; the convention view and
 * HUD are then swapped out, actor resources preloaded, the combat HUD loaded and the combat
 * prepared, after which the screen is uncovered and the combat launches. EndCombat runs the
 * reverse chain and finally reports the outcome and destroys the object. Each stage subscribes its
 * completion handler just before starting and removes it inside that handler.
 */
using com.garrarel.conman.combat.configuration;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attribute makes Unity add both components; OnModuleReady still logs an error if either is
/// missing, without any fallback.
/// </summary>
[RequireComponent(typeof(CombatTransitioner), typeof(CombatPreloader))]
public class CombatModule : ConfigurableModule<CombatModule, CombatConfiguration> {

    #region Members

    private const string CombatGameObjectName = "Combat";

    /// <summary>
    /// Pre-incremented when a Combat is created, so the first combat gets 1; reset to 0 when the
    /// save state unloads.
    /// </summary>
    [ReadOnly]
    public int NextCombatUniqueId;

    /// <summary>
    /// Backs GetNextCombatObjectId; reset to 0 at EndCombat and on save unload, so object ids
    /// restart at 1 for each combat.
    /// </summary>
    [ReadOnly]
    public int NextCombatObjectUniqueId;

    [ReadOnly]
    public int CombatDifficulty;

    public CombatDataScriptable QuickTestCombatData;
    public CombatDataScriptable TutorialCombatData;

    /// <summary>
    /// Copied onto each new Combat at creation, as is the player range below.
    /// </summary>
    public float CombatEnemyActorSelectionRange;

    public float CombatPlayerActorSelectionRange;

    private CombatPreloader mCombatPreloader;

    private CombatTransitioner mCombatTransitioner;

    #endregion

    /// <summary>
    /// CombatRequested and CombatRequestCancelled fire only through their public Raise methods;
    /// CombatStarted fires after the combat launches, CombatEnded after unloading, with the
    /// outcome.
    /// </summary>
    public event Action CombatRequested;

    public event Action CombatRequestCancelled;

    public event Action CombatStarted;

    public event Action<CombatOutcome> CombatEnded;

    #region Properties

    public com.garrarel.conman.combat.configuration.CombatConfiguration Configuration {
        get;
        private set;
    }

    public ConsoleLog Log {
        get;
        private set;
    }

    /// <summary>
    /// False until OnTemplateFilesUpdated has supplied a configuration; after that, both the module
    /// flag and the configuration flag must be on.
    /// </summary>
    public bool IsCombatEnabled {
        get {
            if (Configuration == null) {
                return false;
            }

            return IsModuleEnabled && Configuration.combatEnabled;
        }
    }

    /// <summary>
    /// CurrentCombat is cleared only at the very end of teardown, so this stays true through the
    /// exit transition and CreateCombat is refused until then.
    /// </summary>
    public bool IsInCombat {
        get {
            return CurrentCombat != null;
        }
    }

    public Combat CurrentCombat {
        get;
        private set;
    }

    public CombatHUDController CombatHud {
        get;
        private set;
    }

    #endregion

    /// <summary>
    /// Drops every subscriber of CombatStarted and CombatEnded; the request events keep theirs.
    /// </summary>
    protected override void Destroy() {
        CombatStarted = null;
        CombatEnded = null;
    }

    protected override void OnModuleReady() {
        Log = Logger.GetConsoleLog(ELogCategory.Combat);

        mCombatPreloader = GetComponent<CombatPreloader>();
        if (mCombatPreloader == null) {
            Debug.LogError("Missing 'CombatPreloader' Component.");
        }

        mCombatTransitioner = GetComponent<CombatTransitioner>();
        if (mCombatTransitioner == null) {
            Debug.LogError("Missing 'CombatTransitioner' Component.");
        }
    }

    /// <summary>
    /// An override, when set, wins over the first combat configuration template.
    /// </summary>
    protected override void OnTemplateFilesUpdated() {
        Configuration = IsConfigurationOverride
            ? m_ConfigurationOverride.Data
            : MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<com.garrarel.conman.combat.configuration.CombatConfiguration>();
    }

    protected override void OnSaveStateUnloaded() {
        NextCombatUniqueId = 0;
        NextCombatObjectUniqueId = 0;
    }

    /// <summary>
    /// Returns false when a combat already exists or the Combat component could not be made. True
    /// only means the entry transition has begun; the combat is running once CombatStarted fires.
    /// </summary>
    public bool CreateCombat(CombatParameters aCombatParameters) {
        if (IsInCombat) {
            Log.Log("Combat cannot be created. An active Combat already exists.", ELogLevel.Warning);
            return false;
        }

        CreateCombatGameObject();

        if (CurrentCombat == null) {
            Log.Log("Combat could not be created.", ELogLevel.Critical);
            return false;
        }

        // The convention stays blocked from here until the entry transition has fully ended.
        MonoSingleton<TutorialModule>.Instance.ExposeObject(false);
        MonoSingleton<ConventionBlocker>.Instance.BlockConvention();

        // Parameters are set before the transition starts, because the preload stage reads the
        // lists back from CurrentCombat.CombatParameters.
        CurrentCombat.SetParameters(aCombatParameters);

        EngageEnemies(aCombatParameters.EnemyTeamMemberList);

        LaunchCombatTransition();

        return true;
    }

    #region Creation of 'Combat'

    /// <summary>
    /// All combat operators live on this one object, so destroying it at the end of teardown
    /// removes them together. The power meter operator is also handed to the Combat directly, and
    /// the tutorial operator is added only while the combat tutorial is active.
    /// </summary>
    private void CreateCombatGameObject() {
        GameObject combatGameObject = new GameObject(CombatGameObjectName);
        {
            CurrentCombat = combatGameObject.AddComponent<Combat>();
            CurrentCombat.EnemyActorSelectionRange = CombatEnemyActorSelectionRange;
            CurrentCombat.PlayerActorSelectionRange = CombatPlayerActorSelectionRange;

            CurrentCombat.UniqueId = ++NextCombatUniqueId;

            combatGameObject.AddComponent<CombatIndicatorOperator>();
            combatGameObject.AddComponent<CombatOrbOperator>();

            CurrentCombat.mCombatPowerMeterOperator = combatGameObject.AddComponent<CombatPowerMeterOperator>();

            combatGameObject.AddComponent<CombatDragOperator>();
            combatGameObject.AddComponent<CombatTimeOperator>();

            combatGameObject.AddComponent<CombatVfxOperator>();

            if (MonoSingleton<TutorialModule>.Instance.IsTutorialActive(ETutorial.Tutorial4Combat)) {
                combatGameObject.AddComponent<CombatTutorialOperator>();
            }
        }
    }

    #endregion

    #region Transitions

    /// <summary>
    /// Subscribing before StartTransition means the completion cannot be missed.
    /// </summary>
    private void LaunchCombatTransition() {
        mCombatTransitioner.TransitionInCompleted += OnTransitionInCompleted;

        mCombatTransitioner.StartTransition();
    }

    /// <summary>
    /// Unsubscribed first, so the later exit transition, which reuses TransitionInCompleted, does
    /// not run this setup again.
    /// </summary>
    private void OnTransitionInCompleted() {
        mCombatTransitioner.TransitionInCompleted -= OnTransitionInCompleted;

        MonoSingleton<ConventionModule>.Instance.HideConventionCamera();

        PrepareScreenForCombat();

        PreloadCombat();
    }

    #endregion

    #region Combat Preload

    /// <summary>
    /// Builds one list of movie clip resources, one per player superfan followed by one per enemy
    /// template, and preloads them as a single batch.
    /// </summary>
    private void PreloadCombat() {
        List<RData> resourceList = CurrentCombat.CombatParameters.PlayerTeamMemberList.CreateList((Superfan superfan) => {
            return MonoSingleton<ResourceModule>.Instance.Superfan.GetMovieClipResource(superfan);
        });
        resourceList.AddRange(CurrentCombat.CombatParameters.EnemyTeamMemberList.CreateList((EnemyController enemy) => {
            return MonoSingleton<ResourceModule>.Instance.Enemy.GetMovieClipResource(enemy.Template);
        }));

        mCombatPreloader.PreloadCompleted += OnPreloadCompleted;

        mCombatPreloader.Preload(resourceList);
    }

    private void OnPreloadCompleted() {
        mCombatPreloader.PreloadCompleted -= OnPreloadCompleted;

        MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudCombat, OnCombatHudLoaded);
    }

    private void OnCombatHudLoaded(UIScreen aUiScreen) {
        CombatHud = aUiScreen.GetComponent<CombatHUDController>();

        // The rest of the setup is deferred through DelayCall instead of running inside the HUD
        // load callback.
        MonoSingleton<ApplicationManager>.Instance.DelayCall(OnCombatHudLoadedNextFrame, 1);
    }

    private void OnCombatHudLoadedNextFrame() {
        // The handler is attached before PrepareCombat, so a ready signal raised during
        // preparation is still caught.
        CurrentCombat.CombatSceneReady += OnCombatSeneReady;
        CurrentCombat.PrepareCombat();

        ConManAudioManager.Instance.UpdateConventionMusic(EMusic.battle_full);
    }

    #endregion

    private void OnCombatSeneReady() {
        CurrentCombat.CombatSceneReady -= OnCombatSeneReady;

        mCombatTransitioner.TransitionOutCompleted += OnTransitionOutCompleted;

        mCombatTransitioner.EndTransition();
    }

    /// <summary>
    /// The combat launches, and CombatStarted is raised, only after the screen is uncovered and the
    /// convention is unblocked.
    /// </summary>
    private void OnTransitionOutCompleted() {
        mCombatTransitioner.TransitionOutCompleted -= OnTransitionOutCompleted;

        MonoSingleton<TutorialModule>.Instance.ConcealObject();
        MonoSingleton<ConventionBlocker>.Instance.UnblockConvention();

        CurrentCombat.LaunchCombat();
        RaiseCombatStarted();
    }

    #region Quit Combat

    /// <summary>
    /// Pauses the combat, then ends it with whatever outcome its current state gives.
    /// </summary>
    public void ForfeitCombat() {
        CurrentCombat.Pause();

        EndCombat();
    }

    #endregion

    #region Destroy Combat

    /// <summary>
    /// Needs an active combat: CurrentCombat is read here, before DestroyCombat's own null check.
    /// The outcome voice line is chosen from the state at this moment.
    /// </summary>
    public void EndCombat() {
        MonoSingleton<CDCore>.Instance.BroadcastCommand(CDDispatchId.TOUCH_DISPATCH_END);

        PlayCombatOutcomeVoiceOver(CurrentCombat.GetOutcomeFromCurrentState());

        UpdateConventionMusic();

        NextCombatObjectUniqueId = 0;

        DestroyCombat();
    }

    public void DestroyCombat() {
        if (CurrentCombat == null) {
            Log.Log("Combat cannot be destroyed. Active Combat is null.", ELogLevel.Warning);
            return;
        }        

        mCombatTransitioner.TransitionInCompleted += OnTransitionInQuitCompleted;

        mCombatTransitioner.StartTransition();
    }

    private void OnTransitionInQuitCompleted() {
        mCombatTransitioner.TransitionInCompleted -= OnTransitionInQuitCompleted;

        MonoSingleton<HUDManager>.Instance.RemoveHud(EScreen.HudCombat);

        UnloadCombat();
    }

    private void UnloadCombat() {
        mCombatPreloader.UnloadCompleted += OnUnloadCompleted;

        mCombatPreloader.Unload();
    }

    /// <summary>
    /// Order matters: the convention camera and HUD come back before EndTransition uncovers the
    /// screen. CurrentCombat is nulled only after CombatEnded is raised, so its subscribers still
    /// see IsInCombat as true and can reach the combat.
    /// </summary>
    private void OnUnloadCompleted() {
        mCombatPreloader.UnloadCompleted -= OnUnloadCompleted;

        MonoSingleton<ConventionModule>.Instance.ShowConventionCamera();
        
        RestoreScreenAfterCombat();
       
        mCombatTransitioner.EndTransition();

        CombatOutcome selectedOutcome = CurrentCombat.GetOutcomeFromCurrentState();

        LogCombatOutcomeAnalytic(selectedOutcome);

        RaiseCombatEnded(selectedOutcome);

        Destroy(CurrentCombat.gameObject);
        CurrentCombat = null;

        MonoSingleton<ConventionModule>.Instance.ResumeConvention();

        CameraUtil.EnableCameraControl();

        MonoSingleton<TutorialModule>.Instance.RaiseTutorialEvent("combatEnded");
    }

    /// <summary>
    /// Hides the inventory tray, three description popups and the cellphone, plus every showdown
    /// HUD component.
    /// </summary>
    private static void PrepareScreenForCombat() {
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudInventoryTray);
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudItemDescriptionPopup);
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudSuperfanDescription);
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudEventNpcDescription);

        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudCellphone);

        ShowdownHUDController showdownHudController = (ShowdownHUDController)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown);
        showdownHudController.HideAllComponent();
    }

    /// <summary>
    /// Only the tray, the cellphone and the showdown components are shown again; the description
    /// popups stay hidden.
    /// </summary>
    private static void RestoreScreenAfterCombat() {
        MonoSingleton<HUDManager>.Instance.ShowHud(EScreen.HudInventoryTray);

        MonoSingleton<HUDManager>.Instance.ShowHud(EScreen.HudCellphone);

        ShowdownHUDController showdownHudController = (ShowdownHUDController)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown);
        showdownHudController.ShowAllComponent();
    }

    #endregion

    #region Setters

    public void RaiseCombatRequested() {
        if (CombatRequested != null) {
            CombatRequested();
        }
    }

    public void RaiseCombatRequestCancelled() {
        if (CombatRequestCancelled != null) {
            CombatRequestCancelled();
        }
    }

    private void RaiseCombatStarted() {
        if (CombatStarted != null) {
            CombatStarted();
        }

        PlayCombatStartVoiceOver();
    }

    private void RaiseCombatEnded(CombatOutcome aCombatOutcome) {
        if (CombatEnded != null) {
            CombatEnded(aCombatOutcome);
        }

        MonoSingleton<ConventionNotificationManager>.Instance.NotificationScreen.ShowNotificationScreen(true);
    }

    /// <summary>
    /// Pre-increment: right after a reset to 0, the first id handed out is 1.
    /// </summary>
    public int GetNextCombatObjectId() {
        return ++NextCombatObjectUniqueId;
    }

    #endregion

    private static void EngageEnemies(List<EnemyController> aEnemyList) {
        aEnemyList.ForEach(x => x.IsEngagedInCombat = true);
    }

    /// <summary>
    /// Bumps the saved battle total, and the win count on Victory, then sends one KO event per
    /// superfan at 0 health and one battle summary event.
    /// </summary>
    private static void LogCombatOutcomeAnalytic(CombatOutcome aCombatOutcome) {
        MonoSingleton<AnalyticsManager>.Instance.SavedData.BattleTotal++;

        if (aCombatOutcome.OutcomeType == ECombatOutcomeType.Victory) {
            MonoSingleton<AnalyticsManager>.Instance.SavedData.BattleWon++;
        }

        BattleSendAnalyticEvent analyticEvent = new BattleSendAnalyticEvent();

        int superFanPowerUsed = 0;

        int superfanOutcomesCount = aCombatOutcome.SuperfanOutcomeList.Count;
        for (int i = 0; i < superfanOutcomesCount; ++i) {
            CombatSuperfanOutcome superfanOutcome = aCombatOutcome.SuperfanOutcomeList[i];

            // KO Superfan
            if (superfanOutcome.Health == 0) {
                BattleDefeatSuperfanKOAnalyticEvent deathEvent = new BattleDefeatSuperfanKOAnalyticEvent();
                deathEvent.Superfan = superfanOutcome.SuperfanId.ToString();
                deathEvent.BattleRatio = MonoSingleton<AnalyticsManager>.Instance.GetBattleRatio();
                MonoSingleton<AnalyticsManager>.Instance.LogEvent(deathEvent);

            }

            // Properties are looked up by name from the list position, so the third superfan fills
            // SuperFan3; the event type needs a property for every index, or GetProperty returns
            // null and SetValue throws.
            analyticEvent.GetType().GetProperty("SuperFan" + (i + 1)).SetValue(analyticEvent, superfanOutcome.SuperfanId.ToString(), null);
            superFanPowerUsed += superfanOutcome.PowerUsage;
        }

        int enemyOutcomesCount = aCombatOutcome.EnemyOutcomeList.Count;
        for (int i = 0; i < enemyOutcomesCount; ++i) {
            CombatEnemyOutcome enemyOutcome = aCombatOutcome.EnemyOutcomeList[i];

            analyticEvent.GetType().GetProperty("Alien" + (i + 1)).SetValue(analyticEvent, enemyOutcome.EnemyId.ToString(), null);
        }

        // Combo usage is always reported as 0; power used is the sum of every superfan's
        // PowerUsage.
        analyticEvent.ComboUsed = 0;
        analyticEvent.PowerUsed = superFanPowerUsed;
        analyticEvent.Outcome = aCombatOutcome.OutcomeType;
        analyticEvent.CombatDifficulty = MonoSingleton<CombatModule>.Instance.CombatDifficulty;
        MonoSingleton<AnalyticsManager>.Instance.LogEvent(analyticEvent);
    }

    private static void PlayCombatStartVoiceOver() {
        ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_start");
    }

    /// <summary>
    /// Any outcome other than Victory plays the losing line.
    /// </summary>
    private static void PlayCombatOutcomeVoiceOver(CombatOutcome aOutcome) {
        ConManAudioManager.Instance.PlayVoiceOver(
            aOutcome.OutcomeType == ECombatOutcomeType.Victory ? "jerry_battle_superfan_win" : "jerry_battle_superfan_lose"
        );
    }

    /// <summary>
    /// Battle music keeps playing after a combat while GameEvent1 is active; otherwise the
    /// convention theme returns.
    /// </summary>
    private void UpdateConventionMusic() {
        if (MonoSingleton<GameEventModule>.Instance.IsEventActive(EGameEvent.GameEvent1)) {

            ConManAudioManager.Instance.UpdateConventionMusic(EMusic.battle_full);
        }
        else {
            ConManAudioManager.Instance.UpdateConventionMusic(EMusic.convention_theme);
        }
    }
}
