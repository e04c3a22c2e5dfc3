/*
 * Animates one crowd member during combat. Initialize starts a coroutine that asks the sibling
 * CrowdMovieClipCreator to build a clip and waits until it reports completion. It then sets
 * IsReady, randomizes playback speed, mirrors members on the right side, may apply a fan feature,
 * and starts idling. PlayAnimation runs a CombatCrowdAnimation's phases in order. The Completed
 * and LoopCompleted handlers advance mAnimationIndex to the next phase and return the member to
 * idle after the last one. Handlers are removed before each phase, so only one pair is attached at
 * a time.
 */
using System;
using System.Collections;
using com.garrarel.conman.character.type;
using BelmeZa;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class CombatCrowdMember : MonoBehaviour
{
	/// <summary>
	/// For example, a Male character with Large body type and a Supers theme gives "m_f_body_sup".
	/// </summary>
	private const string FanFeatureStringFormat = "{0}_{1}_body_{2}";

	private const string FanFeatureGenderMale = "m";
	private const string FanFeatureGenderFemale = "f";

	private const string FanFeatureBodyTypeSmall = "t";
	private const string FanFeatureBodyTypeMedium = "m";
	private const string FanFeatureBodyTypeLarge = "f";

	private const string FanFeatureThemeFantasy = "fan";
	private const string FanFeatureThemeHorror = "hor";
	private const string FanFeatureThemeSciFi = "sci";
	private const string FanFeatureThemeSupers = "sup";
	private const string FanFeatureThemeNone = "no";

	public bool IsReady;

	private RuntimeMovieClip mRuntimeMovieClip;
	private CombatCrowdAnimation mCurrentCombatCrowdAnimation;
	private int mAnimationIndex;
	private bool mIsLooping;

	public void Initialize(CrowdCharacter aCrowdCharacter, bool aIsFan)
	{
		StartCoroutine(CreateRuntimeMovieClip(aCrowdCharacter, aIsFan));
	}

	private IEnumerator CreateRuntimeMovieClip(CrowdCharacter aCrowdCharacter, bool aIsFan)
	{
		CrowdMovieClipCreator creator = GetComponent<CrowdMovieClipCreator>();
		creator.Create(aCrowdCharacter);

		while(!creator.IsComplete)
		{
			yield return null;
		}

		// IsReady is set before the null check, so a caller waiting on it continues even when no
		// clip was produced.
		IsReady = true;
		mRuntimeMovieClip = creator.RuntimeMovieClip;

		if(mRuntimeMovieClip == null)
		{
			yield break;
		}

		// Each member gets its own speed between 0.8 and 1.2, so the crowd does not move in
		// lockstep.
		mRuntimeMovieClip.timeScale = Random.Range(0.8f, 1.2f);

		// Members with a positive local x get flipY set.
		if(transform.localPosition.x > 0f)
		{
			mRuntimeMovieClip.flipY = true;
		}

		if(aIsFan)
		{
			var features = GenerateFanFeatureString(aCrowdCharacter);
			mRuntimeMovieClip.SetFeatures(new string[]{features});
		}

		mRuntimeMovieClip.GotoAndPlay("basic/idle", 0f, -1, -1, true);
	}

	/// <summary>
	/// Handlers are only attached once a clip exists, so there is nothing to detach otherwise.
	/// </summary>
	private void OnDestroy()
	{
		if(mRuntimeMovieClip == null)
		{
			return;
		}

		ClearRuntimeAnimationEvents();
	}

	public void PlayAnimation(CombatCrowdAnimation aCombatCrowdAnimation, float aMaximumDelay)
	{
		// The start is pushed back by a random amount between 0 and aMaximumDelay through
		// ApplicationManager.DelayCall.
		var delay = Random.Range(0f, aMaximumDelay);

		MonoSingleton<ApplicationManager>.Instance.DelayCall(() => { PlayAnimation(aCombatCrowdAnimation); },
		                                                     delay);
	}

	public void PlayAnimation(CombatCrowdAnimation aCombatCrowdAnimation)
	{
		mCurrentCombatCrowdAnimation = aCombatCrowdAnimation;
		mAnimationIndex = 0;

		PlayNextAnimation();
	}

	private void PlayNextAnimation()
	{
		// Detaching before attaching keeps a single subscription per event across phases.
		ClearRuntimeAnimationEvents();

		byte numCycles = 1;

		var phase = mCurrentCombatCrowdAnimation.PhaseList[mAnimationIndex];

		// A phase with MinimumRepetitions above zero loops. The int overload of Random.Range
		// excludes the maximum, so 4 and 8 give 4 to 7 cycles. Other phases keep numCycles at 1.
		mIsLooping = phase.MinimumRepetitions > 0;

		if(mIsLooping)
		{
			numCycles = (byte) Random.Range(phase.MinimumRepetitions, phase.MaximumRepetitions);
		}

		mRuntimeMovieClip.GotoAndPlay(phase.AnimationName, 0f, -1, numCycles, true);

		SetRuntimeAnimationEvents();
	}

	private void SetRuntimeAnimationEvents()
	{
		mRuntimeMovieClip.Completed += OnAnimationCompleted;
		mRuntimeMovieClip.LoopCompleted += OnAnimationLoopCompleted;
	}

	private void ClearRuntimeAnimationEvents()
	{
		mRuntimeMovieClip.Completed -= OnAnimationCompleted;
		mRuntimeMovieClip.LoopCompleted -= OnAnimationLoopCompleted;
	}

	/// <summary>
	/// Moves to the next phase when the clip finishes. After the last phase, it goes back to the
	/// looping idle.
	/// </summary>
	private void OnAnimationCompleted(MovieClipSkeleton aMovieClipSkeleton)
	{
		mAnimationIndex++;

		if(mAnimationIndex < mCurrentCombatCrowdAnimation.PhaseList.Length)
		{
			PlayNextAnimation();
		}
		else
		{
			mRuntimeMovieClip.GotoAndPlay("basic/idle", 0f, -1, -1, true);
		}
	}

	private void OnAnimationLoopCompleted(MovieClipSkeleton aMovieClipSkeleton)
	{
		// Looping phases ignore per-cycle completions and wait for Completed. Other phases also
		// advance here.
		if(mIsLooping)
		{
			return;
		}

		mAnimationIndex++;

		if(mAnimationIndex < mCurrentCombatCrowdAnimation.PhaseList.Length)
		{
			PlayNextAnimation();
		}
		else
		{
			mRuntimeMovieClip.GotoAndPlay("basic/idle", 0f, -1, -1, true);
		}
	}

	private static string GenerateFanFeatureString(CrowdCharacter aCrowdCharacter)
	{
		return string.Format(FanFeatureStringFormat, GetGenderString(aCrowdCharacter), GetBodyTypeString(aCrowdCharacter),
		                     GetThemeString());
	}

	private static string GetGenderString(CrowdCharacter aCrowdCharacter)
	{
		// Any gender other than Male maps to "f".
		return (EGender)aCrowdCharacter.gender == EGender.Male ? FanFeatureGenderMale : FanFeatureGenderFemale;
	}

	private static string GetBodyTypeString(CrowdCharacter aCrowdCharacter)
	{
		// Small, and any body type not listed here, map to "t".
		var type = (EBodyType)aCrowdCharacter.bodyType;

		switch(type)
		{
			case EBodyType.Medium:
				return FanFeatureBodyTypeMedium;
			case EBodyType.Large:
				return FanFeatureBodyTypeLarge;
			default:
				return FanFeatureBodyTypeSmall;
		}
	}

	private static string GetThemeString()
	{
		// The theme is random and does not come from the character. The int Random.Range(1, 5)
		// returns 1 to 4, which is cast to EBoothTheme. A value matching none of the four cases
		// gives "no".
		var theme = (EBoothTheme)Random.Range(1, 5);

		switch(theme)
		{
			case EBoothTheme.Fantasy:
				return FanFeatureThemeFantasy;
			case EBoothTheme.Horror:
				return FanFeatureThemeHorror;
			case EBoothTheme.SciFi:
				return FanFeatureThemeSciFi;
			case EBoothTheme.Supers:
				return FanFeatureThemeSupers;
			default:
				return FanFeatureThemeNone;
		}
	}
}
