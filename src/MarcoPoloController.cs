/*
 * Drives a convention NPC that wanders until it is asked to leave. Awake caches its click, bubble
 * and tweet components, sets the navmesh priority, builds the state graph and subscribes to
 * edit-mode changes. Start starts the state machine only once the crowd animation resource is
 * loaded. Callers must set Character before Start, and GameEvent before MarcoPoloEventEnded sends
 * tweets. MarcoPoloEventEnded stops the NPC, optionally sends tweets, then plays a repeated happy
 * animation or a tweet animation before LeaveConvention raises LeavingConvention.
 */
using System;
using System.Collections;
using com.garrarel.conman.character.type;
using allalor.conman.ai;
using allalor.conman.input;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using OptimizedSerialization;
using UnityEngine;

public class MarcoPoloController : AIController
{
    /// <summary>
    /// Happy animation plays left before the NPC leaves; PlayHappyAnimation counts it down.
    /// </summary>
    private int mHappyPlayCount = 3;

    public GameObject m_ToggleableComponent;

    public ClickDetector ClickDetector { get; private set; }
    public BubblesSystem BubblesSystem { get; private set; }
    public TweetSender   TweetSender   { get; private set; }

    public GameEvent4 GameEvent { get; set; }
    public AbstractCharacter Character { get; set; }

    public event Action LeavingConvention;

    private void Awake()
    {
        ClickDetector = GetComponentInChildren<ClickDetector>();
        BubblesSystem = GetComponent<BubblesSystem>();
        TweetSender = GetComponent<TweetSender>();

        ConventionMover.SetAvoidancePriority(ENavMeshPriority.EventNpc);

        StateMachine.SetGraph(CreateStateMachineGraph());

        MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate += OnEditModeToggled;
    }

    private void Start()
    {
        OnEditModeToggled(!MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode);

        TweetSender.TweetSent += OnTweetSent;

        // Both the already-loaded path and the preload path call this callback, so AnimationSystem
        // is initialized before StartBehaviour.
        Action<RData> callback = (RData asset) =>
        {
            AnimationSystem.Initialize(asset, Character);

            StateMachine.StartBehaviour();
        };

        var asset = MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource();
        if (asset.IsLoaded)
        {
            callback(asset);
        }
        else
        {
            StartCoroutine(PreloadAnimationCoroutine(asset, callback));
        }
    }

    /// <summary>
    /// Waits for the asset's load to finish before passing it to the callback; StopAllCoroutines in
    /// OnDestroy stops it if the object is destroyed first.
    /// </summary>
    private IEnumerator PreloadAnimationCoroutine(RData aAsset, Action<RData> aCallback)
    {
        yield return aAsset.Load();
        aCallback(aAsset);
    }

    private void OnEditModeToggled(bool aValue)
    {
        m_ToggleableComponent.transform.localScale = (aValue == false) ? Vector3.zero : Vector3.one;
    }

    public void LeaveConvention()
    {
        // Raise leaving convention event.
        if (null != LeavingConvention)
        {
            LeavingConvention();
        }
    }

    private void OnDestroy()
    {
        MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate -= OnEditModeToggled;
        TweetSender.TweetSent -= OnTweetSent;

        StateMachine.StopBehaviour();

        // Force stopping all coroutines.
        StopAllCoroutines();
    }

    public void StartedMarcoPoloEvent(Action<TouchInfo> aCallBackAction)
    {
        ClickDetector.OnTouchUpDetection += aCallBackAction;
    }

    /// <summary>
    /// A positive outcome sends the start tweet list and a negative one the reply list, only when
    /// aIsTweetSent is true. Either way the NPC stops moving first and ends by leaving.
    /// </summary>
    public void MarcoPoloEventEnded(bool aIsPositive, bool aIsTweetSent)
    {
        ConventionMover.StayOnPlace();

        if (aIsTweetSent)
        {
            TweetSender.AuthorNameLocalizationId = GameEvent.Specialization.tweetSenderName;
            TweetSender.SendTweet(aIsPositive ? GameEvent.Specialization.startTweetIdList : GameEvent.Specialization.replyTweetIdList);
        }

        if (aIsPositive)
        {
            PlayHappyAnimation();
        }
        else
        {
            AnimationSystem.Play(SkinAnimations.EAnimations.Tweet, LeaveConvention);
        }
    }

    /// <summary>
    /// A call with a positive count plays the happy animation with this method as its completion
    /// callback, then decrements. From the starting count of 3 the animation plays three times, and
    /// the call that sees 0 leaves the convention.
    /// </summary>
    private void PlayHappyAnimation()
    {
        if (mHappyPlayCount > 0)
        {
            AnimationSystem.Play(SkinAnimations.EAnimations.LostAndFoundHappy, PlayHappyAnimation);
        }
        else
        {
            LeaveConvention();
        }

        mHappyPlayCount--;
    }

    private void OnTweetSent(Tweet aTweet)
    {
        // A hype value of exactly zero counts as positive.
        var type = aTweet.HypeValue >= 0 ? EBubbleType.PositiveTweet : EBubbleType.NegativeTweet;
        BubblesSystem.QueueBubble(type);
    }

    /// <summary>
    /// Only one transition exists, wander to leave. It is registered on the wander state and gated
    /// by a MarcoPoloOnLeavingDependency.
    /// </summary>
    private StateMachineGraph CreateStateMachineGraph()
    {
        StateMachineGraph returnValue = new StateMachineGraph(this);

        // Assign states and dependencies.
        VirtualWanderState wanderState = new VirtualWanderState();
        returnValue.AddState(wanderState, true);
        MarcoPoloLeaveConventionState leaveState = new MarcoPoloLeaveConventionState();
        returnValue.AddState(leaveState);

        // Wander to leave transition.
        StateTransition wanderToLeaveTransition = new StateTransition(wanderState, leaveState);
        wanderState.AddTransition(wanderToLeaveTransition);
        wanderToLeaveTransition.AddDependency(new MarcoPoloOnLeavingDependency());

        return returnValue;
    }
}
