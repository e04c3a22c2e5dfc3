/*
 * Drives an actor's skeletal movie clip: it picks a skin, plays named animations, and chooses what
 * follows when an animation finishes. SetSkin must run before any play or time-scale call. It
 * creates the RuntimeMovieClip on Container and subscribes to its completion events. Each play
 * request is kept as the current CombatAnimationData. When the clip completes, its stored callback
 * runs, and a play request that was marked as bypassed may be restored. Without a callback, the
 * actor falls back to the looping fight idle. The renderer is shown or hidden by moving Container
 * rather than by turning it off.
 */
using System;
using UnityEngine;

public class CombatActorAnimationController : CombatActorComponent
{
    public GameObject Container;

    /// <summary>
    /// The clip reports its length in milliseconds, so a total of 1500 gives 1.5 seconds.
    /// </summary>
    public float CurrentAnimationDuration => mMovieClip.totalTimeMilSec / 1000f;

    protected CombatTeamMember mCombatTeamMember;
    protected BelmeZa.RuntimeMovieClip mMovieClip;
    protected CombatAnimationData mCurrentAnimationData;
    /// <summary>
    /// Holds a request that was marked as bypassed and later replaced, so it can be played again
    /// after the replacing animation's callback has run.
    /// </summary>
    protected CombatAnimationData mAnimationToRestore;

    protected Transform mCachedTransform;

    protected void OnDestroy()
    {
        mMovieClip.Completed -= OnAnimationCompleted;
        mMovieClip.LoopCompleted -= OnAnimationLoopCompleted;
        base.OnDestroy();
    }

    protected override void Awake()
    {
        // The renderer is hidden before base.Awake, so the actor stays out of view until
        // ShowRenderer is called.
        HideRenderer();

        base.Awake();
    }

    protected void Start()
    {
        mCachedTransform = GetComponent<Transform>();
        mCombatTeamMember = GetComponent<CombatTeamMember>();
    }

    public BelmeZa.MovieClipAsset MovieClipAsset
    {
        get;
        private set;
    }

    public void SetSkin(ESuperfan aSuperfanId, int aLevel)
    {
        // Each call adds another RuntimeMovieClip component, so a skin is meant to be set once per
        // actor.
        mMovieClip = Container.AddComponent<BelmeZa.RuntimeMovieClip>();
        mMovieClip.updateWhenOffscreen = false;
        mMovieClip.Completed += OnAnimationCompleted;
        mMovieClip.LoopCompleted += OnAnimationLoopCompleted;

        var superfanResourceData = BelmeZa.MonoSingleton<ResourceModule>.Instance.Superfan.GetMovieClipResource(aSuperfanId, aLevel);

        MovieClipAsset = superfanResourceData.target as BelmeZa.MovieClipAsset;
        // The skeleton is found by the resource's name in the library's lookup, so that name must
        // exist in the asset's skeleton table.
        var skeletonIndex = MovieClipAsset.library.skeletons.lookup[superfanResourceData.name];
        mMovieClip.Init(
            MovieClipAsset.library,
            skeletonIndex
        );
    }
    public void SetSkin(EEnemy aEnemyId)
    {
        mMovieClip = Container.AddComponent<BelmeZa.RuntimeMovieClip>();
        mMovieClip.updateWhenOffscreen = false;
        mMovieClip.Completed += OnAnimationCompleted;
        mMovieClip.LoopCompleted += OnAnimationLoopCompleted;

        var enemyResourceData = BelmeZa.MonoSingleton<ResourceModule>.Instance.Enemy.GetMovieClipResource(BelmeZa.MonoSingleton<ResourceModule>.Instance.Enemy.GetEnemyTemplate(aEnemyId));

        MovieClipAsset = enemyResourceData.target as BelmeZa.MovieClipAsset;
        var skeletonIndex = MovieClipAsset.library.skeletons.lookup[enemyResourceData.name];
        mMovieClip.Init(
            MovieClipAsset.library,
            skeletonIndex
        );
    }

    public void PlayIdleAnimation()
    {
        var data = default(CombatAnimationData);
        data.AnimationName = CombatAnimationLookup.BasicIdle;
        // A loop count of -1 is passed straight to GotoAndPlay, the same default the string
        // overload uses.
        data.Loops = -1;

        PlayAnimation(data);
    }
    public void PlayFightIdleAnimation()
    {
        var data = default(CombatAnimationData);
        data.AnimationName = CombatAnimationLookup.FightIdle;
        data.Loops = -1;

        PlayAnimation(data);
    }
    public void PlayReviveAnimation()
    {
        // A single play with no callback, so when it finishes OnAnimationCompleted falls back to
        // the fight idle.
        PlayAnimation(CombatAnimationLookup.FightRevive, 1, null);
        CombatActor.MoveTo(Vector3.zero, 1f);
    }

    public void PlayAnimation(CombatAnimationData aAnimationData)
    {
        // The request being replaced is saved only when it is marked as bypassed, and any earlier
        // saved request is overwritten.
        if (mCurrentAnimationData.IsAnimationBypassed)
        {
            mAnimationToRestore = mCurrentAnimationData;
        }

        mCurrentAnimationData = aAnimationData;
        // Playback always starts at time 0; -1 is passed as the end time and the request's loop
        // count is passed unchanged.
        mMovieClip.GotoAndPlay(aAnimationData.AnimationName, 0f, -1f, aAnimationData.Loops);
    }
    public void PlayAnimation(string aAnimationName, short loops = -1, Action doneCallback = null)
    {
        var data = default(CombatAnimationData);
        data.AnimationName = aAnimationName;
        data.Loops = loops;
        data.Callback = doneCallback;

        PlayAnimation(data);
    }

    protected virtual void OnAnimationCompleted(BelmeZa.MovieClipSkeleton aSender)
    {
        // The callback is read from the current request, so a callback belongs only to the
        // animation it was given with.
        var callback = mCurrentAnimationData.Callback;
        if (callback != null)
        {
            callback();
            // A saved request is restored only on this callback path. The slot is cleared before
            // replaying so the restored request is not saved again.
            if (mAnimationToRestore.IsAnimationBypassed)
            {
                var animationToRestore = mAnimationToRestore;
                mAnimationToRestore = default(CombatAnimationData);
                PlayAnimation(animationToRestore);
            }
        }
        else
        {
            PlayFightIdleAnimation();
        }
    }
    protected virtual void OnAnimationLoopCompleted(BelmeZa.MovieClipSkeleton aSender)
    {

    }

    public void ShowRenderer()
    {
        Container.transform.localPosition = Vector3.zero;
    }
    public void HideRenderer()
    {
        // Moving Container 1000 units back on every axis hides the actor without turning it off,
        // and ShowRenderer puts it back at its local origin.
        Container.transform.localPosition = Vector3.one * -1000;
    }

    public void Stop()
    {
        // A time scale of 0 freezes the clip in place, and Resume sets it back to normal speed.
        mMovieClip.timeScale = 0;
    }
    public void Resume()
    {
        mMovieClip.timeScale = 1;
    }
    public void ChangeTimeScale(float aTimeScale)
    {
        mMovieClip.timeScale = aTimeScale;
    }
}
