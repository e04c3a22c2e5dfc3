/*
 * Spike visual for Thorns, made of two layered movie clips. Awake builds an "over" container at z
 * -0.5 and an "under" container at z +0.5, both tilted 35° about x, and adds a RuntimeMovieClip to
 * each. It also adds an AutoDestroyable that removes the object 1.9 s later on the General time
 * context. Initialize must follow AddComponent. It binds each clip to its spikes skeleton in the
 * given library and plays the "out" animation.
 */
using System;
using BelmeZa;
using UnityEngine;

public class ThornsVfx : MonoBehaviour
{
	#region Fields

	private const string ContainerOverName = "AnimationOver";
	private const string ContainerUnderName = "AnimationUnder";
	private const string SkeletonOverName = "vfx/spikes_over";
	private const string SkeletonUnderName = "vfx/spikes_under";
	private const string AnimationName = "out";
	private const float TimeBeforeDestruction = 1.9f;

	private GameObject mOverContainer;
	private GameObject mUnderContainer;
	private RuntimeMovieClip mOverRuntimeMovieClip;
	private RuntimeMovieClip mUnderRuntimeMovieClip;

	#endregion // Fields

	#region Methods

	private void Awake()
	{
		mOverContainer = new GameObject(ContainerOverName);
		mOverContainer.transform.SetParent(transform, false);
		// The opposite z offsets split the two layers in depth, one on each side of the target's
		// origin.
		mOverContainer.transform.localPosition = new Vector3(0.0f, 0.0f, -0.5f);
		mOverContainer.transform.localRotation = Quaternion.Euler(35.0f, 0.0f, 0.0f);

		mUnderContainer = new GameObject(ContainerUnderName);
		mUnderContainer.transform.SetParent(transform, false);
		mUnderContainer.transform.localPosition = new Vector3(0.0f, 0.0f, 0.5f);
		mUnderContainer.transform.localRotation = Quaternion.Euler(35.0f, 0.0f, 0.0f);

		mOverRuntimeMovieClip = mOverContainer.AddComponent<RuntimeMovieClip>();
		mUnderRuntimeMovieClip = mUnderContainer.AddComponent<RuntimeMovieClip>();

		var autoDestroyable = gameObject.AddComponent<AutoDestroyable>();
		autoDestroyable.Duration = TimeBeforeDestruction;
		// The countdown runs on the General time context, so the 1.9 s follows that context's
		// clock.
		autoDestroyable.TimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.General);
	}

	public void Initialize(MovieClipLibrary aMovieClipLibrary)
	{
		try
		{
			// Any exception in this block, such as from the skeleton lookup, ends setup at that
			// point. Clips already started keep playing, and the object is still removed by
			// AutoDestroyable.
			byte skeletonIndex = aMovieClipLibrary.skeletons.lookup[SkeletonOverName];
			mOverRuntimeMovieClip.Init(aMovieClipLibrary, skeletonIndex);
			// Turns off mesh bound updates on each clip after Init.
			mOverRuntimeMovieClip.meshUpdateBounds = false;
			mOverRuntimeMovieClip.GotoAndPlay(AnimationName);

			skeletonIndex = aMovieClipLibrary.skeletons.lookup[SkeletonUnderName];
			mUnderRuntimeMovieClip.Init(aMovieClipLibrary, skeletonIndex);
			mUnderRuntimeMovieClip.meshUpdateBounds = false;
			mUnderRuntimeMovieClip.GotoAndPlay(AnimationName);
		}
		catch (Exception exception)
		{
		}
	}

	#endregion // Methods
}
