/*
 * Plays a power in which the performer runs forward, channels, puts a choke effect and a paralysis
 * debuff on each target that is not knocked out, then returns to its place. Execute checks the
 * data, plays the voice line and starts ExecuteCoroutine on the CombatModule singleton. The
 * coroutine reuses the shared CallbackWatcher and resets it before each animation or move it waits
 * on. CreateChokeEffect builds each debuff but does not activate it. It stores the debuff in
 * mParalysisEffects, so every paralysis starts together only after the performer is back in its
 * idle pose.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;
using NCalc;

public class MindChokeAction : AbstractCombatAction
{
	#region Fields

	private const float RunToPositionDuration = 0.75f;
	private const float TimeBetweenEffects = 0.5f;

	private const string VfxGameObjectName = "ChokeVFX";

	private static readonly Vector3 PerformerPositionOffset = new Vector3(3.5f, 0.0f, 0.0f);

	/// <summary>
	/// Debuffs created during the target loop, kept here so they can all be activated at the end of
	/// the coroutine.
	/// </summary>
	private readonly List<ParalysisDebuff> mParalysisEffects = new List<ParalysisDebuff>();

	#endregion // Fields

	#region Properties

	public MindChokeData CombatActionData { get; set; }

	#endregion // Properties

	#region Methods

	protected override void Execute()
	{
		if (CombatActionData == null)
		{
			NotifyCompletion(ECombatActionResult.InvalidData);
			return;
		}
		ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_mind_choke", 1.0f);
		MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine());
	}

	private IEnumerator ExecuteCoroutine()
	{
		CombatTeamMember performer = CombatActionData.Performer;
		List<CombatTeamMember> targets = GetTargetList(performer, CombatActionData.TargetType);

		// Each phase resets the shared watcher and then polls it once per frame until the move or
		// animation reports completion.
		CallbackWatcher callbackWatcher = CallbackWatcher.Shared.Reset(ECallbackWatcherType.FIREANDFORGET);
		performer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicRun);
		performer.MoveTo(PerformerPositionOffset, RunToPositionDuration, Ease.Linear, callbackWatcher);
		while (!callbackWatcher.IsComplete)
			yield return null;

		callbackWatcher.Reset(ECallbackWatcherType.FIREANDFORGET);
		performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerIn, 1, callbackWatcher.CompleteStep);
		while (!callbackWatcher.IsComplete)
			yield return null;

		performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerLoop);

		int iteration = 0;
		// Knocked-out targets are skipped without the 0.5 s pause. With three targets where one is
		// down, the loop takes about 1.0 s.
		while (iteration < targets.Count)
		{
			CombatTeamMember target = targets[iteration];
			if (target.IsKnockedOut)
			{
				++iteration;
				continue;
			}

			CreateChokeEffect(performer, target);
			PlayAttackSound();
			
			yield return new WaitForSeconds(TimeBetweenEffects);
			++iteration;
		}

		yield return new WaitForSeconds(0.2f);

		callbackWatcher.Reset(ECallbackWatcherType.FIREANDFORGET);
		performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerOut, 1, callbackWatcher.CompleteStep);

		while (!callbackWatcher.IsComplete)
			yield return null;

		callbackWatcher.Reset(ECallbackWatcherType.FIREANDFORGET);
		performer.PlayJumpBackAnimation();
		performer.MoveToDefaultPosition(0.5f, callbackWatcher);

		while (!callbackWatcher.IsComplete)
			yield return null;

		performer.AnimationController.PlayFightIdleAnimation();

		yield return new WaitForSeconds(0.5f);

		// Activation is deferred to this point, so no target is paralysed while the performer is
		// still moving.
		for (int effectsCount = mParalysisEffects.Count, i = 0; i < effectsCount; i++)
		{
			mParalysisEffects[i].Activate();
		}

		NotifyCompletion(ECombatActionResult.Success);
	}

	/// <summary>
	/// The effect takes its art from the performer's movie clip library. It is parented to the
	/// target at local origin so it moves with the target.
	/// </summary>
	private void CreateChokeEffect(Component aPerformer, Component aTarget)
	{
		CombatActorAnimationController performerAnimationController = aPerformer.GetComponent<CombatActorAnimationController>();
		MovieClipLibrary library = performerAnimationController.MovieClipAsset.library;

		GameObject chokeVfxGameObject = new GameObject(VfxGameObjectName);
		chokeVfxGameObject.transform.SetParent(aTarget.transform, false);
		chokeVfxGameObject.transform.localPosition = Vector3.zero;

		MindChokeVfx vfx = chokeVfxGameObject.AddComponent<MindChokeVfx>();
		vfx.Initialize(library);

		CombatEffectController targetCombatEffectController = aTarget.GetComponent<CombatEffectController>();
		ParalysisDebuff effect = targetCombatEffectController.AddEffect<ParalysisDebuff>();
		// Each debuff gets the same duration, taken straight from the data.
		effect.Duration = CombatActionData.IncapacitationDuration;
		effect.SetVfx(vfx);

		mParalysisEffects.Add(effect);
	}

	private static void PlayAttackSound()
	{
		ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_MindChoke", 0.9f);
	}

	#endregion // Methods
}
