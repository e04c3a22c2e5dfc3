/*
 * Plays a defense shield effect on a RuntimeMovieClip that Awake adds to this object. The clip
 * uses the skeleton and skin named in the inspector, taken from the Library asset. The two "in"
 * methods start an entry animation and attach a one-shot Completed handler that switches to the
 * matching looping label. The "out" methods detach the pending handlers before starting the exit
 * animation, so a later completion cannot replace the exit with a loop.
 */
using BelmeZa;
using UnityEngine;

public class DefenseShieldVfx : MonoBehaviour
{
	public RData Library;
	public string SkeletonName;
	public string SkinName;

	private RuntimeMovieClip mMovieClip;

	// Use this for initialization
	protected void Awake()
	{
		mMovieClip = gameObject.AddComponent<RuntimeMovieClip>();
		mMovieClip.updateWhenOffscreen = true;

		MovieClipAsset asset = (MovieClipAsset)Library.target;

		// SkeletonName and SkinName must match entries in the asset's lookup tables.
		byte skeletonIndex = asset.library.skeletons.lookup[SkeletonName];
		byte skinIndex = asset.library.skeletons.armatures[skeletonIndex].skinLookup[SkinName];

		mMovieClip.Init(asset.library, skeletonIndex, skinIndex, byte.MaxValue, 0, false, true, false, float.NaN, -1,
		                true, 0, true, true);
	}

	public void PlayInAnimation()
	{
		mMovieClip.GotoAndPlay("shield/wait/in");
		// At most one handler is attached; the handler detaches itself after the first completion.
		mMovieClip.Completed -= OnInAnimationComplete;
		mMovieClip.Completed += OnInAnimationComplete;
	}

	public void PlayOutAnimation()
	{
		// Drops a pending wait/in handler, so the wait loop cannot follow the out animation.
		mMovieClip.Completed -= OnInAnimationComplete;
		mMovieClip.GotoAndPlay("shield/out");
	}

	public void PlayActivateInAnimation()
	{
		mMovieClip.GotoAndPlay("shield/activate/in");
		// Same single-handler pattern as PlayInAnimation, for the activate sequence.
		mMovieClip.Completed -= OnActivateInAnimationComplete;
		mMovieClip.Completed += OnActivateInAnimationComplete;
	}

	public void PlayActivateOutAnimation()
	{
		// Drops both pending handlers, since either entry animation may still be waiting to switch
		// to its loop.
		mMovieClip.Completed -= OnInAnimationComplete;
		mMovieClip.Completed -= OnActivateInAnimationComplete;
		mMovieClip.GotoAndPlay("shield/activate/out");
	}

	private void OnInAnimationComplete(MovieClipSkeleton aSkeleton)
	{
		mMovieClip.Completed -= OnInAnimationComplete;

		mMovieClip.GotoAndPlay("shield/wait/loop", 0f, -1, -1, true);
	}

	private void OnActivateInAnimationComplete(MovieClipSkeleton aSkeleton)
	{
		mMovieClip.Completed -= OnActivateInAnimationComplete;

		mMovieClip.GotoAndPlay("shield/activate/loop", 0f, -1, -1, true);
	}

	protected void OnDestroy()
	{
		// The null check covers destruction before Awake ran.
		if(mMovieClip == null)
		{
			return;
		}

		mMovieClip.Completed -= OnInAnimationComplete;
		mMovieClip.Completed -= OnActivateInAnimationComplete;
	}
}
