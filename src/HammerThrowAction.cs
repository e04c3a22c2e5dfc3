/*
 * Performs a two-hit attack on one target from a distance. Execute checks the data and the chosen
 * target, plays a voice line and starts the sequence as a coroutine on the CombatModule. The
 * coroutine runs the performer to a spot offset from the melee position and plays the attack
 * animation and sound. It then deals the formula's damage as two equal halves 0.5 s apart, jumps
 * back to the default position and reports Success. Each movement wait uses the shared
 * CallbackWatcher, reset just before the move it tracks.
 */
using System.Collections;
using DG.Tweening;
using BelmeZa;
using UnityEngine;

public class HammerThrowAction : AbstractCombatAction
{
    /// <summary>
    /// Added to the melee attack position, this places the performer 4.5 units along negative x
    /// from it, so the blows land without standing adjacent.
    /// </summary>
    private static readonly Vector3 PerformerPositionOffset = new Vector3(-4.5f, 0, 0);
    private const float RunToPositionDuration = 1f;
    /// <summary>
    /// Taken together, the first hit lands 0.8 s after the attack animation starts, the second 0.5
    /// s after that, and the return begins 0.5 s later.
    /// </summary>
    private const float TimeBeforeFirstHit = 0.8f;
    private const float TimeBeforeSecondHit = 0.5f;
    private const float TimeBeforeReturnToPosition = 0.5f;

    public HammerThrowData CombatActionData { get; set; }

    protected override void Execute()
    {
        if (CombatActionData == null)
        {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        // Checked before any sound so a downed target yields CouldNotBePerformed with no effects.
        var target = GetSingleTarget(CombatActionData.Performer, CombatActionData.TargetType);
        if (target.IsKnockedOut)
        {
            NotifyCompletion(ECombatActionResult.CouldNotBePerformed);
            return;
        }

        ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_the_closing_line");
        MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine(target));
    }

    /// <summary>
    /// The target is picked once in Execute and passed in, so both hits go to the same target;
    /// there is no knocked-out check between them.
    /// </summary>
    private IEnumerator ExecuteCoroutine(CombatTeamMember aTarget)
    {
        var performer = CombatActionData.Performer;
        var target = aTarget;

        performer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicRun, -1, null);
        var finalPosition = GetMeleeAttackPosition(performer, target) + PerformerPositionOffset;
        var callbackWatcher = CallbackWatcher.Shared.Reset();
        performer.MoveTo(finalPosition, RunToPositionDuration, Ease.Linear, callbackWatcher);
        while (!callbackWatcher.IsComplete)
        {
            yield return null;
        }

        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerOut, -1, null);

        PlayAttackSound();

        int rawDamage = performer.GetAttackPower();
        var expression = new NCalc.Expression(CombatActionData.DamageFormula);
        expression.Parameters[StrengthSymbol] = rawDamage;
        // The formula total is split evenly between the two hits, e.g. 50 becomes 25 and 25.
        float damage = NCalcUtil.EvaluateFloat(expression, 0f) / 2;

        yield return new WaitForSeconds(TimeBeforeFirstHit);

        MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(target.transform.position, damage);
        // Only the second hit passes true, marking the final blow.
        target.Hurt(damage);
        target.PlayHurtAnimation();
        MonoSingleton<CombatView>.Instance.ShakeCamera(0.05f, 0.2f);

        yield return new WaitForSeconds(TimeBeforeSecondHit);

        MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(target.transform.position, damage);
        target.Hurt(damage, true);
        target.PlayHurtAnimation();
        MonoSingleton<CombatView>.Instance.ShakeCamera(0.05f, 0.2f);

        yield return new WaitForSeconds(TimeBeforeReturnToPosition);

        PlayPowerActionReactionVoiceOver();
        performer.PlayJumpBackAnimation();
        // The watcher already completed with the first run, so it is reset again here; otherwise
        // the wait below could end at once.
        callbackWatcher = CallbackWatcher.Shared.Reset();
        performer.MoveToDefaultPosition(0.5f, callbackWatcher);
        while (!callbackWatcher.IsComplete)
        {
            yield return null;
        }
        performer.AnimationController.PlayFightIdleAnimation();

        yield return new WaitForSeconds(0.5f);

        NotifyCompletion(ECombatActionResult.Success);
    }

    private void PlayAttackSound()
    {
        ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_HammerThrow", 0.9f, 0.55f);
    }

    private void PlayPowerActionReactionVoiceOver()
    {
        ConManAudioManager.Instance.PlayVoiceOver("wray_combat_superfan_power_ability_ready");
    }
}
