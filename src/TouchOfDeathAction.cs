/*
 * Plays a single-target finishing blow. Execute picks the target and aborts if it is knocked out.
 * The coroutine runs the performer to the melee position, shifted 4.5 units along -x, and starts
 * the power-out animation. It lands the hit 1 s later, while that animation may still be playing.
 * The hit leaves the target at a set fraction of its current health. The performer then jumps
 * back, goes idle and reports success.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class TouchOfDeathAction : AbstractCombatAction
{
	#region Fields

	private const float RunToPositionDuration = 1.0f;
	private const float TimeBeforeHurtAnimation = 1.0f;

	private static readonly Vector3 PerformerPositionOffset = new Vector3(-4.5f, 0.0f, 0.0f);

	#endregion // Fields

	#region Properties

	public TouchOfDeathData CombatActionData { get; set; }

	#endregion // Properties

	#region Methods

	protected override void Execute()
	{
		if (CombatActionData == null)
		{
			NotifyCompletion(ECombatActionResult.InvalidData);
			return;
		}
		CombatTeamMember target = GetSingleTarget(CombatActionData.Performer, CombatActionData.TargetType);
		// If the chosen target is already down, the action reports CouldNotBePerformed and plays nothing.
		if (target.IsKnockedOut)
		{
			NotifyCompletion(ECombatActionResult.CouldNotBePerformed);
			return;
		}

		ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_death_blow", 1.0f);
		MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine(target));
	}

	private IEnumerator ExecuteCoroutine(CombatTeamMember aTarget)
	{
		CombatTeamMember performer = CombatActionData.Performer;
		CombatTeamMember target = aTarget;

		performer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicRun);
		// The offset is added to the melee position GetMeleeAttackPosition returns, so the
		// performer stops 4.5 units short of it along x.
		Vector3 finalPosition = GetMeleeAttackPosition(performer, target) + PerformerPositionOffset;
		CallbackWatcher callbackWatcher = CallbackWatcher.Shared.Reset(ECallbackWatcherType.FIREANDFORGET);
		performer.MoveTo(finalPosition, RunToPositionDuration, Ease.Linear, callbackWatcher);
		while (!callbackWatcher.IsComplete)
			yield return null;

		callbackWatcher.Reset(ECallbackWatcherType.FIREANDFORGET);
		// The watcher is armed here but awaited only after the hit, so the damage is timed by the
		// 1 s wait rather than by the end of the animation.
		performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerOut, 1, callbackWatcher.CompleteStep);
		yield return new WaitForSeconds(TimeBeforeHurtAnimation);

		// The data value is a fraction. With health 80 and 0.25, remaining is 20 and damage is 60.
		// A value of 0 deals all current health.
		float remainingHealth = target.CurrentHealth * CombatActionData.HealthPercentageAfterAttack;
		float damage = target.CurrentHealth - remainingHealth;

		MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(target.transform.position, damage);
		PlayAttackSound();

		target.Hurt(damage, true);
		target.PlayHurtAnimation();
		MonoSingleton<CombatView>.Instance.ShakeCamera(0.05f, 0.2f);

		// If the animation already finished during the 1 s wait, this loop exits at once.
		while (!callbackWatcher.IsComplete)
			yield return null;

		PlayPowerActionReactionVoiceOver();
		
		performer.PlayJumpBackAnimation();

		callbackWatcher.Reset(ECallbackWatcherType.FIREANDFORGET);
		performer.MoveToDefaultPosition(0.5f, callbackWatcher);
		while (!callbackWatcher.IsComplete)
			yield return null;

		performer.AnimationController.PlayFightIdleAnimation();

		yield return new WaitForSeconds(0.5f);

		NotifyCompletion(ECombatActionResult.Success);
	}

	private static void PlayAttackSound()
	{
		ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_TouchOfDeath", 0.9f);
	}

	private static void PlayPowerActionReactionVoiceOver()
	{
		ConManAudioManager.Instance.PlayVoiceOver("wray_combat_superfan_power_ability_ready", 1.0f);
	}

	#endregion // Methods
}
