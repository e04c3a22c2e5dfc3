/*
 * Plays a healing power. The performer plays its power-out animation, and after 0.5 s each target
 * that is not knocked out is healed by a fixed percentage of health, one every 0.5 s. Each heal
 * shows an on-screen number and plays a pickup sound, then the performer goes idle and completion
 * is reported.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;

public class ProtexusMaximusAction : AbstractCombatAction
{
	#region Fields

	private const float TimeBeforeFirstHeal = 0.5f;
	private const float TimeBetweenHeals = 0.5f;

	#endregion // Fields

	#region Properties

	public ProtexusMaximusData CombatActionData { get; set; }

	#endregion // Properties

	#region Methods

	protected override void Execute()
	{
		if (CombatActionData == null)
		{
			NotifyCompletion(ECombatActionResult.InvalidData);
			return;
		}
		ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_protexus_maximus", 1.0f);
		MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine());
	}

	private IEnumerator ExecuteCoroutine()
	{
		CombatTeamMember performer = CombatActionData.Performer;
		List<CombatTeamMember> targets = GetTargetList(performer, CombatActionData.TargetType);

		PlayAttackSound();
		// No power-in or run phase here; the heal starts from the power-out animation.
		performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerOut, 1);

		yield return new WaitForSeconds(0.5f);
		// The data is in percent, and this turns it into a fraction: 25 becomes 0.25 before it is
		// passed to HealPercentage.
		float normalizedPercentage = CombatActionData.HealingPercentage / 100.0f;

		int iteration = 0;
		while (iteration < targets.Count)
		{
			CombatTeamMember target = targets[iteration];

			// Knocked-out targets are passed over without a sound or the 0.5 s wait.
			if (target.IsKnockedOut)
			{
				++iteration;
				continue;
			}
			ConManAudioManager.Instance.PlaySFX("sfx_battle_pickUphealth", 0.9f);

			float amountHealed = target.HealPercentage(normalizedPercentage);

			// The healed amount is cut to an int for display, so 12.7 shows as 12.
			MonoSingleton<CombatIndicatorOperator>.Instance.DisplayHeal(target.transform.position, (int)amountHealed);
			yield return new WaitForSeconds(TimeBetweenHeals);
			++iteration;
		}

		yield return new WaitForSeconds(0.2f);
		performer.AnimationController.PlayFightIdleAnimation();

		yield return new WaitForSeconds(0.5f);
		NotifyCompletion(ECombatActionResult.Success);
	}

	private static void PlayAttackSound()
	{
		ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_ProtegoMaxima", 0.9f);
	}

	#endregion // Methods
}
