/*
 * Drives a character's movie-clip skin. Initialize builds a child "Animation" object under
 * Renderer with a RuntimeMovieClip loaded from a library asset, and OnUpdate flips it to face the
 * nav-mesh movement direction. The name-based Initialize overloads turn skeleton and skin names
 * into byte ids and end in the byte,byte overload. That overload subscribes to convention
 * pause/resume and registers with UpdateManager; OnLeaveConvention and OnDestroy undo this. Play
 * waits for the end of the frame, then plays an enum's animation names in order, each completion
 * event advancing to the next. The last non-infinite name schedules the caller's callback through
 * TimeModule.
 */
using com.garrarel.conman.character.type;
using com.garrarel.conman.convention.attendee.configuration;
using DG.Tweening;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This method is responsible to control the display of a skin. It has to be on a child of the character
/// The renderer stands as the roo for the different skins
/// </summary>
public class AnimationSystem : MonoBehaviour, IAttendantComponent, IUpdatable {
	/// <summary>
	/// Created on the first play and reused afterwards. Its existing name list is passed to
	/// GetAnimationList and the returned list is stored back.
	/// </summary>
	public AnimationData CurrentAnimationData { get; private set; }

	/// <summary>
	/// Must be assigned before Initialize: the Animation object is parented to it and copies its
	/// layer.
	/// </summary>
	public GameObject Renderer;
	public GameObject MovieClipObject { get; private set; }
	public RuntimeMovieClip RunTimeMovieClip { get; private set; }
	/// <summary>
	/// When false, OnUpdate leaves the flip alone, so a ForceLooking* call stays in effect.
	/// </summary>
	public bool IsFacingDirectionUpdated = true;

	public bool UpdateWhenOffscreen;

	[ReadOnly]
	public string PlayingAnimationName;

	#region Private Member
	private float mTimeScale = 1;
	private NavMeshAgentController mNavMeshAgentController;
	/// <summary>
	/// True only while a TimeModule callback registered by PlayAnimations is pending;
	/// CancelDelayedCallback checks it before touching TimeModule.
	/// </summary>
	private bool mHasDelayedCallback = false;
	private Coroutine mPlayAnimationCoroutine;
	#endregion

	/// <summary>
	/// Looked up on the same GameObject on first access and cached. UpdateLookingDirection depends
	/// on it being present.
	/// </summary>
	private NavMeshAgentController NavMeshAgentController {
		get {
			if (mNavMeshAgentController == null) {
				mNavMeshAgentController = GetComponent<NavMeshAgentController>();
			}

			return mNavMeshAgentController;
		}
	}

	#region MonoBehaviors

	private void OnDestroy () {
		CancelDelayedCallback();

		if (MonoSingleton<ConventionModule>.IsInstantiated) {
			MonoSingleton<ConventionModule>.Instance.ConventionPaused -= OnConventionPaused;
			MonoSingleton<ConventionModule>.Instance.ConventionResumed -= OnConventionResumed;
		}

		if (MonoSingleton<UpdateManager>.IsInstantiated) {
			MonoSingleton<UpdateManager>.Instance.Unregister(this);
		}

		if (RunTimeMovieClip != null) {
			RunTimeMovieClip.Completed -= CompleteAnimationPartCallback;
			RunTimeMovieClip.LoopCompleted -= CompleteAnimationPartCallback;
		}
	}

	#endregion

	#region IUpdatable
	public void OnUpdate () {
		// Unity's overloaded == treats a destroyed component as null, so a late call from the
		// manager after destruction returns here.
		if (this == null) {
			return;
		}

		UpdateLookingDirection();
	}
	#endregion 

	#region Functions

	/// <summary>
	/// This function is in charge of Initialize the Skin system
	/// </summary>
	/// <param name="aLibraryRData">The rdata of the library that has the movement</param>
	public void Initialize (RData aLibraryRData) {
		Initialize(aLibraryRData, 0, 0);
	}

	/// <summary>
	/// This function is in charge of Initialize the Skin system
	/// </summary>
	/// <param name="aLibraryRData">The rdata of the library that has the movement</param>
	/// <param name="aSkinDataId">The Skin Id in the library</param>
	public void Initialize (RData aLibraryRData, byte aSkinDataId) {
		if (aLibraryRData.target == null) {
			return;
		}

		// The asset target's name is used as the skeleton lookup key.
		Initialize(aLibraryRData, aSkinDataId, aLibraryRData.target.name);
	}

	public void Initialize (RData aLibraryRData, AbstractCharacter aCharacter) {
		Initialize(aLibraryRData, aCharacter.skeletonName, aCharacter.skinName);
	}

	public void Initialize (RData aLibraryRData, string aSkeletonLookupName, string aSkinLoopupName) {
		MovieClipAsset lCharacterLibrary = (MovieClipAsset)aLibraryRData.target;

		byte lSkeletonId;

		if (lCharacterLibrary.library.skeletons.lookup.TryGetValue(aSkeletonLookupName, out lSkeletonId)) {
			byte lSkinId;
			// A missing skin name leaves lSkinId at 0, so skin 0 is used. A missing skeleton name
			// makes the call do nothing.
			lCharacterLibrary.library.skeletons.armatures[lSkeletonId].skinLookup.TryGetValue(aSkinLoopupName, out lSkinId);
			Initialize(aLibraryRData, lSkinId, lSkeletonId);
		}
	}

	public void Initialize (RData aLibraryRData, byte aSkinDataId, string aSkeletonLookupName) {
		MovieClipAsset lCharacterLibrary = (MovieClipAsset)aLibraryRData.target;

		byte lSkeletonId;
		if (lCharacterLibrary.library.skeletons.lookup.TryGetValue(aSkeletonLookupName, out lSkeletonId)) {
			Initialize(aLibraryRData, aSkinDataId, lSkeletonId);
		}
	}

	/// <summary>
	/// This function is in charge of Initialize the Skin system
	/// </summary>
	/// <param name="aLibraryRData">The rdata of the library that has the movement</param>
	/// <param name="aSkinDataId">The Skin Id in the library</param>
	/// <param name="aSkeletonDataId">The Animation Id in the library</param>
	public void Initialize (RData aLibraryRData, byte aSkinDataId, byte aSkeletonDataId) {
		MonoSingleton<ConventionModule>.Instance.ConventionPaused += OnConventionPaused;
		MonoSingleton<ConventionModule>.Instance.ConventionResumed += OnConventionResumed;

		MonoSingleton<UpdateManager>.Instance.Register(this);

		// The object of any previous clip is destroyed before the new one is created.
		if (RunTimeMovieClip != null) {
			Destroy(MovieClipObject);
		}
		MovieClipObject = new GameObject("Animation");
		MovieClipObject.transform.SetParent(Renderer.transform, false);
		MovieClipObject.layer = Renderer.layer;
		RunTimeMovieClip = MovieClipObject.AddComponent<RuntimeMovieClip>();

		try {
			RunTimeMovieClip.Init(
			  ((MovieClipAsset)aLibraryRData.target).library,
			  aSkeletonDataId,
			  aSkinDataId,
			  255,
			  0,
			  death: false,
			  lookingRight: true,
			  looping: false);
			RunTimeMovieClip.updateWhenOffscreen = UpdateWhenOffscreen;
			RunTimeMovieClip.meshUpdateBounds = false;
		} catch (Exception) {
			Destroy(RunTimeMovieClip);
			RunTimeMovieClip = null;
		}

		// FlipAnimation does nothing while RunTimeMovieClip is null.
		UpdateLookingDirection();
	}

	public void ForceLookingDirectionToRight () {
		FlipAnimation(false);
	}

	public void ForceLookingDirectionToLeft () {
		FlipAnimation(true);
	}

	public void ForceLookingTowardDirection (Vector3 aTarget) {
		// Compares the x offset with the z offset. For an offset (3,0,1), 3 > 1 faces right. For
		// (0,0,2), 0 > 2 is false and it faces left. Ties also face left.
		if (aTarget.x - transform.position.x > aTarget.z - transform.position.z) {
			ForceLookingDirectionToRight();
		} else {
			ForceLookingDirectionToLeft();
		}
	}

	private void UpdateLookingDirection () {
		if (IsFacingDirectionUpdated) {
			// The clip is flipped, facing left, unless the controller reports moving right.
			FlipAnimation(!NavMeshAgentController.IsMovingRight);
		}
	}

	private void FlipAnimation (bool aIsFlipped) {
		// Writes flipY only when the value changes.
		if (RunTimeMovieClip != null && RunTimeMovieClip.flipY != aIsFlipped) {
			RunTimeMovieClip.flipY = aIsFlipped;
		}
	}

	private void OnConventionPaused () {
		try {
			// If the clip is null, the exception is swallowed and nothing is stored. A second
			// pause in a row stores 0, which the resume check below replaces with 1.
			mTimeScale = RunTimeMovieClip.timeScale;
			RunTimeMovieClip.timeScale = 0;
		} catch (Exception) {

		}
	}

	private void OnConventionResumed () {
		try {
			// Ensure that we properly resume in timeScale
			RunTimeMovieClip.timeScale = mTimeScale > 0 ? mTimeScale : 1;
		} catch (Exception) {

		}
	}
	#endregion

	#region IAttendantComponent

	public void OnEnterConvention (com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration aConfiguration, AttendantController aController = null) {

	}

	public void OnLeaveConvention () {
		CancelDelayedCallback();

		StopAllCoroutines();

		if (MonoSingleton<ConventionModule>.IsInstantiated) {
			MonoSingleton<ConventionModule>.Instance.ConventionPaused -= OnConventionPaused;
			MonoSingleton<ConventionModule>.Instance.ConventionResumed -= OnConventionResumed;
		}

		if (MonoSingleton<UpdateManager>.IsInstantiated) {
			MonoSingleton<UpdateManager>.Instance.Unregister(this);
		}

		if (RunTimeMovieClip == null) {
			return;
		}

		RunTimeMovieClip.Completed -= CompleteAnimationPartCallback;
		RunTimeMovieClip.LoopCompleted -= CompleteAnimationPartCallback;
	}

	public void OnFeaverModeStarted () {
	}

	public void OnFeaverModeEnded () {
	}
	#endregion

	#region Animation
	public void Play (SkinAnimations.EAnimations aAnimation, Action aCallback = null) {
		// When the object is inactive or has no clip, the callback runs synchronously and nothing
		// plays.
		if (!gameObject.activeInHierarchy || RunTimeMovieClip == null) {
			if (aCallback != null) {
				aCallback();
			}
			return;
		}

		// A newer Play replaces a coroutine that has not yet run, and the older request's callback
		// is dropped.
		if (mPlayAnimationCoroutine != null) {
			StopCoroutine(mPlayAnimationCoroutine);
		}

		mPlayAnimationCoroutine = StartCoroutine(PlayCoroutine(aAnimation, aCallback));
	}

	private IEnumerator PlayCoroutine (SkinAnimations.EAnimations aAnimation, Action aCallback = null) {
		// Waiting for the end of the frame means that when Play is called several times in one
		// frame, only the last call plays.
		yield return new WaitForEndOfFrame();

		if (RunTimeMovieClip != null) {
			// Detaches the handlers so that completion of the stopped clip cannot advance the new
			// list.
			RunTimeMovieClip.Completed -= CompleteAnimationPartCallback;
			RunTimeMovieClip.LoopCompleted -= CompleteAnimationPartCallback;
			RunTimeMovieClip.Stop();
		}

		if (CurrentAnimationData == null) {
			CurrentAnimationData = new AnimationData();
		}

		SkinAnimations.AnimationAttribute lAttribute = aAnimation.GetAttributeExt<SkinAnimations.AnimationAttribute>();
		CurrentAnimationData.AnimationNames = lAttribute.GetAnimationList(CurrentAnimationData.AnimationNames);
		CurrentAnimationData.IsInfinite = lAttribute.IsInfiniteLoop;
		CurrentAnimationData.Animation = aAnimation;
		CurrentAnimationData.Callback = aCallback;

		PlayAnimations();
	}

	/// <summary>
	/// Drops the finished name and plays the next one. With [a,b,c], a finishes giving [b,c] and b
	/// plays with handlers re-attached. Then b finishes giving [c], and c either schedules the
	/// callback or plays without one.
	/// </summary>
	void CompleteAnimationPartCallback (MovieClipSkeleton sender) {
		RunTimeMovieClip.Completed -= CompleteAnimationPartCallback;
		RunTimeMovieClip.LoopCompleted -= CompleteAnimationPartCallback;

		if (CurrentAnimationData == null) {
			return;
		}

		if (CurrentAnimationData.AnimationNames.Count <= 0) {
			return;
		}

		CurrentAnimationData.AnimationNames.RemoveAt(0);

		if (CurrentAnimationData.AnimationNames.Count > 0) {
			PlayAnimations();
		}
	}

	void PlayAnimations () {
		CancelDelayedCallback();

		PlayingAnimationName = CurrentAnimationData.AnimationNames[0];
		RunTimeMovieClip.GotoAndPlay(CurrentAnimationData.AnimationNames[0]);

		// Only a single remaining non-infinite name schedules the callback. If the one remaining
		// name is infinite, nothing is scheduled and the callback never runs.
		if (CurrentAnimationData.AnimationNames.Count == 1 && !CurrentAnimationData.IsInfinite) {
			if (CurrentAnimationData.Callback == null) {
				return;
			}
			// For totalTimeMilSec 1000 this gives 1.0 - 0.034 = 0.966 seconds, slightly before the
			// clip ends.
			CurrentAnimationData.Duration = RunTimeMovieClip.totalTimeMilSec / 1000f - 0.034f;

			mHasDelayedCallback = true;
			// Registered with this as owner, so CancelDelayedCallback's
			// CancelAllDelayedCallback(this) removes it.
			MonoSingleton<TimeModule>.Instance.RegisterDelayedCallback(ExecuteDelayedCallback, CurrentAnimationData.Duration, ETimeContext.Convention, this);
		} else if (CurrentAnimationData.AnimationNames.Count > 1) {
			// Both events are used, so a looping clip also advances to the next name.
			RunTimeMovieClip.Completed += CompleteAnimationPartCallback;
			RunTimeMovieClip.LoopCompleted += CompleteAnimationPartCallback;
		}
	}

	private void ExecuteDelayedCallback () {
		mHasDelayedCallback = false;
		if (CurrentAnimationData != null) {
			// The callback stays stored in CurrentAnimationData after it runs.
			CurrentAnimationData.Callback();
		}
	}

	private void CancelDelayedCallback () {
		if (!mHasDelayedCallback) {
			return;
		}

		mHasDelayedCallback = false;
		if (MonoSingleton<TimeModule>.IsInstantiated) {
			// Cancels every delayed callback registered with this component as owner, not only the
			// animation one.
			MonoSingleton<TimeModule>.Instance.CancelAllDelayedCallback(this);
		}
	}

	#endregion
	#region Sub Class
	public class AnimationData {
		public SkinAnimations.EAnimations Animation;
		/// <summary>
		/// Starts with capacity 4. The first entry is always the name currently playing.
		/// </summary>
		public List<String> AnimationNames = new List<string>(4);
		public Action Callback;
		public bool IsInfinite = false;
		/// <summary>
		/// Set only when a callback is scheduled, and otherwise keeps its last value.
		/// </summary>
		public float Duration = 0f;
	}
	#endregion
	public void SetFeatures (string[] aFeatures) {
		try {
			// Any exception, including one from a null clip, is swallowed.
			RunTimeMovieClip.SetFeatures(aFeatures);
		} catch (Exception) {

		}
	}

}
