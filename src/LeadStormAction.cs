/*
 * Performs a volley of hits on one target from a distance. Execute checks the data and the chosen
 * target, then runs the sequence as a coroutine on the CombatModule. The coroutine moves the
 * performer into range and waits for the wind-up animation. It then deals the formula damage Hits
 * times, 0.2 s apart, while a looping sound and animation play, and knocks the target out. Finally
 * it stops the sound, waits for the finishing animation, returns to the default position and
 * reports Success. One watcher from the shared instance is reused for every wait and reset before
 * each.
 */
using System.Collections;
using DG.Tweening;
using BelmeZa;
using UnityEngine;

public class LeadStormAction : AbstractCombatAction
{
    /// <summary>
    /// Stands 4.5 units short of the melee position, as a ranged attack.
    /// </summary>
    private static readonly Vector3 PerformerPositionOffset = new Vector3(-4.5f, 0, 0);
    private const float RunToPositionDuration = 1f;
    private const float IntervalBetweenHits = 0.2f;

    public LeadStormData CombatActionData { get; set; }

    protected override void Execute()
    {
        if (CombatActionData == null)
        {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        var target = GetSingleTarget(CombatActionData.Performer, CombatActionData.TargetType);
        // A target that is already down ends the action with CouldNotBePerformed before any voice
        // line or coroutine starts.
        if (target.IsKnockedOut)
        {
            NotifyCompletion(ECombatActionResult.CouldNotBePerformed);
            return;
        }

        ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_lead_storm");
        MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine(target));
    }

    private IEnumerator ExecuteCoroutine(CombatTeamMember aTarget)
    {
        var performer = CombatActionData.Performer;
        var target = aTarget;

        performer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicRun, -1, null);

        var finalPosition = GetMeleeAttackPosition(performer, target) + PerformerPositionOffset;
        var callbackWatcher = CallbackWatcher.Shared.Reset();
        // InBack briefly moves backward before running in.
        performer.MoveTo(finalPosition, RunToPositionDuration, Ease.InBack, callbackWatcher);
        while (!callbackWatcher.IsComplete)
        {
            yield return null;
        }

        // The watcher completed with the run, so it is reset here; the animation's CompleteStep
        // callback then marks it done again.
        callbackWatcher.Reset();
        // Waits for the wind-up animation to report completion before firing starts.
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerIn, 1, callbackWatcher.CompleteStep);
        while (!callbackWatcher.IsComplete)
        {
            yield return null;
        }

        ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_LeadStorm", 0.9f);
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerLoop, -1, null);
        int hits = 0;

        int rawDamage = performer.GetAttackPower();
        var expression = new NCalc.Expression(CombatActionData.DamageFormula);
        expression.Parameters[StrengthSymbol] = rawDamage;
        // Every hit deals the full formula value, not a share of it, e.g. 40 with 5 hits deals 200
        // in total; a formula that fails to evaluate yields 0.
        float damage = NCalcUtil.EvaluateFloat(expression, 0f);

        // With Hits of 3 the hits land at 0, 0.2 and 0.4 s, followed by one 0.2 s pause; with Hits
        // of zero or less the loop is skipped but the knock-out below still happens.
        while (hits < CombatActionData.Hits)
        {
            target.Hurt(damage);
            target.PlayHurtAnimation();
            MonoSingleton<CombatView>.Instance.ShakeCamera(0.05f, IntervalBetweenHits);

            MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(target.transform.position, damage);
            ++hits;
            // No wait after the last hit; the following pause covers it.
            if (hits < CombatActionData.Hits)
            { 
                yield return new WaitForSeconds(IntervalBetweenHits);
            }
        }
        // Knocks the target out after the volley regardless of the damage dealt.
        target.ApplyKnockOut();
        yield return new WaitForSeconds(IntervalBetweenHits);

        callbackWatcher.Reset();
        // Stops the looping sound with a 0.5 s fade before the finish animation.
        ConManAudioManager.Instance.StopSound("sfx_SuperfanPower_LeadStorm", 0.5f);
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerOut, 1, callbackWatcher.CompleteStep);
        while (!callbackWatcher.IsComplete)
        {
            yield return null;
        }

        PlayPowerActionReactionVoiceOver();
        performer.PlayJumpBackAnimation();
        callbackWatcher.Reset();
        performer.MoveToDefaultPosition(0.5f, callbackWatcher);
        while (!callbackWatcher.IsComplete)
        {
            yield return null;
        }
        performer.AnimationController.PlayFightIdleAnimation();

        yield return new WaitForSeconds(0.5f);

        // Success is reported only after the return move finishes and a further 0.5 s settle.
        NotifyCompletion(ECombatActionResult.Success);
    }

    private void PlayPowerActionReactionVoiceOver()
    {
        ConManAudioManager.Instance.PlayVoiceOver("wray_combat_superfan_power_ability_ready");
    }
}
