/*
 * Runs a melee power attack that deals a formula-derived damage value to a chosen enemy several
 * times in a row, then returns the performer to its place. Execute validates the data and starts
 * ExecuteCoroutine on the combat module, since the action itself runs no coroutine. The coroutine
 * computes damage once, then loops up to Hits times: it picks a target, runs over only if that
 * target differs from the last one, strikes, and waits 0.7 s. After the loop it jumps back, waits
 * for the move, idles and reports Success.
 */
using System.Collections;
using DG.Tweening;
using BelmeZa;
using UnityEngine;

public class BerserkerFuryAction : AbstractCombatAction
{
    /// <summary>
    /// Added to the melee position so the performer stops one unit short along x of the spot
    /// GetMeleeAttackPosition returns.
    /// </summary>
    private static readonly Vector3 OffsetFromMeleePosition = new Vector3(-1, 0, 0);
    public BerserkerFuryData CombatActionData { get; set; }

    /// <summary>
    /// Both run durations are 0.5 s, so the choice made for the first hit has no visible effect
    /// with these values.
    /// </summary>
    private const float FirstRunDuration = 0.5f;
    private const float SubsequentsRunDuration = 0.5f;

    /// <summary>
    /// Bails out with InvalidData before any sound or coroutine starts, so nothing is left
    /// half-played.
    /// </summary>
    protected override void Execute()
    {
        if (CombatActionData == null)
        {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_berserker_anger");
        MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine());
    }

    private IEnumerator ExecuteCoroutine()
    {
        var performer = CombatActionData.Performer;
        var enemyTeam = MonoSingleton<CombatModule>.Instance.CurrentCombat.EnemyTeam;

        // The formula is evaluated once with StrengthSymbol bound to the performer's attack power,
        // so every hit deals the same damage, e.g. a formula "Strength * 1.5" with power 20 gives
        // 30 on each hit.
        int rawDamage = performer.GetAttackPower();
        var expression = new NCalc.Expression(CombatActionData.DamageFormula);
        expression.Parameters[StrengthSymbol] = rawDamage;
        float damage = NCalcUtil.EvaluateFloat(expression, 0f);

        CombatTeamMember previousTarget = null;
        for (int i = 0; i < CombatActionData.Hits; i++)
        {
            // Stops early once the whole enemy team is down, so Hits is an upper bound; with Hits
            // of 0 the loop is skipped and the performer jumps back without moving or striking.
            if (enemyTeam.IsKnockedOut)
            {
                break;
            }

            // A target is picked afresh on every hit, so hits can spread across enemies.
            var target = GetSingleTarget(performer, CombatActionData.TargetType);

            // The first hit always runs because previousTarget starts null; with Hits of 3 on the
            // same enemy the performer runs once and strikes three times.
            if (previousTarget == null || target != previousTarget)
            {
                performer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicRun, -1, null);
                // The shared watcher is reset before each move and polled every frame until the
                // tween reports completion, so the strike never starts mid-run.
                var callbackWatcher = CallbackWatcher.Shared.Reset();
                var finalPosition = GetMeleeAttackPosition(performer, target) + OffsetFromMeleePosition;
                performer.MoveTo(finalPosition, i == 0 ? FirstRunDuration : SubsequentsRunDuration, Ease.Linear, callbackWatcher);
                while (!callbackWatcher.IsComplete)
                {
                    yield return null;
                }
            }

            performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerOut, -1, null);
            PlayAttackSound();
            target.Hurt(damage, true);
            target.PlayHurtAnimation();
            MonoSingleton<CombatView>.Instance.ShakeCamera(0.05f, 0.2f);

            MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(target.transform.position, damage);
            previousTarget = target;
            // Spaces the hits so the hurt animation and damage number of one strike play before
            // the next.
            yield return new WaitForSeconds(0.7f);
        }

        yield return new WaitForSeconds(0.4f);

        PlayPowerActionReactionVoiceOver();
        performer.PlayJumpBackAnimation();
        // The return move uses the same shared watcher, which is reset before being handed to
        // MoveToDefaultPosition.
        var callbackWatcher2 = CallbackWatcher.Shared.Reset();
        performer.MoveToDefaultPosition(0.5f, callbackWatcher2);
        while (!callbackWatcher2.IsComplete)
        {
            yield return null;
        }
        performer.AnimationController.PlayFightIdleAnimation();

        yield return new WaitForSeconds(0.5f);

        NotifyCompletion(ECombatActionResult.Success);
    }

    private void PlayAttackSound()
    {
        ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_BerserkerFury", 0.9f);
    }

    private void PlayPowerActionReactionVoiceOver()
    {
        ConManAudioManager.Instance.PlayVoiceOver("wray_combat_superfan_power_ability_ready");
    }
}
