/*
 * Plays a three-part skeleton animation for a combat transition. The "in" clip starts as soon as
 * the movie clip is created and hands over to a looping clip; "out" plays on request. Both Play
 * methods store their callback in one shared field, so the out callback replaces the in callback.
 */
using System;
using BelmeZa;
using UnityEngine;

public class CombatTransition : AbstractTransition
{
	private const string SkeletonName = "vfx_fight_intro";
	private const string InAnimationName = "in";
	private const string LoopAnimationName = "loop";
	private const string OutAnimationName = "out";

	public GameObject AnimationRendererContainer;

	private RuntimeMovieClip mRuntimeMovieClip;

	/// <summary>
	/// Completion callback to call where the animation ends.
	/// </summary>
	private Action<AbstractTransition> mAnimationCallback;

	/// <summary>
	/// Set once the "in" clip ends; PlayInAnimation reads it to call back at once when it is called
	/// late.
	/// </summary>
	private bool mInAnimationCompleted;

	private void Start()
	{
		mRuntimeMovieClip = AnimationRendererContainer.GetComponent<RuntimeMovieClip>();
		// Skeleton setup needs the clip to exist first, so it is deferred to OnCreated.
		mRuntimeMovieClip.WaitForCreation(OnCreated);
	}

	private void OnCreated(RuntimeMovieClip aRuntimeMovieClip)
	{
		// Animation's configuration.
		var skeletonId = (mRuntimeMovieClip as MovieClipSkeleton).library.skeletons.lookup[SkeletonName];
		(mRuntimeMovieClip as MovieClipSkeleton).SetSkeletonDataId(skeletonId);

		(mRuntimeMovieClip as MovieClipSkeleton).Completed += OnInAnimationCompleted;
		(mRuntimeMovieClip as MovieClipSkeleton).GotoAndPlay(InAnimationName, 0.0f, -1.0f, -1, true);
	}

	/// <summary>
	/// This only stores the callback; the "in" clip was already started in OnCreated. If it
	/// finished before this is called, the callback is invoked immediately.
	/// </summary>
	public override void PlayInAnimation(Action<AbstractTransition> aCompletionCallback)
	{
		mAnimationCallback = aCompletionCallback;
		if (mInAnimationCompleted && aCompletionCallback != null)
			aCompletionCallback(this);
	}

	public override void PlayOutAnimation(Action<AbstractTransition> aCompletionCallback)
	{
		// Replaces the in callback, and the in handler is removed below, so an in callback still
		// pending is never called.
		mAnimationCallback = aCompletionCallback;

		// Animation's configuration.
		(mRuntimeMovieClip as MovieClipSkeleton).Completed -= OnInAnimationCompleted;
		(mRuntimeMovieClip as MovieClipSkeleton).Completed += OnOutAnimationCompleted;
		(mRuntimeMovieClip as MovieClipSkeleton).GotoAndPlay(OutAnimationName, 0.0f, -1.0f, -1, true);
	}

	private void OnInAnimationCompleted(MovieClipSkeleton aMovieClip)
	{
		(mRuntimeMovieClip as MovieClipSkeleton).Completed -= OnInAnimationCompleted;
		(mRuntimeMovieClip as MovieClipSkeleton).GotoAndPlay(LoopAnimationName, 0.0f, -1.0f, -1, true);
		mInAnimationCompleted = true;
		// Null when PlayInAnimation has not been called yet; the flag above then covers that later
		// call.
		if (mAnimationCallback != null)
			mAnimationCallback(this);
	}

	private void OnOutAnimationCompleted(MovieClipSkeleton aMovieClip)
	{
		mAnimationCallback(this);
	}
}
