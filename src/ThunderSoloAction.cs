/*
 * Plays a speed-buff power. The performer runs forward, plays the sound, powers in, and then
 * spawns a stage-wide ThunderSoloVfx. It loops the channel animation for 2.5 s, powers out and
 * jumps back to its default position. Only after it is idle again and 0.5 s has passed does each
 * target that is not knocked out get a SpeedBuff. The shared CallbackWatcher is reset before every
 * wait on an animation or move. DurationFormula is evaluated separately for the effect and for
 * each buff.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class ThunderSoloAction : AbstractCombatAction
{
	#region Fields

	private const float RunToPositionDuration = 0.75f;
	private const float ThunderSoloDuration = 2.5f;
	private const string VfxGameObjectName = "ThunderSoloVFX";

	private static readonly Vector3 PerformerPositionOffset = new Vector3(3.5f, 0.0f, 0.0f);

	#endregion // Fields

	#region Properties

	public ThunderSoloData CombatActionData { get; set; }

	#endregion // Properties

	#region Methods

	protected override void Execute()
	{
		if (CombatActionData == null)
		{
			NotifyCompletion(ECombatActionResult.InvalidData);
			return;
		}
		ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_thunder_solo", 1.0f);
		MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine());
	}

	private IEnumerator ExecuteCoroutine()
	{
		CombatTeamMember performer = CombatActionData.Performer;
		List<CombatTeamMember> targets = GetTargetList(performer, CombatActionData.TargetType);

		CallbackWatcher callbackWatcher = CallbackWatcher.Shared.Reset(ECallbackWatcherType.FIREANDFORGET);
		performer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicRun);
		performer.MoveTo(PerformerPositionOffset, RunToPositionDuration, Ease.Linear, callbackWatcher);
		while (!callbackWatcher.IsComplete)
			yield return null;

		PlayAttackSound();

		callbackWatcher.Reset(ECallbackWatcherType.FIREANDFORGET);
		performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerIn, 1, callbackWatcher.CompleteStep);
		while (!callbackWatcher.IsComplete)
			yield return null;

		// The effect is created once the power-in animation has finished and before the 2.5 s
		// channel loop.
		CreateThunderSoloVfx();

		performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerLoop);

		yield return new WaitForSeconds(ThunderSoloDuration);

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

		// Buffs are applied only after the return move. Knocked-out targets are skipped.
		for (int length = targets.Count, i = 0; i < length; ++i)
		{
			CombatTeamMember target = targets[i];
			if (target.IsKnockedOut)
				continue;
		
			ApplySpeedEffect(target);
		}

		NotifyCompletion(ECombatActionResult.Success);
	}

	private void ApplySpeedEffect(Component aTarget)
	{
		CombatEffectController targetCombatEffectController = aTarget.GetComponent<CombatEffectController>();
		SpeedBuff effect = targetCombatEffectController.AddEffect<SpeedBuff>();
		// Formulas are evaluated with no parameters bound, once per target.
		effect.Duration = NCalcUtil.EvaluateFloat(CombatActionData.DurationFormula);
		// The speed formula gives percent: a result of 20 sets AddedMultiplier to 0.2.
		effect.AddedMultiplier = NCalcUtil.EvaluateFloat(CombatActionData.SpeedIncreaseFormula) / 100.0f;

		effect.Activate();
	}

	private void CreateThunderSoloVfx()
	{
		GameObject thunderSoloVfxGameObject = new GameObject(VfxGameObjectName);
		// Placed at the OnePlayerSlot position with no parent, so it stays put while the performer
		// moves.
		thunderSoloVfxGameObject.transform.position = MonoSingleton<CombatModule>.Instance.CurrentCombat.View.OnePlayerSlot.transform.position;

		float effectDuration = NCalcUtil.EvaluateFloat(CombatActionData.DurationFormula);

		ThunderSoloVfx vfx = thunderSoloVfxGameObject.AddComponent<ThunderSoloVfx>();
		// The effect outlasts the buff. With a duration of 3 it starts fading at 7 s and is
		// destroyed 2 s after that.
		vfx.Initialize(effectDuration + 4);
	}

	private static void PlayAttackSound()
	{
		ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_ThunderAndLightning", 0.9f);
	}

	#endregion // Methods
}
