using System;
using allalor.conman.input;
using BelmeZa;
using SkinAnimations;
using UnityEngine;

/// <summary>
/// A critter (rat, slug...) crawled out of a full garbage bin: it scurries around the bin until its
/// lifetime runs out (it dies of old age) or the player taps it (it is squashed). Either way
/// CritterDied is raised, the death animation plays, then DeathAnimationComplete hands it back to
/// its game event. Attendants that spot it (tag "Critter") panic.
/// </summary>
[RequireComponent(typeof(GroupMember))]
[RequireComponent(typeof(ConventionMover))]
public class CritterController : MonoBehaviour
{
    /// <summary>
    /// Radius around the spawn point that the critter scurries over.
    /// </summary>
    public float WanderRadius = 3f;

    public event Action<CritterController> CritterDied;
    public event Action<CritterController> DeathAnimationComplete;

    public ECritterType CritterType { get; private set; }
    public bool IsSquashed { get; private set; }
    public bool IsDead { get; private set; }

    private GroupMember mGroupMember;
    private ConventionMover mConventionMover;
    private AnimationSystem mAnimationSystem;
    private ClickDetector mClickDetector;
    private TimeContext mTimeContext;

    private string mSkin;
    private float mSpeed;
    private float mStartlePercentage;
    private float mRemainingLifeTime;
    private Vector3 mOrigin;

    public GroupMember GroupMember
    {
        get { return mGroupMember != null ? mGroupMember : (mGroupMember = GetComponent<GroupMember>()); }
    }

    private ConventionMover ConventionMover
    {
        get { return mConventionMover != null ? mConventionMover : (mConventionMover = GetComponent<ConventionMover>()); }
    }

    /// <summary>
    /// Called by the critter game event right after spawning (pooled critters are reused, so every
    /// state is reset here): the speed is in units per second, the startle percentage the chance
    /// (0-100) to dash off at each new destination, the duration its lifetime in seconds.
    /// </summary>
    public void SetCritterParameters(ECritterType aType, string aSkin, double aSpeed, double aStartlePercentage, int aDuration)
    {
        CritterType = aType;
        mSkin = aSkin;
        mSpeed = (float) aSpeed;
        mStartlePercentage = (float) aStartlePercentage;
        mRemainingLifeTime = aDuration;
        mOrigin = transform.position;
        IsSquashed = false;
        IsDead = false;

        mAnimationSystem = GetComponentInChildren<AnimationSystem>();
        mClickDetector = GetComponentInChildren<ClickDetector>();
        if (mClickDetector != null)
        {
            mClickDetector.OnTouchUpDetection -= OnTouchUp;
            mClickDetector.OnTouchUpDetection += OnTouchUp;
        }

        if (mAnimationSystem != null)
        {
            RData lLibrary = MonoSingleton<ResourceModule>.Instance.Critter.GetMovieClipResource();
            if (lLibrary.target != null)
            {
                mAnimationSystem.Initialize(lLibrary, aType.ToString().ToLowerInvariant(), mSkin ?? string.Empty);
            }
        }

        if (ConventionMover.NavMeshAgentController != null && mSpeed > 0f)
        {
            ConventionMover.NavMeshAgentController.WalkSpeed = mSpeed;
            ConventionMover.NavMeshAgentController.RunSpeed = mSpeed * 2f;
        }
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.Critter);
        ScurryToNextSpot();
    }

    private void Start()
    {
        mTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
    }

    private void Update()
    {
        if (IsDead)
        {
            return;
        }

        mRemainingLifeTime -= mTimeContext != null ? mTimeContext.DeltaTime : Time.deltaTime;
        if (mRemainingLifeTime <= 0f)
        {
            Die();
        }
    }

    private void OnDestroy()
    {
        if (mClickDetector != null)
        {
            mClickDetector.OnTouchUpDetection -= OnTouchUp;
        }
        CritterDied = null;
        DeathAnimationComplete = null;
    }

    private void ScurryToNextSpot()
    {
        if (IsDead)
        {
            return;
        }

        bool lIsStartled = UnityEngine.Random.Range(0f, 100f) < mStartlePercentage;
        if (lIsStartled)
        {
            ConventionMover.MoveFast();
        }
        else
        {
            ConventionMover.MoveNormaly();
        }

        PlayAnimation(EAnimations.CritterRun);
        ConventionMover.SetDestination(PositionsFinderUtility.GetRandomPositionWithinCircle(mOrigin, WanderRadius), ScurryToNextSpot);
    }

    private void OnTouchUp(TouchInfo aTouchInfo)
    {
        Squash();
    }

    /// <summary>
    /// The player tapped the critter (missions count the squashed ones).
    /// </summary>
    public void Squash()
    {
        if (IsDead)
        {
            return;
        }

        IsSquashed = true;
        Messenger.Broadcast(EMessengerMessage.CritterSquashed);
        Die();
    }

    private void Die()
    {
        IsDead = true;
        ConventionMover.StayOnPlace();

        if (CritterDied != null)
        {
            CritterDied(this);
        }

        PlayAnimation(EAnimations.CritterDie, OnDeathAnimationComplete);
    }

    private void OnDeathAnimationComplete()
    {
        if (DeathAnimationComplete != null)
        {
            DeathAnimationComplete(this);
        }
    }

    /// <summary>
    /// Without a movie clip the callback is called at once.
    /// </summary>
    private void PlayAnimation(EAnimations aAnimation, Action aCallback = null)
    {
        if (mAnimationSystem != null && mAnimationSystem.RunTimeMovieClip != null)
        {
            mAnimationSystem.Play(aAnimation, aCallback);
        }
        else if (aCallback != null)
        {
            aCallback();
        }
    }
}
