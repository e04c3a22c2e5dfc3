/*
 * Builds a child container holding a movie clip as soon as the component is added, and schedules
 * the whole object for removal on the general time context. Initialize must then be called with a
 * movie clip library to pick the poison skeleton and start its clip.
 */
using System;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Poison cloud clip that plays "out" once. The object destroys itself after 2.4 s, whether or not
/// the clip has ended.
/// </summary>
public class PoisonCloudsVfx : MonoBehaviour
{
	#region Fields

	private const string ContainerName = "Animation";
	private const string SkeletonName = "vfx/poison";
	private const string OutAnimationName = "out";

	private GameObject mContainer;
	private RuntimeMovieClip mRuntimeMovieClip;

	#endregion // Fields

	#region Methods

	private void Awake()
	{
		mContainer = new GameObject(ContainerName);
		mContainer.transform.SetParent(transform, false);

		mRuntimeMovieClip = mContainer.AddComponent<RuntimeMovieClip>();

		var autoDestroyable = gameObject.AddComponent<AutoDestroyable>();
		autoDestroyable.Duration = 2.4f;
		autoDestroyable.TimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.General);
	}

	public void Initialize(MovieClipLibrary aMovieClipLibrary)
	{
		try
		{
			// If the skeleton name is missing or setup throws, the exception is caught and nothing
			// plays, but the timed removal still happens.
			byte skeletonIndex = aMovieClipLibrary.skeletons.lookup[SkeletonName];
			mRuntimeMovieClip.Init(aMovieClipLibrary, skeletonIndex);
			mRuntimeMovieClip.meshUpdateBounds = false;
			mRuntimeMovieClip.GotoAndPlay(OutAnimationName);
		}
		catch (Exception exception)
		{
		}
	}

	#endregion // Methods
}
