/*
 * Shows a looping choke animation that grows in when initialized and shrinks out before destroying
 * itself. Awake, which runs as soon as the component is added, builds a child container at zero
 * scale with a movie clip on it. Initialize loads the skeleton and scales the container up to 2
 * over 1 s; Fade scales it back to zero and then stops the clip and destroys the whole object.
 */
using DG.Tweening;
using BelmeZa;
using System;
using UnityEngine;

public class MindChokeVfx : MonoBehaviour, ICombatEffectVfx
{
    private const string ContainerName = "Animation";
    private const string SkeletonName = "vfx/choke";
    private const string LoopAnimationName = "loop";
    private const float MaximumScale = 2f;
    private const float TweenDuration = 1f;

    private GameObject mContainer;
    private RuntimeMovieClip mRuntimeMovieClip;

    private void Awake()
    {
        mContainer = new GameObject(ContainerName);
        mContainer.transform.SetParent(transform, false);
        // Starting at zero scale keeps the effect invisible until Initialize tweens it up.
        mContainer.transform.localScale = Vector3.zero;

        mRuntimeMovieClip = mContainer.AddComponent<RuntimeMovieClip>();
    }

    public void Initialize(MovieClipLibrary aMovieClipLibrary)
    {
        // Raises the effect one unit above its parent's origin.
        transform.localPosition = Vector3.up;

        try
        {
            // The skeleton index comes from the library's lookup by name; any exception here is
            // swallowed and the container stays at zero scale.
            byte skeletonIndex = aMovieClipLibrary.skeletons.lookup[SkeletonName];
            mRuntimeMovieClip.Init(aMovieClipLibrary, skeletonIndex);
            mRuntimeMovieClip.meshUpdateBounds = false;
            mRuntimeMovieClip.GotoAndPlay(LoopAnimationName);

            mContainer.transform.DOScale(Vector3.one * MaximumScale, TweenDuration);
        }
        catch (Exception)
        {
        }
    }

    public void Fade()
    {
        // Scales the child container, not this object, so the position set in Initialize is kept
        // while it shrinks.
        mContainer.transform.DOScale(Vector3.zero, TweenDuration).OnComplete(OnVfxFaded);
    }

    private void OnVfxFaded()
    {
        mRuntimeMovieClip.Stop();
        GameObject.Destroy(gameObject);
    }
}
