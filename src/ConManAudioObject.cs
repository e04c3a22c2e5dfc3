using System;
using BelmeZa;
using UnityEngine;

/// <summary>
/// One sound played by ConManAudioManager: an AudioSource on its own game object. Its heard
/// volume is its own volume times its fade, its bank's category volume and the master volume.
/// When the sound has ended (not paused) the complete callback runs and the object goes away.
/// </summary>
public class ConManAudioObject : MonoBehaviour, IAudioObject
{
	private ConManAudioManager mManager;
	private ConManSoundBank mBank;
	private AudioSource mSource;

	private double mStartDspTime;
	private float mVolume = 1f;

	private float mFade = 1f;
	private float mFadeFrom;
	private float mFadeTo = 1f;
	private float mFadeDuration;
	private float mFadeElapsed;
	private bool mIsFading;
	private bool mIsPausingAfterFade;

	private bool mIsPaused;
	private bool mIsEnded;

	private Action<IAudioObject> mPlayingCompleteCallback;

	public string SoundName { get; private set; }

	public bool StopAfterFadeOut { get; set; }

	public float Volume
	{
		get { return mVolume; }
		set { mVolume = value; ApplyVolume(); }
	}

	/// <summary>
	/// Starts aClip of aBank at the audio time aDspTime, aStartTime seconds into the clip.
	/// </summary>
	public void Play(ConManAudioManager aManager, ConManSoundBank aBank, AudioClip aClip, float aVolume, double aDspTime, float aStartTime, bool aIsLooping, float aPitch)
	{
		mManager = aManager;
		mBank = aBank;
		SoundName = aClip.name;
		mVolume = aVolume;
		mStartDspTime = aDspTime;

		mSource = gameObject.AddComponent<AudioSource>();
		mSource.clip = aClip;
		mSource.loop = aIsLooping;
		mSource.pitch = aPitch;
		ApplyVolume();
		mSource.PlayScheduled(aDspTime);
		if (aStartTime > 0f)
		{
			mSource.time = aStartTime;
		}
	}

	public bool IsFrom(ConManSoundBank aBank)
	{
		return mBank == aBank;
	}

	public void SetPlayingCompleteCallback(Action<IAudioObject> aCallback)
	{
		mPlayingCompleteCallback = aCallback;
	}

	#region Pause

	public void Pause()
	{
		Pause(0f);
	}

	public void Pause(float aFadeOut)
	{
		if (mIsEnded || mIsPaused)
		{
			return;
		}

		if (aFadeOut > 0f)
		{
			StartFade(0f, aFadeOut);
			mIsPausingAfterFade = true;
			return;
		}

		mIsPaused = true;
		mSource.Pause();
	}

	public void UnPause()
	{
		UnPause(0f);
	}

	public void UnPause(float aFadeIn)
	{
		if (mIsEnded)
		{
			return;
		}

		mIsPausingAfterFade = false;
		if (mIsPaused)
		{
			mIsPaused = false;
			mSource.UnPause();
		}

		if (aFadeIn > 0f)
		{
			mFade = 0f;
			StartFade(1f, aFadeIn);
		}
		else
		{
			mIsFading = false;
			mFade = 1f;
			ApplyVolume();
		}
	}

	/// <summary>
	/// True while paused, or (with aIncludeFadeOut) while fading out towards a pause.
	/// </summary>
	public bool IsPaused(bool aIncludeFadeOut = true)
	{
		return mIsPaused || (aIncludeFadeOut && mIsPausingAfterFade);
	}

	#endregion

	/// <summary>
	/// True until the sound has ended or was stopped; a paused or not yet started sound is playing.
	/// </summary>
	public bool IsPlaying()
	{
		if (mIsEnded || mSource == null)
		{
			return false;
		}
		return mIsPaused || mSource.isPlaying || AudioSettings.dspTime < mStartDspTime;
	}

	public void FadeIn(float aDuration)
	{
		mFade = 0f;
		StartFade(1f, aDuration);
	}

	public void FadeOut(float aDuration)
	{
		StartFade(0f, aDuration);
	}

	public void StopScheduled(double aDspTime)
	{
		mSource.SetScheduledEndTime(aDspTime);
	}

	/// <summary>
	/// Stops the sound now.
	/// </summary>
	public void Dispose()
	{
		End();
	}

	#region Unity

	protected void Update()
	{
		if (mIsEnded || mSource == null)
		{
			return;
		}

		// A sound whose bank was unloaded has nothing left to play.
		if (mBank == null)
		{
			End();
			return;
		}

		if (mIsFading)
		{
			mFadeElapsed += Time.unscaledDeltaTime;
			float lProgress = mFadeDuration > 0f ? Mathf.Clamp01(mFadeElapsed / mFadeDuration) : 1f;
			mFade = Mathf.Lerp(mFadeFrom, mFadeTo, lProgress);

			if (lProgress >= 1f)
			{
				mIsFading = false;
				if (mFadeTo <= 0f && mIsPausingAfterFade)
				{
					mIsPausingAfterFade = false;
					mIsPaused = true;
					mSource.Pause();
				}
				else if (mFadeTo <= 0f && StopAfterFadeOut)
				{
					End();
					return;
				}
			}
		}

		ApplyVolume();

		if (!mIsPaused && AudioSettings.dspTime >= mStartDspTime && !mSource.isPlaying)
		{
			End();
		}
	}

	#endregion

	private void StartFade(float aTarget, float aDuration)
	{
		mFadeFrom = mFade;
		mFadeTo = aTarget;
		mFadeDuration = aDuration;
		mFadeElapsed = 0f;
		mIsFading = true;
	}

	private void ApplyVolume()
	{
		if (mSource == null)
		{
			return;
		}

		float lBankVolume = mBank != null ? mBank.Volume : 0f;
		float lMasterVolume = mManager != null ? mManager.GetMasterVolume() : 1f;
		mSource.volume = mVolume * mFade * lBankVolume * lMasterVolume;
	}

	private void End()
	{
		if (mIsEnded)
		{
			return;
		}

		mIsEnded = true;
		if (mSource != null)
		{
			mSource.Stop();
		}

		if (mManager != null)
		{
			mManager.OnAudioObjectEnded(this);
		}
		if (mPlayingCompleteCallback != null)
		{
			mPlayingCompleteCallback(this);
		}

		Destroy(gameObject);
	}
}
