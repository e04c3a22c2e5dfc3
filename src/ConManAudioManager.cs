using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// The game's audio manager: sound banks (ConManSoundBank prefabs, loaded by the base class into
/// the categories of ESoundCategory) give the clips by name. One music plays at a time, looped;
/// sounds, effects and voice overs play once. Each plays as a ConManAudioObject under this object
/// (or the parent given).
/// </summary>
public class ConManAudioManager : AbstractAudioManager<ConManSoundBank>
{
	/// <summary>
	/// How much lower than recorded a voice over may be pitched by default (picked at random).
	/// </summary>
	private const float DefaultVoiceOverPitchMin = 0.1f;

	private float mMasterVolume = 1f;

	private ConManAudioObject mMusic;

	private readonly List<ConManAudioObject> mSoundList = new List<ConManAudioObject>();

	private readonly List<ConManAudioObject> mVoiceOverList = new List<ConManAudioObject>();

	/// <summary>
	/// The audio manager, made on first use (kept across scenes) when there is none.
	/// </summary>
	public static new ConManAudioManager Instance
	{
		get
		{
			ConManAudioManager lInstance = MonoSingleton<AudioManager>.Instance as ConManAudioManager;
			if (lInstance == null && !MonoSingleton<AudioManager>.IsInstantiated)
			{
				lInstance = new GameObject(typeof(ConManAudioManager).Name).AddComponent<ConManAudioManager>();
				DontDestroyOnLoad(lInstance.gameObject);
			}
			return lInstance;
		}
	}

	protected override void Init()
	{
		// Banks are loaded into the category named by their ESoundCategory.
		foreach (ESoundCategory lCategory in Enum.GetValues(typeof(ESoundCategory)))
		{
			if (!m_Categories.Contains(lCategory.ToString()))
			{
				m_Categories.Add(lCategory.ToString());
			}
		}
		base.Init();
	}

	#region Game

	public IAudioObject PlaySFX(string aSoundName, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
	{
		return PlaySound(aSoundName, aVolume, aDelay, aStartTime);
	}

	/// <summary>
	/// Plays a voice over, pitched down at random by up to pitchMin (0 plays it as recorded).
	/// </summary>
	public IAudioObject PlayVoiceOver(string aSoundName, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f, float pitchMin = DefaultVoiceOverPitchMin)
	{
		float lPitch = 1f - UnityEngine.Random.Range(0f, pitchMin);
		ConManAudioObject lVoiceOver = Play(aSoundName, null, Vector3.zero, aVolume, AudioSettings.dspTime + aDelay, aStartTime, false, lPitch);
		if (lVoiceOver != null)
		{
			mSoundList.Add(lVoiceOver);
			mVoiceOverList.Add(lVoiceOver);
		}
		return lVoiceOver;
	}

	public bool IsVoiceOverPlaying(string aSoundName)
	{
		return mVoiceOverList.Exists(aVoiceOver => aVoiceOver.SoundName == aSoundName && aVoiceOver.IsPlaying());
	}

	/// <summary>
	/// Plays that music unless it is already the one playing.
	/// </summary>
	public void UpdateConventionMusic(string aMusicName)
	{
		if (mMusic != null && mMusic.SoundName == aMusicName && mMusic.IsPlaying())
		{
			return;
		}
		PlayMusic(aMusicName);
	}

	public void SetMusicVolume(float aVolume)
	{
		SetCategoryVolume(ESoundCategory.Music.ToString(), aVolume);
	}

	public void SetSfxVolume(float aVolume)
	{
		SetCategoryVolume(ESoundCategory.Sfx.ToString(), aVolume);
	}

	#endregion

	#region Volume

	public override void SetMasterVolume(float aVolume)
	{
		mMasterVolume = aVolume;
	}

	public override float GetMasterVolume()
	{
		return mMasterVolume;
	}

	protected override ConManSoundBank GetSoundBankComponent(GameObject aGameObject)
	{
		return aGameObject.GetComponent<ConManSoundBank>();
	}

	protected override void SetSoundBankVolume(ConManSoundBank aSoundBank, float volume)
	{
		aSoundBank.Volume = volume;
	}

	#endregion

	#region Music

	public override bool IsMusicPaused
	{
		get { return mMusic != null && mMusic.IsPaused(); }
	}

	public override IAudioObject PlayMusic(string aSoundName, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
	{
		return PlayMusic(aSoundName, Vector3.zero, null, aVolume, aDelay, aStartTime);
	}

	public override IAudioObject PlayMusic(string aSoundName, Transform aParent, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
	{
		return PlayMusic(aSoundName, Vector3.zero, aParent, aVolume, aDelay, aStartTime);
	}

	/// <summary>
	/// The music playing before stops at once.
	/// </summary>
	public override IAudioObject PlayMusic(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
	{
		if (mMusic != null)
		{
			mMusic.Dispose();
		}
		mMusic = Play(aSoundName, aParent, aWorldPosition, aVolume, AudioSettings.dspTime + aDelay, aStartTime, true, 1f);
		return mMusic;
	}

	public override bool PauseMusic(float aFadeOut = 0f)
	{
		if (mMusic == null)
		{
			return false;
		}
		mMusic.Pause(aFadeOut);
		return true;
	}

	public override bool UnPauseMusic(float aFadeIn = 0f)
	{
		if (mMusic == null)
		{
			return false;
		}
		mMusic.UnPause(aFadeIn);
		return true;
	}

	public override bool StopMusic(float aFadeOut = 0f)
	{
		if (mMusic == null)
		{
			return false;
		}
		Stop(mMusic, aFadeOut);
		return true;
	}

	#endregion

	#region Sounds

	public override IAudioObject PlaySound(string aSoundName, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
	{
		return PlaySound(aSoundName, Vector3.zero, null, aVolume, aDelay, aStartTime);
	}

	public override IAudioObject PlaySound(string aSoundName, Transform aParent, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
	{
		return PlaySound(aSoundName, Vector3.zero, aParent, aVolume, aDelay, aStartTime);
	}

	public override IAudioObject PlaySound(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1f, float aDelay = 0f, float aStartTime = 0f)
	{
		return Track(Play(aSoundName, aParent, aWorldPosition, aVolume, AudioSettings.dspTime + aDelay, aStartTime, false, 1f));
	}

	/// <summary>
	/// Starts a looped sound at the audio time aDspTime.
	/// </summary>
	public override IAudioObject PlaySoundScheduled(string aSoundName, double aDspTime, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1f, float aStartTime = 0f)
	{
		return Track(Play(aSoundName, aParent, aWorldPosition, aVolume, aDspTime, aStartTime, true, 1f));
	}

	public override void PauseSound(string aSoundName, float aFadeOut = 0f)
	{
		ForEachSound(aSound => aSound.SoundName == aSoundName, aSound => aSound.Pause(aFadeOut));
	}

	public override void UnPauseSound(string aSoundName, float aFadeIn = 0f)
	{
		ForEachSound(aSound => aSound.SoundName == aSoundName, aSound => aSound.UnPause(aFadeIn));
	}

	public override bool StopSound(string aSoundName)
	{
		return StopSound(aSoundName, 0f);
	}

	public override bool StopSound(string aSoundName, float aFadeOut)
	{
		return ForEachSound(aSound => aSound.SoundName == aSoundName, aSound => Stop(aSound, aFadeOut)) > 0;
	}

	#endregion

	#region Sound banks and all

	public override void PauseSoundBank(RData aSoundBank, float aFadeOut = 0f)
	{
		ConManSoundBank lBank = GetSoundBank(aSoundBank);
		if (lBank == null)
		{
			return;
		}
		ForEachSound(aSound => aSound.IsFrom(lBank), aSound => aSound.Pause(aFadeOut), true);
	}

	public override void UnPauseSoundBank(RData aSoundBank, float aFadeIn = 0f)
	{
		ConManSoundBank lBank = GetSoundBank(aSoundBank);
		if (lBank == null)
		{
			return;
		}
		ForEachSound(aSound => aSound.IsFrom(lBank), aSound => aSound.UnPause(aFadeIn), true);
	}

	public override void StopSoundBank(RData aSoundBank)
	{
		StopSoundBank(aSoundBank, 0f);
	}

	/// <summary>
	/// A negative fade stops at once, as a fade of 0 does.
	/// </summary>
	public override void StopSoundBank(RData aSoundBank, float aFadeOut)
	{
		ConManSoundBank lBank = GetSoundBank(aSoundBank);
		if (lBank == null)
		{
			return;
		}
		ForEachSound(aSound => aSound.IsFrom(lBank), aSound => Stop(aSound, aFadeOut), true);
	}

	public override void PauseAll(float aFadeOut = 0f)
	{
		ForEachSound(aSound => true, aSound => aSound.Pause(aFadeOut), true);
	}

	public override void UnPauseAll(float aFadeIn = 0f)
	{
		ForEachSound(aSound => true, aSound => aSound.UnPause(aFadeIn), true);
	}

	public override void StopAll()
	{
		StopAll(0f);
	}

	public override void StopAll(float aFadeOut)
	{
		ForEachSound(aSound => true, aSound => Stop(aSound, aFadeOut), true);
	}

	#endregion

	/// <summary>
	/// Called by a sound when it has ended.
	/// </summary>
	public void OnAudioObjectEnded(ConManAudioObject aAudioObject)
	{
		mSoundList.Remove(aAudioObject);
		mVoiceOverList.Remove(aAudioObject);
		if (mMusic == aAudioObject)
		{
			mMusic = null;
		}
	}

	#region Private Methods

	/// <summary>
	/// Finds the clip in the loaded banks and plays it; null (with a warning) when no bank has it.
	/// </summary>
	private ConManAudioObject Play(string aSoundName, Transform aParent, Vector3 aWorldPosition, float aVolume, double aDspTime, float aStartTime, bool aIsLooping, float aPitch)
	{
		foreach (ConManSoundBank lBank in m_LoadedSoundBanks.Values)
		{
			AudioClip lClip = lBank.GetClip(aSoundName);
			if (lClip == null)
			{
				continue;
			}

			GameObject lGameObject = new GameObject(aSoundName);
			lGameObject.transform.SetParent(aParent != null ? aParent : transform, false);
			lGameObject.transform.position = aWorldPosition;

			ConManAudioObject lAudioObject = lGameObject.AddComponent<ConManAudioObject>();
			lAudioObject.Play(this, lBank, lClip, aVolume, aDspTime, aStartTime, aIsLooping, aPitch);
			return lAudioObject;
		}

		Debug.LogWarning(string.Format("ConManAudioManager - No loaded sound bank has the sound '{0}'.", aSoundName));
		return null;
	}

	private ConManAudioObject Track(ConManAudioObject aSound)
	{
		if (aSound != null)
		{
			mSoundList.Add(aSound);
		}
		return aSound;
	}

	private static void Stop(ConManAudioObject aSound, float aFadeOut)
	{
		if (aFadeOut > 0f)
		{
			aSound.StopAfterFadeOut = true;
			aSound.FadeOut(aFadeOut);
		}
		else
		{
			aSound.Dispose();
		}
	}

	/// <summary>
	/// Runs aAction on the sounds (and with aWithMusic the music) that match; returns how many.
	/// </summary>
	private int ForEachSound(Predicate<ConManAudioObject> aMatch, Action<ConManAudioObject> aAction, bool aWithMusic = false)
	{
		List<ConManAudioObject> lSounds = mSoundList.FindAll(aMatch);
		if (aWithMusic && mMusic != null && aMatch(mMusic) && !lSounds.Contains(mMusic))
		{
			lSounds.Add(mMusic);
		}
		lSounds.ForEach(aAction);
		return lSounds.Count;
	}

	#endregion
}
