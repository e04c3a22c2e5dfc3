/*
 * Beam power against one target chosen by TargetType. Execute refuses missing data or a
 * knocked-out target, then hands the sequence to a coroutine hosted on the CombatModule singleton.
 * The coroutine moves through run-in, power-in, damage ticks, power-out and return. It holds at
 * each step by polling the shared CallbackWatcher, which is reset to one step before each wait and
 * completed by that step's animation or move. Success is reported only at the end of the
 * coroutine.
 */
using DG.Tweening;
using BelmeZa;
using NCalc;
using System.Collections;
using UnityEngine;

/// <summary>
/// Power beam: the performer runs in, deals formula damage in 16 ticks 0.1 s apart, then knocks the
/// target out.
/// </summary>
public class BeamBlastAction : AbstractCombatAction {
    /// <summary>
    /// Added to the melee position so the performer fires from 4.5 units away.
    /// </summary>
    private static readonly Vector3 PerformerPositionOffset = new Vector3(-4.5f, 0, 0);
    
    /// <summary>
    /// The run-in uses a linear ease over this one second.
    /// </summary>
    private const float RunToPositionDuration = 1f;
    private const float IntervalBetweenHits = 0.1f;
    /// <summary>
    /// Waits fall only between ticks, so 16 ticks at 0.1 s span 15 intervals, 1.5 s in all.
    /// </summary>
    private const int TotalHitCounts = 16;

    //------------------------------------------------------------------------
    #region Public Fields and Properties

    public BeamBlastData CombatActionData { get; set; }

    #endregion Public Fields and Properties

    //------------------------------------------------------------------------
    #region Public and Internal Methods

    protected override void Execute() {
        if (CombatActionData == null) {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        // The target is resolved relative to the performer, so the same TargetType can point at
        // either side.
        CombatTeamMember target = GetSingleTarget(CombatActionData.Performer, CombatActionData.TargetType);
        // A knocked-out target ends the action before the voice-over or any animation plays.
        if (target.IsKnockedOut) {
            NotifyCompletion(ECombatActionResult.CouldNotBePerformed);
            return;
        }
        
        ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_radiant_blast", pitchMin: 0f);
        
        // Execute returns at once; completion is reported later from inside the coroutine.
        MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine(target));
    }

    #endregion Public and Internal Methods

    //------------------------------------------------------------------------
    #region Private Fields and Properties

    #endregion Private Fields and Properties

    //------------------------------------------------------------------------
    #region Private Methods

    private IEnumerator ExecuteCoroutine(CombatTeamMember aTarget) {
        // No defense window is opened, so this attack is never checked for a block.
        CombatTeamMember performer = CombatActionData.Performer;
        CombatTeamMember target = aTarget;
        
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicRun, -1);
        Vector3 finalPosition = GetMeleeAttackPosition(performer, target) + PerformerPositionOffset;
        // MoveTo completes the single step on arrival, and the loop below polls once per frame
        // until then.
        CallbackWatcher callbackWatcher = CallbackWatcher.Shared.Reset(1);
        performer.MoveTo(finalPosition, RunToPositionDuration, Ease.Linear, callbackWatcher);
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        // The same watcher is reused for the power-in animation, and the sound starts together
        // with it.
        callbackWatcher.Reset(1);
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerIn,
            doneCallback: callbackWatcher.CompleteStep);
        PlayAttackSound();
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        // The power loop keeps playing through every tick until FightPowerOut replaces it.
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerLoop, -1);
        
        int rawDamage = performer.GetAttackPower();
        // The formula is parsed on each execution, with the performer's attack power bound under
        // StrengthSymbol.
        Expression expression = new Expression(CombatActionData.DamageFormula);
        expression.Parameters[StrengthSymbol] = rawDamage;
        // The total is split evenly, e.g. 320 gives 16 ticks of 20.
        float damage = NCalcUtil.EvaluateFloat(expression, 0) / TotalHitCounts;
        
        for (int i = 0; i < TotalHitCounts; i++) {
            // Every tick applies the same per-tick value, so rounding or mitigation inside Hurt
            // repeats 16 times.
            target.Hurt(damage);
            target.PlayHurtAnimation();
            MonoSingleton<CombatView>.Instance.ShakeCamera(0.05f, 0.2f);
            // The indicator shows the per-tick amount, not the total.
            MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(target.transform.position, damage);

            if (i < TotalHitCounts - 1) {
                yield return new WaitForSeconds(IntervalBetweenHits);
            }
        }

        // Knockout follows the last tick whatever health is left.
        target.ApplyKnockOut();
        
        callbackWatcher.Reset(1);
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerOut,
            doneCallback: callbackWatcher.CompleteStep);
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }

        // The voice-over and the jump back start together as the return move begins.
        PlayPowerActionReactionVoiceOver();
        performer.PlayJumpBackAnimation();
        callbackWatcher.Reset(1);
        performer.MoveToDefaultPosition(0.5f, callbackWatcher);
        
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        performer.AnimationController.PlayFightIdleAnimation();

        // Success is reported 0.5 s after the idle animation starts.
        yield return new WaitForSeconds(0.5f);
        NotifyCompletion(ECombatActionResult.Success);
    }

    private void PlayAttackSound() {
        ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_BeamBlast", 0.9f);
    }

    private void PlayPowerActionReactionVoiceOver() {
        ConManAudioManager.Instance.PlayVoiceOver("wray_combat_superfan_power_ability_ready", pitchMin:0f);
    }
    
    #endregion Private Methods
}
