/*
 * Holds the visuals for the missile power: a flying missile and the explosion it leaves. A
 * MissileVfx rises from its spawn point, then reparents to its target, falls onto it and hands
 * itself to the callback given in Initialize; it does not destroy itself. A MissileExplosionVfx
 * plays a single "out" animation from one of two skeletons and destroys its own object when that
 * animation's loop completes. Both add their RuntimeMovieClip in Awake, so Initialize can use it
 * right after AddComponent.
 */
using DG.Tweening;
using BelmeZa;
using System;
using UnityEngine;

public class MissileExplosionVfx : MonoBehaviour
{
    private const string ContainerName = "Animation";

    private const string SkeletonAName = "vfx/boom01";
    private const string SkeletonBName = "vfx/boom02";
    private const string AnimationName = "out";

    private RuntimeMovieClip mRuntimeMovieClip;

    /// <summary>
    /// Unsubscribes on destruction as well, so an explosion removed before its animation finishes
    /// leaves no handler on the clip.
    /// </summary>
    void OnDestroy()
    {
        if (mRuntimeMovieClip != null)
        {
            mRuntimeMovieClip.LoopCompleted -= OnAnimationComplete;
        }
    }

    private void Awake()
    {
        mRuntimeMovieClip = gameObject.AddComponent<RuntimeMovieClip>();
    }

    public void Initialize(MovieClipLibrary aMovieClipLibrary)
    {
        // Random.value lies in [0, 1], so each skeleton is chosen about half the time; a value
        // above 0.5 picks boom01.
        string skeletonName = UnityEngine.Random.value > 0.5f ? SkeletonAName : SkeletonBName;
        try
        {
            byte skeletonIndex = aMovieClipLibrary.skeletons.lookup[skeletonName];
            mRuntimeMovieClip.Init(aMovieClipLibrary, skeletonIndex);
            mRuntimeMovieClip.meshUpdateBounds = false;
            mRuntimeMovieClip.GotoAndPlay(AnimationName);
            mRuntimeMovieClip.LoopCompleted += OnAnimationComplete;
        }
        catch (Exception)
        {
        }
    }

    private void OnAnimationComplete(MovieClipSkeleton aMovieClipSkeleton)
    {
        // Unsubscribes before stopping so the handler cannot run a second time for the same
        // object.
        mRuntimeMovieClip.LoopCompleted -= OnAnimationComplete;
        mRuntimeMovieClip.Stop();

        GameObject.Destroy(gameObject);
    }
}

public class MissileVfx : MonoBehaviour
{
    private const float InitialXOffsetRange = 0.4f;
    /// <summary>
    /// Spawn offset local to the performer, to which SpawnMissile parents the missile.
    /// </summary>
    private static readonly Vector3 InitialOffset = new Vector3(0.5f, 1.0f, 1.0f);
    private const string SkeletonName = "vfx/missile";
    private const string AnimationName = "loop";

    private const float HeightTarget = 10.0f;
    private const float AscensionDuration = 1.5f;

    private const float DescentDuration = 0.3f;

    private RuntimeMovieClip mRuntimeMovieClip;
    private Action<MissileVfx> mExplosionCallback;

    public CombatTeamMember AttackTarget { get; set; }
    /// <summary>
    /// Set by the spawner before Initialize; true only for the third missile a target receives.
    /// </summary>
    public bool IsTargetLastMissile = false;

    private void Awake()
    {
        mRuntimeMovieClip = gameObject.AddComponent<RuntimeMovieClip>();
    }

    public void Initialize(MovieClipLibrary aMovieClipLibrary, Action<MissileVfx> aExplosionCallback)
    {
        mExplosionCallback = aExplosionCallback;
        // The x offset is randomized within ±0.4, so missiles fired together do not overlap
        // exactly.
        transform.localPosition = InitialOffset + new Vector3(UnityEngine.Random.Range(-InitialXOffsetRange, InitialXOffsetRange), 0, 0);
        transform.localRotation = Quaternion.Euler(35f, 0f, 0f);

        try
        {
            byte skeletonIndex = aMovieClipLibrary.skeletons.lookup[SkeletonName];
            mRuntimeMovieClip.Init(aMovieClipLibrary, skeletonIndex);
            mRuntimeMovieClip.meshUpdateBounds = false;
            mRuntimeMovieClip.updateWhenOffscreen = false;
            mRuntimeMovieClip.GotoAndPlay(AnimationName);

            // Rises 10 units straight up in local space over 1.5 s before switching to the
            // descent.
            var target = transform.localPosition + new Vector3(0, HeightTarget, 0);
            transform.DOLocalMove(target, AscensionDuration).OnComplete(OnMissileLaunched);
        }
        catch (Exception)
        {
        }
    }

    private void OnMissileLaunched()
    {
        // Reparenting keeps the world position first set below relative to the target, which is
        // where the missile falls.
        transform.SetParent(AttackTarget.transform, false);
        // Starts the descent 10 units above the target and one unit nearer the camera along z,
        // with the sprite turned 180° about z so it points down.
        transform.position = AttackTarget.transform.position + new Vector3(0, HeightTarget, -1);
        transform.localRotation = Quaternion.Euler(35f, 0f, 180f);
        transform.DOMove(AttackTarget.transform.position, DescentDuration).OnComplete(OnMissileLanded);
    }

    private void OnMissileLanded()
    {
        // The owner is responsible for the missile's cleanup; BombBlitzAction destroys it in this
        // callback.
        mExplosionCallback.Invoke(this);
    }
}
