/*
 * Animates an office character. Start picks one random container, activates it and registers with
 * UpdateManager, whose OnUpdate drives a small state machine. In None it waits until the container
 * has a RuntimeMovieClip, then plays Idle for a random time, then a random entry of AnimationList.
 * Infinite-loop animations end by timer after LoopTime, finite ones return to Idle through a clip
 * completion event, and multi-part animations play their names one after another. Each play waits
 * for end of frame, stops the clip and starts the first name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

public class OfficeWrayController : MonoBehaviour, IUpdatable
{	
	public float MinimumIdleTime;
	public float MaximumIdleTime;
	public float LoopTime;
	public List<GameObject> ContainerList;
	
    private static readonly List<SkinAnimations.EAnimations> AnimationList = new List<SkinAnimations.EAnimations>
	{
		SkinAnimations.EAnimations.WrayAppleBank,
		SkinAnimations.EAnimations.WrayBankGems,
		SkinAnimations.EAnimations.WrayGeneric02,
		SkinAnimations.EAnimations.Wray_LookAtPhone,
		SkinAnimations.EAnimations.Wray_BrushFur,
		SkinAnimations.EAnimations.Wray_WiggleEars,
		SkinAnimations.EAnimations.Wray_DanceYay,
		SkinAnimations.EAnimations.Wray_TakeACandyFromBag,
	};
	
	private EState mState;
	
	private GameObject mContainer;
	private RuntimeMovieClip mMovieClip;
	private Coroutine mPlayCoroutine;
	private AnimationData mAnimation;
	
	private TimeContext mTimeContext;
	/// <summary>
	/// Countdown until the Idle or Infinite state moves on; the Finite state does not use it.
	/// </summary>
	private float mNextAnimChange;

	private void Start()
	{
		mContainer = ContainerList.Random();
		mContainer.SetActive(true);
		
		mTimeContext = MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.General);

		MonoSingleton<UpdateManager>.Instance.Register(this);
    }

    private void OnDestroy()
	{
		if (mPlayCoroutine != null)
			StopCoroutine(mPlayCoroutine);
		
		// The manager may already be gone during teardown, so unregister only while it still
		// exists.
		if (MonoSingleton<UpdateManager>.IsInstantiated)
			MonoSingleton<UpdateManager>.Instance.Unregister(this);
    }

    public void OnUpdate()
	{
		// Finite has no case here: it ends only when the completion callback plays Idle.
		switch (mState)
		{
			case EState.None:
			{
				if (SetupMovieClip())
					PlayIdle();
				break;
			}

			case EState.Idle:
			{
				if (CheckAnimProgress())
					PlayRandom();
				break;
			}

			case EState.Infinite:
			{
				if (CheckAnimProgress())
				{
					// The applause loop is closed with its out animation; other infinite loops go
					// back to Idle.
					if (mAnimation.Animation == SkinAnimations.EAnimations.WrayApplauseInLoop)
						PlayApplauseOut();
					else
						PlayIdle();
				}
				break;
			}
		}
	}

	private bool SetupMovieClip()
	{
		mMovieClip = mContainer.GetComponent<RuntimeMovieClip>();
		return mMovieClip != null;
	}
	
	private bool CheckAnimProgress()
	{
		mNextAnimChange -= mTimeContext.DeltaTime;
		return mNextAnimChange <= 0;
	}

	private void PlayIdle()
	{
		StartPlayCoroutine(SkinAnimations.EAnimations.Idle);
	}

	private void PlayRandom()
	{
		StartPlayCoroutine(AnimationList.Random());
	}

	private void PlayApplauseOut()
	{
		StartPlayCoroutine(SkinAnimations.EAnimations.WrayApplauseOut);
	}
	
	private void StartPlayCoroutine(SkinAnimations.EAnimations aAnimation)
	{
		SkinAnimations.AnimationAttribute animationAtt = aAnimation.GetAttributeExt<SkinAnimations.AnimationAttribute>();

		System.Action callback = null;
		if (aAnimation == SkinAnimations.EAnimations.Idle)
		{
			mState = EState.Idle;
			// Random idle length, e.g. limits 3 and 8 give any time from 3 to 8.
			mNextAnimChange = UnityEngine.Random.Range(MinimumIdleTime, MaximumIdleTime);
		}
		else if (animationAtt.IsInfiniteLoop)
		{
			mState = EState.Infinite;
			mNextAnimChange = LoopTime;
		}
		else
		{
			mState = EState.Finite;
			// Finite animations return to Idle when the clip reports completion.
			callback = PlayIdle;
		}
		
		// Loop of short.MaxValue marks an infinite animation, so a single-name infinite animation
		// gets no completion handler and is ended by the timer.
		mAnimation = new AnimationData
		{
			Loop = (short) (animationAtt.IsInfiniteLoop ? short.MaxValue : 0),
			Animation = aAnimation,
			Callback = callback
		};
        
		animationAtt.GetAnimationList(mAnimation.AnimationNameList);
        
		// Only one play coroutine runs at a time; a newer request replaces a pending one.
		if (mPlayCoroutine != null)
			StopCoroutine(mPlayCoroutine);
		
		mPlayCoroutine = StartCoroutine(PlayCoroutine());
	}
	
	private IEnumerator PlayCoroutine()
	{
		// Waits for end of frame before stopping the clip and switching animation.
		yield return new WaitForEndOfFrame();
		
		mMovieClip.Stop();
		PlayAnimation();
	}
	
	private void PlayAnimation()
	{
		mMovieClip.GotoAndPlay(mAnimation.AnimationNameList[0]);
        
		// A single finite name reports completion once; several names advance part by part through
		// CompleteAnimationPartCallback.
		if (mAnimation.AnimationNameList.Count == 1 && mAnimation.Loop < short.MaxValue)
		{
			mMovieClip.Completed += CompleteAnimationCallback;
			mMovieClip.LoopCompleted += CompleteAnimationCallback;
		}
		else if (mAnimation.AnimationNameList.Count > 1)
		{
			mMovieClip.Completed += CompleteAnimationPartCallback;
			mMovieClip.LoopCompleted += CompleteAnimationPartCallback;
		}
	}
	
	private void CompleteAnimationCallback(MovieClipSkeleton sender)
	{
		// Handlers unsubscribe first so each completion fires the callback only once.
		mMovieClip.Completed -= CompleteAnimationCallback;
		mMovieClip.LoopCompleted -= CompleteAnimationCallback;
        
		if (mAnimation.Callback != null)
			mAnimation.Callback();
	}
	
	private void CompleteAnimationPartCallback(MovieClipSkeleton sender)
	{
		mMovieClip.Completed -= CompleteAnimationPartCallback;
		mMovieClip.LoopCompleted -= CompleteAnimationPartCallback;
		
		if (mAnimation.AnimationNameList.Count <= 0)
			return;
        
		// Drops the part that just finished and plays the next; once the list is empty nothing
		// more is started here.
		mAnimation.AnimationNameList.RemoveAt(0);
        
		if (mAnimation.AnimationNameList.Count > 0)
			PlayAnimation();
	}
	
	private class AnimationData
	{
		/// <summary>
		/// Filled by GetAnimationList and consumed from the front as parts finish.
		/// </summary>
		public readonly List<string> AnimationNameList = new List<string>(4);
		public SkinAnimations.EAnimations Animation;
		public System.Action Callback;
		/// <summary>
		/// The default -1 is replaced by 0 or short.MaxValue when StartPlayCoroutine builds the
		/// data.
		/// </summary>
		public short Loop = -1;
	}
	
	private enum EState
    {
		None,
		Idle,
		Finite,
		Infinite,
	}
}
