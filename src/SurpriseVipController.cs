/*
 * Runs a surprise VIP visitor that can be escorted out as a task target. Start looks up the VIP
 * template for VipReferenceId and sets the tweet author name. Once the crowd animation resource is
 * loaded, it initializes animation, starts wandering and pulsing, and attaches a visibility
 * monitor. While the VIP is on camera, a coroutine plays cheer voice-overs at random intervals and
 * stops itself if the VIP is off camera at its next wake-up. Escorting raises GettingEscortedOut
 * with the game event's CompleteVisit, and LeaveConvention tweets, plays exit animations and
 * destroys the object.
 */
using System;
using System.Collections;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using Random = UnityEngine.Random;

public class SurpriseVipController : MonoBehaviour, ITaskTarget
{
    public ConventionMover ConventionMover;
    public AnimationSystem AnimationSystem;
    public TweetSender TweetSender;
    public BubblesSystem BubblesSystem;
    public SurpriseVipPulsator Pulsator;

    public GameObject ToggleableComponent;
    public Transform BubbleTransform;

    public event Action<ITaskTarget> ClickedAsTaskTarget;
    public event Action<Action> GettingEscortedOut;

    /// <summary>
    /// First GameEvent7 from the game event module, fetched in Awake and read by both the escort
    /// and leave paths.
    /// </summary>
    private GameEvent7       mGameEvent;
    private VisibilityMonitor mVisibilityMonitor;
    private bool             mIsVisibleByCamera;
    /// <summary>
    /// Handle of the running cheer coroutine, or null when none is running; it stops a second one
    /// from starting.
    /// </summary>
    private Coroutine        mVoiceOverCoroutine;

    #region ConMan specific

    public EVip VipReferenceId { get; set; }
    /// <summary>
    /// Fixed at 1 for this target.
    /// </summary>
    public float TaskDurationMultiplier { get { return 1; } }

    private void Awake()
    {
        MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate += OnEditModeToggled;
        mGameEvent = MonoSingleton<GameEventModule>.Instance.GetFirstGameEvent<GameEvent7>();
    }

    private void OnEditModeToggled(bool aValue)
    {
        ToggleableComponent.transform.localScale = aValue == false ? Vector3.zero : Vector3.one;
    }

    public void Start()
    {
        OnEditModeToggled(!MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode);
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.TroubleMaker);

        var vip = MonoSingleton<VipModule>.Instance.GetVipTemplate(VipReferenceId);
        var character = MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(vip.characterIdentifier);
        TweetSender.AuthorNameLocalizationId = vip.nameLocalizationId;

        var resource = MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource();

        // Visibility monitoring starts only here, after the animation system has a movie-clip
        // object to attach the monitor to.
        Action callback = () =>
        {
            AnimationSystem.Initialize(resource, character);
            ConventionMover.Wander();
            AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
            Pulsator.StartEffect();

            AddVisibilityMonitor();
        };

        if (resource.IsLoaded)
        {
            callback();
        }
        else
        {
            StartCoroutine(PreloadRDataCoroutine(resource, callback));
        }
    }

    private IEnumerator PreloadRDataCoroutine(IRData aAsset, Action aCallback)
    {
        yield return aAsset.Load();
        aCallback();
    }

    public void RemoveFromConvention()
    {
        // Destroying the object triggers OnDestroy, which detaches the visibility monitor and the
        // edit-mode handler.
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        RemoveVisibilityMonitor();

        if (MonoSingleton<ConventionEditorModule>.IsInstantiated)
        {
            MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate -= OnEditModeToggled;

        }
    }

    private void AddVisibilityMonitor()
    {
        // The monitor sits on the movie-clip object, not on this object, so
        // RemoveVisibilityMonitor destroys it explicitly.
        mVisibilityMonitor = AnimationSystem.MovieClipObject.AddComponent<VisibilityMonitor>();
        mVisibilityMonitor.BecameVisible += BecameVisibleHandler;
        mVisibilityMonitor.BecameInvisible += BecameInvisibleHandler;
    }

    private void RemoveVisibilityMonitor()
    {
        // Null when the resource never finished loading or the monitor was already removed.
        if (mVisibilityMonitor == null) return;

        mVisibilityMonitor.BecameVisible -= BecameVisibleHandler;
        mVisibilityMonitor.BecameInvisible -= BecameInvisibleHandler;
        Destroy(mVisibilityMonitor);
        mVisibilityMonitor = null;
    }

    private void BecameVisibleHandler()
    {
        mIsVisibleByCamera = true;
        StartVoiceOverCoroutine();
    }

    private void BecameInvisibleHandler()
    {
        mIsVisibleByCamera = false;
    }

    #region Interface: ITaskTarget

    /// <summary>
    /// Both setters ignore the value; the getters return the bubble transform and this object's
    /// transform.
    /// </summary>
    public Transform TimerContainer { get { return BubbleTransform; } set { } }
    public Transform TargetTransform { get { return this.transform; } set { } }

    public bool IsTaskTarget { get; set; }

    public void GetEscorted()
    {
        IsTaskTarget = true;
    }

    public void GetEscortedOutOfConvention()
    {
        Pulsator.StopEffect();
        // Passes the game event's CompleteVisit method as the action for subscribers to run.
        GettingEscortedOut.Raise(mGameEvent.CompleteVisit);
    }

    public void LeaveConvention()
    {
        BubblesSystem.QueueBubble(EBubbleType.PositiveTweet);

        TweetSender.SendTweet(mGameEvent.Specialization.replyTweetIdList);

        ConventionMover.StayOnPlace();

        // The exit chain is the Tweet animation, then SpawnOut, then destruction of the object.
        AnimationSystem.Play(SkinAnimations.EAnimations.Tweet, () =>
        {
            AnimationSystem.Play(SkinAnimations.EAnimations.SpawnOut, RemoveFromConvention);
        });
    }

    #endregion

    #endregion

    #region VoiceOver

    private void StartVoiceOverCoroutine()
    {
        if (mVoiceOverCoroutine != null)
        {
            return;
        }

        mVoiceOverCoroutine = StartCoroutine(VoiceOverCheer());
    }

    private void StopVoiceOverCoroutine()
    {
        StopCoroutine(mVoiceOverCoroutine);
        mVoiceOverCoroutine = null;
    }

    private IEnumerator VoiceOverCheer()
    {
        // The first cheer plays as soon as the VIP becomes visible, unless the convention is
        // paused.
        if (!MonoSingleton<ConventionModule>.Instance.IsConventionPaused)
        {
            ConManAudioManager.Instance.PlayVoiceOver(GetVoiceOverCheer());
        }

        while (true)
        {
            // Waits 25 to 35 seconds in the convention time context. Each wake-up cheers again if
            // the VIP is still visible and the convention is not paused. Otherwise the coroutine
            // stops itself and clears its handle, so the next BecameVisible starts a fresh one.
            yield return MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.Convention, Random.Range(25f, 35f));

            if (mIsVisibleByCamera)
            {
                if (!MonoSingleton<ConventionModule>.Instance.IsConventionPaused)
                {
                    ConManAudioManager.Instance.PlayVoiceOver(GetVoiceOverCheer());
                }
            }
            else
            {
                StopVoiceOverCoroutine();
            }
        }
    }

    private string GetVoiceOverCheer()
    {
        switch (VipReferenceId)
        {
            case EVip.JackMoore:
            {
                // Random.Range with integer bounds excludes the upper bound, so 0 or 1 gives an
                // even male/female choice. The JackMoore value gets its own cheers, and every
                // other VIP gets the fever-mode ones.
                return (Random.Range(0, 2) == 0 ? "generic_male_cheer_jack" : "generic_female_cheer_jack");
            }
        }

        return (Random.Range(0, 2) == 0 ? "generic_male_fever_mode" : "generic_female_fever_mode");
    }

    #endregion
}
