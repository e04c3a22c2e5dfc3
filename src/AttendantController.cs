using System;
using allalor.conman.ai;
using BelmeZa;
using com.garrarel.conman.character.type;
using com.garrarel.conman.convention.attendee;
using GameEnums;
using UnityEngine;

/// <summary>
/// Entry point of one attendant: holds its components (body, wallet, visits, statuses, tweets,
/// detector...) and builds its behaviour graph: enter the convention, look for a point of
/// interest, reach and visit it, and break off when hungry, needing the toilet, broke or called
/// by the fever. Things met on the way (aliens, critters, vomit, foul odour, the surprise guest,
/// a troublemaker, a survey) switch it at once to the state that reacts to them. Leaving ends in
/// AttendantLeftConvention.
/// </summary>
[RequireComponent(typeof(StateSystem))]
[RequireComponent(typeof(BodyMonitor))]
[RequireComponent(typeof(Visitor))]
[RequireComponent(typeof(Wallet))]
public class AttendantController : AIController
{
    public StateSystem StateSystem;
    public BodyMonitor BodyMonitor;
    public Visitor Visitor;
    public Wallet Wallet;
    public AttendantProperties Properties;
    public TweetSender TweetSender;
    public ConventionAssetDetector ConventionAssetDetector;
    public ConventionAssetFinder ConventionAssetFinder;
    public allalor.conman.input.ClickDetector ClickDetector;

    /// <summary>
    /// Hidden while the attendant sits inside a facility (toilet).
    /// </summary>
    public Collider m_ToggleableCollider;
    public GameObject[] m_ToggleableComponents;

    /// <summary>
    /// Set by whoever spawns the attendant (fan bus): a fan of m_ForcedThemeFan whatever the roll.
    /// </summary>
    public bool m_ForcedFan;
    public EBoothTheme m_ForcedThemeFan;

    public bool IsAlreadyInConvention;
    public float SuperfanDetectionRadius = 10f;
    public int m_WanterCountBeforeLeaving = 3;
    public int TrappedTweetCountBeforeDeath = 3;
    public float TrappedTweetInterval = 5f;

    /// <summary>
    /// Raised once the attendant has walked out of (or died in) the convention.
    /// </summary>
    public event Action<AttendantController> AttendantLeftConvention;

    /// <summary>
    /// Raised when the player taps the attendant.
    /// </summary>
    public event Action OnSelected;

    /// <summary>
    /// The alien that hit the attendant (read by the hit state).
    /// </summary>
    public EnemyController Enemy { get; private set; }

    /// <summary>
    /// The troublemaker disturbing the attendant (read by the disturbed state).
    /// </summary>
    public TroubleMakerController troublemaker { get; private set; }

    /// <summary>
    /// Unique id of the garbage bin whose critters or odour the attendant met.
    /// </summary>
    public int GarbageBinId { get; private set; }

    public int VomitPuddleId { get; private set; }

    public bool IsLeavingConvention { get; private set; }

    public Transform Transform
    {
        get { return transform; }
    }

    private bool mIsTutorialBlocked;
    private bool mHasLeftConvention;

    /// <summary>
    /// Hat party (GameEvent14): while it runs a tap hands the attendant one hat.
    /// </summary>
    private bool mIsInHatParty;
    private bool mHasHat;
    private GameObject mHatFeature;
    private allalor.conman.input.EInputSelectionOrder mSelectionOrderBeforeHatParty;

    private AttendeeEnterConventionState mEnterState;
    private AttendantLeaveConventionState mLeaveState;
    private AttendantHitByAlienState mHitByAlienState;
    private AttendantSeeCritterState mSeeCritterState;
    private AttendantSeeVomitState mSeeVomitState;
    private AttendantSmellFoulOdorState mSmellFoulOdorState;
    private AttendantSeeSurpriseVipState mSeeSurpriseVipState;
    private AttendantGarbageIrritationState mGarbageIrritationState;
    private AttendantDisturbedState mDisturbedState;
    private AttendantSurveyState mSurveyState;

    private IAttendantComponent[] mComponents;

    private void Start()
    {
        if (!StateSystem) StateSystem = GetComponent<StateSystem>();
        if (!BodyMonitor) BodyMonitor = GetComponent<BodyMonitor>();
        if (!Visitor) Visitor = GetComponent<Visitor>();
        if (!Wallet) Wallet = GetComponent<Wallet>();
        if (!Properties) Properties = GetComponent<AttendantProperties>();
        if (!TweetSender) TweetSender = GetComponent<TweetSender>();
        if (!ConventionAssetDetector) ConventionAssetDetector = GetComponent<ConventionAssetDetector>();
        if (!ConventionAssetFinder) ConventionAssetFinder = GetComponent<ConventionAssetFinder>();
        if (!ClickDetector) ClickDetector = GetComponentInChildren<allalor.conman.input.ClickDetector>();

        if (ClickDetector)
        {
            ClickDetector.OnTouchUpDetection += OnClicked;
        }

        EnterConvention();
    }

    private void OnDestroy()
    {
        UnhookDetector();
        if (ClickDetector)
        {
            ClickDetector.OnTouchUpDetection -= OnClicked;
        }
        AttendantLeftConvention = null;
        OnSelected = null;
    }

    /// <summary>
    /// Draws the attendant's look (a crowd character of the templates, on the shared crowd clip),
    /// hands the attendee configuration to every component, rolls the wallet and starts the
    /// behaviour graph.
    /// </summary>
    private void EnterConvention()
    {
        var lConfiguration = MonoSingleton<ConventionModule>.Instance.AttendeesConfiguration;

        var lCharacters = MonoSingleton<TemplateManager>.Instance.GetTemplateList<CrowdCharacter>();
        Properties.Character = lCharacters[UnityEngine.Random.Range(0, lCharacters.Count)];
        AnimationSystem.Initialize(MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource(), Properties.Character);

        IsLeavingConvention = false;
        mHasLeftConvention = false;

        int lMinimum = NCalcUtil.Evaluate(lConfiguration.walletMinimumFormula);
        int lMaximum = NCalcUtil.Evaluate(lConfiguration.walletMaximumFormula, lMinimum);
        Wallet.m_Currency = UnityEngine.Random.Range(lMinimum, Mathf.Max(lMinimum, lMaximum) + 1);

        mComponents = GetComponentsInChildren<IAttendantComponent>();
        for (int i = 0; i < mComponents.Length; i++)
        {
            mComponents[i].OnEnterConvention(lConfiguration, this);
        }

        HookDetector();

        StateMachine.SetGraph(CreateStateMachineGraph());
        StateMachine.StartBehaviour();
    }

    private StateMachineGraph CreateStateMachineGraph()
    {
        var lGraph = new StateMachineGraph(this);

        mEnterState = new AttendeeEnterConventionState { IsAlreadyInConvention = IsAlreadyInConvention };
        var lFindInterestState = new AttendantFindInterestState();
        var lReachInterestState = new AttendantReachInterestPointState();
        var lVisitingState = new AttendantVisitingPointOfInterestState();
        var lFindFoodState = new AttendantFindFoodState();
        var lSatisfyHungerState = new AttendantSatisfyHungerState();
        var lFindBathroomState = new AttendantFindBathroomState();
        var lEmptyBladderState = new AttendantEmptyBladderState();
        var lWalletEmptyState = new AttendantWalletEmptyState();
        var lFeverModeState = new AttendantFeverModeState();
        mLeaveState = new AttendantLeaveConventionState();
        mHitByAlienState = new AttendantHitByAlienState();
        mSeeCritterState = new AttendantSeeCritterState();
        mSeeVomitState = new AttendantSeeVomitState();
        mSmellFoulOdorState = new AttendantSmellFoulOdorState();
        mSeeSurpriseVipState = new AttendantSeeSurpriseVipState();
        mGarbageIrritationState = new AttendantGarbageIrritationState();
        mDisturbedState = new AttendantDisturbedState();
        mSurveyState = new AttendantSurveyState();

        lGraph.AddState(mEnterState, true);
        lGraph.AddState(lFindInterestState);
        lGraph.AddState(lReachInterestState);
        lGraph.AddState(lVisitingState);
        lGraph.AddState(lFindFoodState);
        lGraph.AddState(lSatisfyHungerState);
        lGraph.AddState(lFindBathroomState);
        lGraph.AddState(lEmptyBladderState);
        lGraph.AddState(lWalletEmptyState);
        lGraph.AddState(lFeverModeState);
        lGraph.AddState(mLeaveState);
        lGraph.AddState(mHitByAlienState);
        lGraph.AddState(mSeeCritterState);
        lGraph.AddState(mSeeVomitState);
        lGraph.AddState(mSmellFoulOdorState);
        lGraph.AddState(mSeeSurpriseVipState);
        lGraph.AddState(mGarbageIrritationState);
        lGraph.AddState(mDisturbedState);
        lGraph.AddState(mSurveyState);

        AddTransition(mEnterState, lFindInterestState, new AttendantHasStatusDependency(EStatus.ArrivedAtConvention));

        // Needs come first: each wandering or visiting state breaks off for them.
        State[] lFreeStates = { lFindInterestState, lReachInterestState, lVisitingState };
        foreach (State lState in lFreeStates)
        {
            AddTransition(lState, lFeverModeState, new ST_AND_Dependency(new System.Collections.Generic.List<StateTransitionDependency> { new IsFeverModeActiveDependency(), new IsInFeverModeRangeDependency() }));
            AddTransition(lState, lFindBathroomState, new AttendantNeedToPeeDependency());
            AddTransition(lState, lFindFoodState, new AttendantIsHungryDependency());
            AddTransition(lState, lWalletEmptyState, new AttendantWalletIsEmptyDependency());
        }

        AddTransition(lFindInterestState, lReachInterestState, new AttendantHasInterestPointDependency());
        AddTransition(lReachInterestState, lVisitingState, new AttendantHasReachedInterestPointDependency());
        AddTransition(lReachInterestState, lFindInterestState, new ST_NOT_Dependency(new AttendantHasInterestPointDependency()));
        AddTransition(lVisitingState, lFindInterestState, new ST_NOT_Dependency(new AttendantHasInterestPointDependency()));

        // The search picks the facility; the satisfying state walks there itself, and a facility
        // lost on the way (full, removed) sends the attendant searching again.
        AddTransition(lFindFoodState, lSatisfyHungerState, new AttendantHasInterestPointDependency());
        AddTransition(lSatisfyHungerState, lFindInterestState, new ST_NOT_Dependency(new AttendantHasStatusDependency(EStatus.Hungry)));
        AddTransition(lSatisfyHungerState, lFindFoodState, new ST_NOT_Dependency(new AttendantHasInterestPointDependency()));
        AddTransition(lFindBathroomState, lEmptyBladderState, new AttendantHasInterestPointDependency());
        AddTransition(lEmptyBladderState, lFindInterestState, new ST_NOT_Dependency(new AttendantHasStatusDependency(EStatus.NeedToPee)));
        AddTransition(lEmptyBladderState, lFindBathroomState, new ST_NOT_Dependency(new AttendantHasInterestPointDependency()));
        AddTransition(lFeverModeState, lFindInterestState, new ST_NOT_Dependency(new IsFeverModeActiveDependency()));

        // States that end by themselves go back to looking around once ready; the irritation
        // (nothing to play) goes back at once.
        State[] lReactionStates = { mSeeSurpriseVipState, mSeeVomitState };
        foreach (State lState in lReactionStates)
        {
            lState.IsWaitingForForcedExit = true;
            AddTransition(lState, lFindInterestState, null);
        }
        AddTransition(mGarbageIrritationState, lFindInterestState, null);

        return lGraph;
    }

    private static void AddTransition(State aFrom, State aTo, StateTransitionDependency aDependency)
    {
        // The transition registers itself on aFrom.
        var lTransition = new StateTransition(aFrom, aTo);

        if (aDependency != null)
        {
            lTransition.AddDependency(aDependency);
        }
    }

    /// <summary>
    /// Switches at once to aState unless the attendant is already leaving.
    /// </summary>
    private void React(State aState)
    {
        if (IsLeavingConvention || StateMachine.Graph == null || StateMachine.Graph.CurrentState == null)
        {
            return;
        }

        if (StateMachine.Graph.CurrentState == aState)
        {
            return;
        }

        StateMachine.Graph.ChangeState(aState);
    }

    #region Detection
    private void HookDetector()
    {
        if (!ConventionAssetDetector)
        {
            return;
        }

        ConventionAssetDetector.AlienDetected += OnAlienDetected;
        ConventionAssetDetector.CritterDetected += OnCritterDetected;
        ConventionAssetDetector.VomitPuddleDetected += OnVomitPuddleDetected;
        ConventionAssetDetector.GarbageOdorDetected += OnGarbageOdorDetected;
    }

    private void UnhookDetector()
    {
        if (!ConventionAssetDetector)
        {
            return;
        }

        ConventionAssetDetector.AlienDetected -= OnAlienDetected;
        ConventionAssetDetector.CritterDetected -= OnCritterDetected;
        ConventionAssetDetector.VomitPuddleDetected -= OnVomitPuddleDetected;
        ConventionAssetDetector.GarbageOdorDetected -= OnGarbageOdorDetected;
    }

    private void OnAlienDetected(EnemyController aEnemy)
    {
        if (aEnemy == null)
        {
            return;
        }

        Enemy = aEnemy;
        React(mHitByAlienState);
    }

    private void OnCritterDetected(CritterController aCritter)
    {
        if (aCritter == null || aCritter.IsSquashed)
        {
            return;
        }

        var lGroup = aCritter.GroupMember != null ? aCritter.GroupMember.Group as CritterGroup : null;
        GarbageBinId = lGroup != null ? lGroup.OriginGarbageBinId : 0;
        React(mSeeCritterState);
    }

    private void OnVomitPuddleDetected(VomitController aVomit)
    {
        if (aVomit == null || StateSystem.HasStatus(EStatus.Nauseous))
        {
            return;
        }

        VomitPuddleId = aVomit.UniqueId;
        React(mSeeVomitState);
    }

    private void OnGarbageOdorDetected(GarbageBin aGarbageBin)
    {
        if (aGarbageBin == null)
        {
            return;
        }

        GarbageBinId = aGarbageBin.FloorObject.UniqueId;
        React(mSmellFoulOdorState);
    }
    #endregion

    #region Called by the convention
    /// <summary>
    /// A full garbage bin pulsed near the attendant.
    /// </summary>
    public void HandleGarbageBinPulse(GarbageBin aGarbageBin)
    {
        if (StateSystem.HasStatus(EStatus.Busy))
        {
            return;
        }

        GarbageBinId = aGarbageBin.FloorObject.UniqueId;
        React(mGarbageIrritationState);
    }

    /// <summary>
    /// The surprise guest pulsed near the attendant: it takes one picture per visit.
    /// </summary>
    public void HandleSurpriseVipPulse(SurpriseVipController aSurpriseVip)
    {
        if (StateSystem.HasStatus(EStatus.TakenPictureOfSurpriseVip) || StateSystem.HasStatus(EStatus.Busy))
        {
            return;
        }

        React(mSeeSurpriseVipState);
    }

    public void GetDisturbed(TroubleMakerController aTroubleMaker)
    {
        if (StateSystem.HasStatus(EStatus.Disturbed) || StateSystem.HasStatus(EStatus.Busy))
        {
            return;
        }

        troublemaker = aTroubleMaker;
        StateSystem.AddStatus(EStatus.Disturbed);
        React(mDisturbedState);
    }

    /// <summary>
    /// A promo staff asks the attendant its survey; the survey state returns to what it was doing.
    /// </summary>
    public void GetSurveyed()
    {
        StateSystem.AddStatus(EStatus.BeingSurveyed);
        React(mSurveyState);
    }

    /// <summary>
    /// Pays the booth's unit price out of the wallet and makes the sale through the booth (its
    /// count, log and broadcasts); a sale that earns money lifts the hype.
    /// </summary>
    public void BuyMerchandise(BoothController aBooth)
    {
        if (aBooth == null || aBooth.Merchand == null)
        {
            return;
        }

        if (Wallet.Spend(aBooth.Merchand.UnitPrice) && aBooth.SellObject() > 0)
        {
            MonoSingleton<ConventionModule>.Instance.AffectHypeWithSale();
        }
    }
    #endregion

    #region Hat party
    /// <summary>
    /// The hat party started: taps on the attendant now use the hat party selection order, and
    /// the first tap gives it the party hat.
    /// </summary>
    public void StartHatParty()
    {
        if (mIsInHatParty)
        {
            return;
        }

        mIsInHatParty = true;
        if (ClickDetector)
        {
            mSelectionOrderBeforeHatParty = ClickDetector.SelectionOrder;
            ClickDetector.SelectionOrder = allalor.conman.input.EInputSelectionOrder.AttendantHatParty;
        }
    }

    /// <summary>
    /// The hat party is over: the hat comes off and taps go back to the usual order.
    /// </summary>
    public void EndHatParty()
    {
        if (!mIsInHatParty)
        {
            return;
        }

        mIsInHatParty = false;
        mHasHat = false;
        if (ClickDetector)
        {
            ClickDetector.SelectionOrder = mSelectionOrderBeforeHatParty;
        }

        if (mHatFeature != null)
        {
            mHatFeature.SetActive(false);
            mHatFeature = null;
        }
    }

    /// <summary>
    /// Puts on the hat feature named by the party's settings and lets the party count the hat
    /// (it spawns the rewards). One hat per attendant and party.
    /// </summary>
    private void ReceiveHat()
    {
        GameEvent14 lHatParty = MonoSingleton<GameEventModule>.Instance.GetFirstGameEvent<GameEvent14>();
        if (lHatParty == null || !lHatParty.HatPartyIsActive)
        {
            return;
        }

        mHasHat = true;
        Transform lHat = string.IsNullOrEmpty(lHatParty.Specialization.hatFeatureName) ? null : transform.Find(lHatParty.Specialization.hatFeatureName);
        if (lHat != null)
        {
            mHatFeature = lHat.gameObject;
            mHatFeature.SetActive(true);
        }

        lHatParty.GiveHat(this);
    }

    private void OnClicked(allalor.conman.input.TouchInfo aTouchInfo)
    {
        if (mIsInHatParty && !mHasHat)
        {
            ReceiveHat();
        }

        if (OnSelected != null)
        {
            OnSelected();
        }
    }
    #endregion

    #region Leaving
    /// <summary>
    /// Starts walking out; aReason tells why (journal). Ignored while a tutorial holds the
    /// attendant or once it is already leaving.
    /// </summary>
    public void LeaveConvention(EJournalEntry aReason)
    {
        if (mIsTutorialBlocked || IsLeavingConvention)
        {
            return;
        }

        IsLeavingConvention = true;
        StateSystem.AddStatus(EStatus.IsLeavingConvention);
        UnhookDetector();

        if (StateMachine.Graph != null && StateMachine.Graph.CurrentState != null)
        {
            StateMachine.Graph.ChangeState(mLeaveState);
        }
    }

    /// <summary>
    /// Tutorial: while blocked the attendant does not leave the convention.
    /// </summary>
    public void SetTutorialBlock(bool aIsBlocked)
    {
        mIsTutorialBlocked = aIsBlocked;
    }

    /// <summary>
    /// The attendant is out: every component is told, the visit is dropped.
    /// </summary>
    public void OnAttendantRemoved()
    {
        if (mComponents == null)
        {
            return;
        }

        for (int i = 0; i < mComponents.Length; i++)
        {
            mComponents[i].OnLeaveConvention();
        }
    }

    public void RaiseConventionLeft()
    {
        if (mHasLeftConvention)
        {
            return;
        }

        mHasLeftConvention = true;
        AttendantLeftConvention?.Invoke(this);
        RemoveFromConvention();
    }
    #endregion

    #region Look
    /// <summary>
    /// Called once the attendant is a fan; its look holds no fan feature to show.
    /// </summary>
    public void AddFanFeature()
    {
    }

    public void HideToggleableComponents()
    {
        SetToggleableComponentsActive(false);
    }

    public void ShowToggleableComponents()
    {
        SetToggleableComponentsActive(true);
    }

    private void SetToggleableComponentsActive(bool aIsActive)
    {
        if (m_ToggleableComponents == null)
        {
            return;
        }

        for (int i = 0; i < m_ToggleableComponents.Length; i++)
        {
            if (m_ToggleableComponents[i] != null)
            {
                m_ToggleableComponents[i].SetActive(aIsActive);
            }
        }
    }
    #endregion
}
