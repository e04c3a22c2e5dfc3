/*
 * Drives every RuntimeMovieClip under this object together through ready, select and target
 * animations. Start collects the clips once. Each Play method sends all clips to an "in" label and
 * subscribes a handler to the first clip's Completed event, and that handler moves every clip to
 * the matching looping label. The first clip's completion alone decides when all clips switch to
 * their loop. PlayReadyLoopAnimation skips the entry and starts the ready loop at once.
 */
using BelmeZa;
using UnityEngine;

public class CombatActorBaseVfx : MonoBehaviour
{
	private RuntimeMovieClip[] mMovieClipList;

	// Use this for initialization
	protected void Start()
	{
		// The Play methods and OnDestroy index element 0, so this object needs at least one
		// RuntimeMovieClip child, and Start must run before any Play call.
		mMovieClipList = GetComponentsInChildren<RuntimeMovieClip>();

		for (var index = 0 ; index < mMovieClipList.Length ; ++index)
		{
			// Lets the clips keep updating while they are not visible.
			mMovieClipList[index].updateWhenOffscreen = true;
		}
	}

	public void PlayReadyAnimation()
	{
		for (var index = 0 ; index < mMovieClipList.Length ; ++index)
		{
			mMovieClipList[index].GotoAndPlay("ready/in");
		}

		mMovieClipList[0].Completed += OnReadyAnimationComplete;
	}

	public void PlayReadyLoopAnimation()
	{
		OnReadyAnimationComplete(null);
	}

	public void PlaySelectAnimation()
	{
		mMovieClipList[0].Completed -= OnReadyAnimationComplete;

		for (var index = 0 ; index < mMovieClipList.Length ; ++index)
		{
			mMovieClipList[index].GotoAndPlay("select/in");
		}

		mMovieClipList[0].Completed += OnSelectAnimationComplete;
	}

	public void PlayTargetAnimation()
	{
		// Removing before adding stops repeated calls from stacking a second handler.
		mMovieClipList[0].Completed -= OnTargetAnimationComplete;

		for (var index = 0 ; index < mMovieClipList.Length ; ++index)
		{
			mMovieClipList[index].GotoAndPlay("target/in");
		}

		mMovieClipList[0].Completed += OnTargetAnimationComplete;
	}

	private void OnReadyAnimationComplete(MovieClipSkeleton aSkeleton)
	{
		mMovieClipList[0].Completed -= OnSelectAnimationComplete;

		for (var index = 0 ; index < mMovieClipList.Length ; ++index)
		{
			mMovieClipList[index].GotoAndPlay("ready/loop", 0f, -1, -1, true);
		}
	}

	private void OnSelectAnimationComplete(MovieClipSkeleton aSkeleton)
	{
		mMovieClipList[0].Completed -= OnSelectAnimationComplete;

		for (var index = 0 ; index < mMovieClipList.Length ; ++index)
		{
			mMovieClipList[index].GotoAndPlay("select/loop", 0f, -1, -1, true);
		}
	}

	private void OnTargetAnimationComplete(MovieClipSkeleton aSkeleton)
	{
		mMovieClipList[0].Completed -= OnTargetAnimationComplete;

		for (var index = 0 ; index < mMovieClipList.Length ; ++index)
		{
			mMovieClipList[index].GotoAndPlay("target/loop", 0f, -1, -1, true);
		}
	}

	/// <summary>
	/// The null check covers destruction before Start ran; otherwise all three handlers are
	/// detached from the first clip.
	/// </summary>
	protected void OnDestroy()
	{
		if(mMovieClipList == null)
		{
			return;
		}

		mMovieClipList[0].Completed -= OnReadyAnimationComplete;
		mMovieClipList[0].Completed -= OnSelectAnimationComplete;
		mMovieClipList[0].Completed -= OnTargetAnimationComplete;
	}
}
