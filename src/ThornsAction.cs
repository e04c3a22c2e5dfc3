/*
 * Plays a damage power. Damage is computed once from an NCalc formula, then a spike attack is
 * launched at each target that is not knocked out, 0.25 s apart. Each LaunchSpikes coroutine runs
 * on ApplicationManager, separate from the main coroutine. It spawns a ThornsVfx under its target
 * and applies the damage 0.5 s later. After the last launch the main coroutine waits 0.25 s and
 * then 0.5 s, so the last hit at +0.5 s lands before the voice line and completion.
 */
using NCalc;
using System.Collections;
using UnityEngine;
using BelmeZa;

public class ThornsAction : AbstractCombatAction
{
	#region Fields

	private const string VfxGameObjectName = "ThornsVFX";

	#endregion // Fields

	#region Properties

	public ThornsData CombatActionData { get; set; }

	#endregion // Properties

	#region Methods

	protected override void Execute()
	{
		if (CombatActionData == null)
		{
			NotifyCompletion(ECombatActionResult.InvalidData);
			return;
		}
		ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_sharp_roots", 1.0f);
		MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine());
	}

	private IEnumerator ExecuteCoroutine()
	{
		CombatTeamMember performer = CombatActionData.Performer;
		var targets = GetTargetList(performer, CombatActionData.TargetType);

		// The performer's attack power is bound to StrengthSymbol. The result is shared by every
		// target, so they all take the same damage.
		int rawDamage = performer.GetAttackPower();
		Expression expression = new Expression(CombatActionData.DamageFormula);
		expression.Parameters[StrengthSymbol] = rawDamage;
		float damage = NCalcUtil.EvaluateFloat(expression);

		// Yielding the nested coroutine holds this one until the power-in animation coroutine has
		// finished.
		yield return MonoSingleton<CombatModule>.Instance.StartCoroutine(performer.PlayPowerAbilityInAnimation());
		performer.PlayPowerAbilityOutAnimation();

		int iteration = 0;
		while (iteration < targets.Count)
		{
			CombatTeamMember target = targets[iteration];
			if (target.IsKnockedOut)
			{
				++iteration;
				continue;
			}

			// Not waited on here. Each launch finishes on its own timeline while the loop moves on
			// to the next target.
			MonoSingleton<ApplicationManager>.Instance.StartCoroutine(LaunchSpikes(performer, target, damage));
			PlayAttackSound();
			
			yield return new WaitForSeconds(0.25f);
			++iteration;
		}

		yield return new WaitForSeconds(0.5f);

		PlayPowerActionReactionVoiceOver();
		performer.AnimationController.PlayFightIdleAnimation();

		yield return new WaitForSeconds(0.5f);

		NotifyCompletion(ECombatActionResult.Success);
	}

	/// <summary>
	/// Damage is applied only after the spikes have been playing for 0.5 s, so the hit lines up
	/// with the visual.
	/// </summary>
	private static IEnumerator LaunchSpikes(Component aPerformer, CombatTeamMember aTarget, float aDamage)
	{
		CombatActorAnimationController performerAnimationController = aPerformer.GetComponent<CombatActorAnimationController>();
		MovieClipLibrary library = performerAnimationController.MovieClipAsset.library;

		GameObject chokeVfxGameObject = new GameObject(VfxGameObjectName);
		chokeVfxGameObject.transform.SetParent(aTarget.transform, false);
		chokeVfxGameObject.transform.localPosition = Vector3.zero;

		ThornsVfx vfx = chokeVfxGameObject.AddComponent<ThornsVfx>();
		vfx.Initialize(library);

		yield return new WaitForSeconds(0.5f);

		MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(aTarget.transform.position, aDamage);

		MonoSingleton<CombatOrbOperator>.Instance.SpawnAttackOrbs(true);

		// The same damage value shown in the indicator above is applied here.
		aTarget.Hurt(aDamage, true);
		aTarget.PlayHurtAnimation();

		MonoSingleton<CombatView>.Instance.ShakeCamera(0.05f, 0.2f);
	}

	private void PlayAttackSound()
	{
		ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_Thorns", 0.9f, 0.25f);
	}

	private void PlayPowerActionReactionVoiceOver()
	{
		ConManAudioManager.Instance.PlayVoiceOver("wray_combat_superfan_power_ability_ready", 1.0f);
	}

	#endregion // Methods
}
