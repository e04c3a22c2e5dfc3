/*
 * Drives one superfan in the convention by tying its sibling components to a Superfan data record.
 * Awake caches every required component and subscribes to the save, editor, combat, click, health
 * and picture events. Initialize copies the record's health, regeneration and picture values into
 * the components and must run before Start, because Start reads the record's id and rank. Start
 * then loads the animation library, possibly through a coroutine, and only afterwards builds and
 * starts the state machine graph. Health and picture handlers write changes back into the record,
 * and RemoveFromConvention removes the subscriptions.
 */
using BelmeZa;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Contrôle le Superfan à travers le jeu
/// </summary>
[RequireComponent(typeof(ConventionMover))]
[RequireComponent(typeof(HealthRegeneration))]
[RequireComponent(typeof(AnimationSystem))]
[RequireComponent(typeof(Health))]
[RequireComponent(typeof(TweetSender))]
[RequireComponent(typeof(RewardSystem))]
[RequireComponent(typeof(PictureCollector))]
[RequireComponent(typeof(BubblesSystem))]
[RequireComponent(typeof(UnityEngine.NavMeshAgent))]
[RequireComponent(typeof(VisitorsSystem))]
[RequireComponent(typeof(StateSystem))]

public class SuperfanController : AIController
{
    //============================================================================
    // PROPERTIES
    //============================================================================

    /// <summary>
    /// Get/Set the superfan
    /// </summary>
    public Superfan Superfan
    {
        // Returns the serialized backing field, so the record assigned through Initialize is also
        // visible read-only in the inspector.
        get { return m_Superfan; }
        private set { m_Superfan = value; }
    }

    /// <summary>
    /// Assigned in the inspector; HookClickDetection dereferences it during Awake, so it must be
    /// set before the object wakes.
    /// </summary>
    public allalor.conman.input.ClickDetector ClickDetector;

    [HideInInspector]
    public BubblesSystem BubblesSystem;

    [HideInInspector]
    public StateSystem StateSystem;

    [HideInInspector]
    public Health Health;

    [HideInInspector]
    public HealthRegeneration HealthRegeneration;

    [HideInInspector]
    public VisitorsSystem VisitorsSystem; // Tient compte des spectateurs à toutes les positions dans le jeu

    [HideInInspector]
    public UnityEngine.NavMeshAgent NavMeshAgent; // Permet d'effectué les déplacements du superfan

    [HideInInspector]
    public PictureCollector PictureCollector; // Permet de savoir s'il a assez de photos pour lancer un tweet

    [HideInInspector]
    public RewardSystem RewardSystem; // Permet de donner les récompenses au joueur pour le tweet du superfan

    [HideInInspector]
    public TweetSender TweetSender; // Permet d'envoyer des tweets au nom du superfan

    /// <summary>
    /// Scaled to zero in OnEditModeToggled to hide the superfan's visuals, and scaled back to one
    /// to show them.
    /// </summary>
    public GameObject m_ToggleableComponent;

    [ReadOnly]
    [SerializeField]
    private Superfan m_Superfan;

    //============================================================================
    // VARIABLES
    //============================================================================
    public Transform Entrance;
    public Transform PointOfInterest;
    
    private Transform mTransform;
    /// <summary>
    /// Pooled health bar shown while the superfan is hurt; it is null while there is no bar, and a
    /// non-null value stops a second bar from being created.
    /// </summary>
    private GameObject mHealthBarInstance;

    /// <summary>
    /// Written by OnPictureTaken with PictureTaken or LastPictureTaken; the graph's picture
    /// dependencies are built around the values of this same enum.
    /// </summary>
    [ReadOnly]
    public allalor.conman.ai.SuperfanPictureDependency.EPictureStatus PictureStatus;

    //============================================================================
    // UNITY CALLBACKS
    //============================================================================

    public Transform Transform { get { return mTransform == null ? mTransform = transform : mTransform; } }

    private void Awake()
    {
        AnimationSystem = GetComponent<AnimationSystem>();

        BubblesSystem = GetComponent<BubblesSystem>();

        StateSystem = GetComponent<StateSystem>();

        ConventionMover = GetComponent<ConventionMover>();

        Health = GetComponent<Health>();

        HealthRegeneration = GetComponent<HealthRegeneration>();

        VisitorsSystem = GetComponent<VisitorsSystem>();

        NavMeshAgent = GetComponent<UnityEngine.NavMeshAgent>();

        PictureCollector = GetComponent<PictureCollector>();

        RewardSystem = GetComponent<RewardSystem>();

        TweetSender = GetComponent<TweetSender>();

        // Subscribing here means the global events are hooked before Initialize assigns Superfan;
        // none of the hook methods touch Superfan, so this order is fine.
        HookEvent();
    }

    public void Initialize(Superfan aSuperfan)
    {
        Superfan = aSuperfan;
        Superfan.Progression.SkinUpdated += OnSkinUpdated;
        // When the record reports the superfan as hurt, the bar is created at once instead of
        // waiting for the next HealthReduced event.
        Health.Initialize(Superfan.Health.HealthFullness, Superfan.Health.MaxHealth);
        if (Superfan.Health.IsHurt)
        {
            InstantiateHealthBar();
        }
        HealthRegeneration.RegenInterval = Superfan.Health.RegenInterval;
        HealthRegeneration.RegenValue = Superfan.Health.RegenValue;
        HealthRegeneration.StartRegeneration(true);
        // PictureMax is set before Picture because the Picture setter compares the new count with
        // PictureMax and may raise PictureMaxReached; in the other order the count would be
        // checked against the previous maximum.
        PictureCollector.PictureMax = Superfan.PictureCollection.MaxPicture;
        PictureCollector.Picture = Superfan.PictureCollection.Pictures;
        TweetSender.AuthorNameLocalizationId = Superfan.Template.nameLocalizationId;
    }

    private void OnSkinUpdated(Superfan aSuperfan)
    {
        // The playing animation and its callback are captured before AnimationSystem is
        // reinitialized, so the same animation resumes on the new skin.
        AnimationSystem.AnimationData currentAnimationData = AnimationSystem.CurrentAnimationData;
        var rData = BelmeZa.MonoSingleton<ResourceModule>.Instance.Superfan.GetMovieClipResource(Superfan.Id, Superfan.Progression.Rank);
        // If the resource for the new rank is not loaded yet, the coroutine loads it and then
        // performs the same reinitialize-and-replay steps.
        if (!rData.IsLoaded)
        {
            StartCoroutine(ReloadSkinCoroutine(rData, currentAnimationData));
            return;
        }
        AnimationSystem.Initialize(rData, 0, rData.name);
        AnimationSystem.Play(currentAnimationData.Animation, currentAnimationData.Callback);
    }

    private IEnumerator ReloadSkinCoroutine(BelmeZa.RData aRData, AnimationSystem.AnimationData aAnimationData)
    {
        yield return aRData.Load();
        AnimationSystem.Initialize(aRData, 0, aRData.name);
        AnimationSystem.Play(aAnimationData.Animation, aAnimationData.Callback);
    }

    private void Start()
    {
        // The negated building-mode flag is passed so that true means visible; calling it once
        // here matches the initial visuals to the current mode before any toggle event arrives.
        OnEditModeToggled(!BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode);
        var libraryRData = BelmeZa.MonoSingleton<ResourceModule>.Instance.Superfan.GetMovieClipResource(Superfan.Id, Superfan.Progression.Rank);

        if (libraryRData.IsLoaded)
        {
            CompleteInitialization(libraryRData);
            return;
        }

        // The library is loaded asynchronously first, so CompleteInitialization, and with it the
        // state machine, waits until the load has finished.
        StartCoroutine(PreloadAnimationCoroutine(libraryRData));
    }

    private IEnumerator PreloadAnimationCoroutine(BelmeZa.RData aLibraryRData)
    {
        yield return aLibraryRData.Load();
        CompleteInitialization(aLibraryRData);
    }

    private void CompleteInitialization(BelmeZa.RData aLibraryRData)
    {
        AnimationSystem.Initialize(aLibraryRData, 0, aLibraryRData.name);

        // The graph is built only after the animation library is initialized, and it reads the
        // picture count that Initialize has already loaded.
        StateMachine.SetGraph(CreateStateMachineGraph());
        StateMachine.StartBehaviour();
    }

    //============================================================================
    // PRIVATE METHODS
    //============================================================================

    private void OnEditModeToggled(bool aValue)
    {
        // If aValue is false, the toggleable object shrinks to zero scale instead of being
        // deactivated, while the health bar, if any, is deactivated.
        m_ToggleableComponent.transform.localScale = !aValue ? Vector3.zero : Vector3.one;
        if (mHealthBarInstance != null)
        {
            mHealthBarInstance.SetActive(aValue);
        }
    }

    private void OnSaveStateUnloaded()
    {
        RemoveFromConvention();
    }

    public void RemoveFromConvention()
    {
        // UnhookEvent also removes the SkinUpdated handler, so this requires Initialize to have
        // assigned Superfan.
        UnhookEvent();
    }

    private allalor.conman.ai.StateMachineGraph CreateStateMachineGraph()
    {
        allalor.conman.ai.StateMachineGraph aSTGraph = new allalor.conman.ai.StateMachineGraph(this);

        // A superfan restored with a full set of pictures enters the graph through the reward
        // state rather than through wandering.
        bool picIsFull = PictureCollector.MaxPictureIsReached;

        // Création des états
        allalor.conman.ai.VirtualWanderState virtualWanderState = new allalor.conman.ai.VirtualWanderState();
        // Only one of the wander and reward states receives true, chosen by picIsFull; picture and
        // cooldown always receive false.
        aSTGraph.AddState(virtualWanderState, !picIsFull);

        allalor.conman.ai.SuperfanPictureState superfanPictureState = new allalor.conman.ai.SuperfanPictureState();
        aSTGraph.AddState(superfanPictureState, false);

        allalor.conman.ai.SuperfanRewardState superfanRewardState = new allalor.conman.ai.SuperfanRewardState();
        aSTGraph.AddState(superfanRewardState, picIsFull);

        allalor.conman.ai.SuperfanCooldownState superfanCooldownState = new allalor.conman.ai.SuperfanCooldownState();
        aSTGraph.AddState(superfanCooldownState, false);

        // Création des transitions
        allalor.conman.ai.StateTransition stateTransition1 = new allalor.conman.ai.StateTransition(superfanCooldownState, virtualWanderState);
        superfanCooldownState.AddTransition(stateTransition1);

        allalor.conman.ai.StateTransition stateTransition2 = new allalor.conman.ai.StateTransition(virtualWanderState, superfanPictureState);
        virtualWanderState.AddTransition(stateTransition2);
        // These dependency objects are shared between several transitions: the negated visitor
        // check guards every exit from the picture state, and the None status guard is reused for
        // the cooldown exit.
        allalor.conman.ai.HasVisitorDependency hasVisitorDependency = new allalor.conman.ai.HasVisitorDependency();
        allalor.conman.ai.ST_NOT_Dependency notHasVisitorDependency = new allalor.conman.ai.ST_NOT_Dependency(hasVisitorDependency);
        allalor.conman.ai.SuperfanPictureDependency isNotTakingPictureTransitionDependency = new allalor.conman.ai.SuperfanPictureDependency(allalor.conman.ai.SuperfanPictureDependency.EPictureStatus.None);

        allalor.conman.ai.StateTransition stateTransition3 = new allalor.conman.ai.StateTransition(superfanPictureState, virtualWanderState);
        superfanPictureState.AddTransition(stateTransition3);
        allalor.conman.ai.SuperfanPictureDependency isTakingPictureTransitionDependency = new allalor.conman.ai.SuperfanPictureDependency(allalor.conman.ai.SuperfanPictureDependency.EPictureStatus.PictureTaken);

        allalor.conman.ai.StateTransition stateTransition4 = new allalor.conman.ai.StateTransition(superfanPictureState, superfanRewardState);
        superfanPictureState.AddTransition(stateTransition4);
        allalor.conman.ai.SuperfanPictureDependency isTakingLastPictureTransitionDependency = new allalor.conman.ai.SuperfanPictureDependency(allalor.conman.ai.SuperfanPictureDependency.EPictureStatus.LastPictureTaken);

        allalor.conman.ai.StateTransition stateTransition5 = new allalor.conman.ai.StateTransition(superfanPictureState, superfanCooldownState);
        superfanPictureState.AddTransition(stateTransition5);

        allalor.conman.ai.StateTransition stateTransition6 = new allalor.conman.ai.StateTransition(superfanRewardState, superfanCooldownState);
        superfanRewardState.AddTransition(stateTransition6);
        allalor.conman.ai.SuperfanPictureDependency hasSentPictureTransitionDependency = new allalor.conman.ai.SuperfanPictureDependency(allalor.conman.ai.SuperfanPictureDependency.EPictureStatus.Cooldown);

        // Assignement des dépendances aux transitions
        stateTransition2.AddDependency(hasVisitorDependency);
        // The picture state has three exits, all requiring that no visitor is present, and the
        // picture status chooses among them: None returns to wandering, LastPictureTaken goes to
        // reward, and PictureTaken goes to cooldown.
        stateTransition3.AddDependency(new allalor.conman.ai.ST_AND_Dependency(new System.Collections.Generic.List<allalor.conman.ai.StateTransitionDependency> { notHasVisitorDependency, isNotTakingPictureTransitionDependency }));
        stateTransition4.AddDependency(new allalor.conman.ai.ST_AND_Dependency(new System.Collections.Generic.List<allalor.conman.ai.StateTransitionDependency> { notHasVisitorDependency, isTakingLastPictureTransitionDependency }));
        stateTransition5.AddDependency(new allalor.conman.ai.ST_AND_Dependency(new System.Collections.Generic.List<allalor.conman.ai.StateTransitionDependency> { notHasVisitorDependency, isTakingPictureTransitionDependency }));
        // Reward leads only to cooldown once the status is Cooldown, and cooldown leads back to
        // wandering once the status is None. For example, with a maximum of 3 and 2 pictures held,
        // the next photo sets LastPictureTaken, so the fan goes to reward once the visitors leave.
        stateTransition6.AddDependency(hasSentPictureTransitionDependency);
        stateTransition1.AddDependency(isNotTakingPictureTransitionDependency);

        return aSTGraph;
    }

    //============================================================================
    // MONOBEHAVIOUR METHODS
    //============================================================================

    private void HookEvent()
    {
        // Every subscription added here is removed in UnhookEvent, which RemoveFromConvention
        // calls when the save state unloads.
        BelmeZa.MonoSingleton<SaveModule>.Instance.SaveStateUnloaded += OnSaveStateUnloaded;
        BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate += OnEditModeToggled;
        HookCombatModule();
        HookClickDetection();
        HookHealth();
        HookPictureCollector();
    }

    private void UnhookEvent()
    {
        BelmeZa.MonoSingleton<SaveModule>.Instance.SaveStateUnloaded -= OnSaveStateUnloaded;
        BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate -= OnEditModeToggled;
        // Unlike the other handlers, SkinUpdated is hooked in Initialize rather than HookEvent,
        // because it needs the Superfan record.
        Superfan.Progression.SkinUpdated -= OnSkinUpdated;
        UnhookCombatModule();
        UnhookClickDetection();
        UnhookHealth();
        UnhookPictureCollector();
    }

    private void HookCombatModule()
    {
        BelmeZa.MonoSingleton<CombatModule>.Instance.CombatStarted += OnCombatStarted;
        BelmeZa.MonoSingleton<CombatModule>.Instance.CombatEnded += OnCombatEnded;
    }

    private void HookClickDetection()
    {
        ClickDetector.OnTouchUpDetection += OnClicked;
    }

    private void HookHealth()
    {
        Health.HealthReduced += OnHealthReduced;
        Health.HealthRestored += OnHealthRestored;
    }

    private void HookPictureCollector()
    {
        PictureCollector.PictureTaken += OnPictureTaken;
    }

    private void UnhookCombatModule()
    {
        BelmeZa.MonoSingleton<CombatModule>.Instance.CombatStarted -= OnCombatStarted;
        BelmeZa.MonoSingleton<CombatModule>.Instance.CombatEnded -= OnCombatEnded;
    }

    private void UnhookClickDetection()
    {
        ClickDetector.OnTouchUpDetection -= OnClicked;
    }

    private void UnhookHealth()
    {
        Health.HealthReduced -= OnHealthReduced;
        Health.HealthRestored -= OnHealthRestored;
    }

    private void UnhookPictureCollector()
    {
        PictureCollector.PictureTaken -= OnPictureTaken;
    }

    private void OnCombatStarted()
    {
        CombatModule combatModule = BelmeZa.MonoSingleton<CombatModule>.Instance;

        // Each member of the player team is cast to PlayerCombatActor; regeneration stops only if
        // this superfan's id is among them.
        if (combatModule.CurrentCombat.PlayerTeam.MemberList.Any(member => ((PlayerCombatActor)member).SuperfanId == Superfan.Id))
        {
            HealthRegeneration.StopRegeneration();
        }
    }

    private void OnCombatEnded(CombatOutcome aOutcome)
    {
        CombatSuperfanOutcome superfanOutcome = aOutcome.SuperfanOutcomeList.Find(outcome => outcome.SuperfanId == Superfan.Id);
        // A combat outcome that does not list this superfan leaves its health and regeneration
        // untouched.
        if (superfanOutcome == null)
        {
            return;
        }

        // The combat result replaces the current health before regeneration restarts from that
        // value.
        Health.SetHealth(superfanOutcome.Health);
        HealthRegeneration.StartRegeneration(true);
    }

    private void OnClicked(allalor.conman.input.TouchInfo touchInfo)
    {
        DisplayDescriptionHUD();
    }

    public void DisplayDescriptionHUD()
    {
        // The as cast yields null when the screen is not open; in that case the screen is
        // displayed, and the controller is assigned in the callback once the screen exists.
        var superfanDescController = BelmeZa.MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudSuperfanDescription) as SuperfanDescriptionController;
        if (superfanDescController == null)
        {
            BelmeZa.MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudSuperfanDescription, (BelmeZa.UIScreen screen) =>
            {
                ((SuperfanDescriptionController)screen).SuperfanController = this;
            });
        }
        else
        {
            superfanDescController.SuperfanController = this;
        }
    }

    //============================================================================
    // ACTION CALLBACKS
    //============================================================================

    private void OnHealthReduced()
    {
        // InstantiateHealthBar returns early when a bar already exists, so repeated hits keep a
        // single bar.
        InstantiateHealthBar();
        // The floating health is floored before it is stored in the record, so 7.9 is saved as 7.
        Superfan.Health.Health = Mathf.FloorToInt(Health.CurrentHealth);
    }

    private void OnHealthRestored()
    {
        Superfan.Health.Health = Mathf.FloorToInt(Health.CurrentHealth);
        // Health is saved on every restore, but the bar returns to the pool only when health
        // reaches its maximum.
        if (Health.IsAtMaxHealth == false)
        {
            return;
        }
        PoolManager.Instance.HealthBar.ReleaseInstance(mHealthBarInstance);
        mHealthBarInstance = null;
    }

    private void InstantiateHealthBar()
    {
        if (mHealthBarInstance != null)
        {
            return;
        }

        BelmeZa.RData healthBarRData = BelmeZa.MonoSingleton<ResourceModule>.Instance.Booth.GetHealthBarRData();
        mHealthBarInstance = PoolManager.Instance.HealthBar.GetInstance(healthBarRData, transform);
        // The bar is parented to this transform and placed 3.5 units above the superfan's origin,
        // then follows the Health component's events.
        mHealthBarInstance.transform.localPosition = Vector3.up * 3.5f;
        mHealthBarInstance.GetComponent<HealthBarController>().HookHealthEvent(Health);
    }

    /// <summary>
    /// Verify if the superfan can see the visitor. If it's true, the superfan add the visitor
    /// </summary>
    /// <param name="aVisitor">The visitor that arrive</param>
    /// <returns>If false, the visitor seems to be too far away to be seen.</returns>
    public bool VisitorArrived(Visitor aVisitor)
    {
        return VisitorsSystem.AddVisitor(aVisitor);
    }

    /// <summary>
    /// When a visitor is leaved, remove it.
    /// </summary>
    /// <param name="aVisitor">The visitor that leave</param>
    public void VisitorLeft(Visitor aVisitor)
    {
        VisitorsSystem.RemoveVisitor(aVisitor);
    }

    void OnPictureTaken(PictureCollector aCollector)
    {
        // The record's count is increased by one to mirror the increment that
        // PictureCollector.TakePicture makes before raising PictureTaken.
        Superfan.PictureCollection.AddPicture(1);

        // Because TakePicture increments the count before raising the event, the max check sees
        // the new count. With a maximum of 10, going from 9 to 10 gives LastPictureTaken, while
        // going from 8 to 9 gives PictureTaken.
        PictureStatus = !PictureCollector.MaxPictureIsReached ? allalor.conman.ai.SuperfanPictureDependency.EPictureStatus.PictureTaken : allalor.conman.ai.SuperfanPictureDependency.EPictureStatus.LastPictureTaken;
    }
}
