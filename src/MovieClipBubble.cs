/*
 * Bubble that plays the movie clip's "out" animation and ends itself when the clip completes or
 * finishes a loop. The handlers are attached on each play and removed on the first completion or
 * on destroy.
 */
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(MovieClip))]

public class MovieClipBubble : AbstractBubble
{
    private const string ANIMATION_NAME = "out";
    private RuntimeMovieClip mMovieClip;

    private void Start()
    {
        // This is set in Start, so PlayAnimation must not run before Start.
        mMovieClip = gameObject.GetComponent<RuntimeMovieClip>();
    }

    private void OnDestroy()
    {
        if (mMovieClip != null)
        {
            mMovieClip.Completed -= OnAnimationCompleted;
            mMovieClip.LoopCompleted -= OnAnimationCompleted;
        }
    }

    public override void PlayAnimation()
    {
        base.PlayAnimation();

        mMovieClip.Completed += OnAnimationCompleted;
        mMovieClip.LoopCompleted += OnAnimationCompleted;
        mMovieClip.GotoAndPlay(ANIMATION_NAME);
    }

    private void OnAnimationCompleted(MovieClipSkeleton aTarget)
    {
        mMovieClip.Completed -= OnAnimationCompleted;
        mMovieClip.LoopCompleted -= OnAnimationCompleted;

        EndAnimation();
    }
}
