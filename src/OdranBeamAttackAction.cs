/*
 * Performs a beam attack that splits one damage roll into sixteen hits and then knocks the target
 * out. Execute picks a single target by target type and stops early if that target is already
 * knocked out. The coroutine opens a defense window whenever the target is a player with an
 * enabled defense controller. It then walks the performer to an offset from the melee position,
 * waits for the anticipation animation, and starts the hit animation, applying the hits 0.2
 * seconds apart while it plays. One shared CallbackWatcher is reset before each animation or move
 * and polled until that step completes.
 */
using DG.Tweening;
using BelmeZa;
using NCalc;
using System.Collections;
using UnityEngine;

public class OdranBeamAttackAction : AbstractCombatAction {
    /// <summary>
    /// Added to the melee attack position, so the performer stops 4.5 units along x and -1.85 along
    /// z from where a melee attacker would.
    /// </summary>
    private static readonly Vector3 PerformerPositionOffset = new Vector3(4.5f, 0f, -1.85f);

    private const float RunToPositionDuration = 1f;
    private const float IntervalBetweenHits = 0.2f;
    /// <summary>
    /// Number of beam hits that the total damage is divided into.
    /// </summary>
    private const int TotalHitCounts = 16;
    
    //------------------------------------------------------------------------
    #region Public Fields and Properties

    public OdranBeamAttackData CombatActionData { get; set; }

    #endregion Public Fields and Properties

    //------------------------------------------------------------------------
	#region Public and Internal Methods

    protected override void Execute() {
        if (CombatActionData == null) {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        CombatTeamMember target = GetSingleTarget(CombatActionData.Performer, CombatActionData.TargetType);
        if (target.IsKnockedOut) {
            NotifyCompletion(ECombatActionResult.CouldNotBePerformed);
            return;
        }

        MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine(target));
    }

    #endregion Public and Internal Methods

    //------------------------------------------------------------------------
    #region Private Fields and Properties

    #endregion Private Fields and Properties

    //------------------------------------------------------------------------
    #region Private Methods

    private IEnumerator ExecuteCoroutine(CombatTeamMember aTarget) {
        CombatTeamMember performer = CombatActionData.Performer;
        CombatDefenseController defenseController = aTarget.GetComponent<CombatDefenseController>();
        
        // No affiliation check is made here, so any player target with an enabled defense
        // controller gets a window.
        PlayerCombatActor playerTarget = aTarget as PlayerCombatActor;
        
        if (playerTarget != null && defenseController != null && defenseController.IsEnabled) {
            playerTarget.OpenDefenseWindow();

            float elapsedDuration = 0;
            while (elapsedDuration < defenseController.WindowDuration) {
                elapsedDuration += MonoSingleton<CombatTimeOperator>.Instance.DeltaTime;
                yield return null;
            }

            playerTarget.CloseDefenseWindow();
        }
        
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicWalk, -1);
        Vector3 finalPosition = GetMeleeAttackPosition(performer, aTarget) + PerformerPositionOffset;
        CallbackWatcher callbackWatcher = CallbackWatcher.Shared.Reset(1);
        // The move uses a linear ease over RunToPositionDuration seconds and completes the
        // watcher's step on arrival.
        performer.MoveTo(finalPosition, RunToPositionDuration, Ease.Linear, callbackWatcher);
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        callbackWatcher.Reset(1);
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightAnticipate,
            doneCallback: callbackWatcher.CompleteStep);
        PlayActionSound();
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        callbackWatcher.Reset(1);
        // The hit animation is started but not awaited here; damage is dealt while it runs, and
        // the wait happens after the knockout.
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightHit,
            doneCallback: callbackWatcher.CompleteStep);
        
        int rawDamage = performer.GetAttackPower();
        Expression expression = new Expression(CombatActionData.DamageFormula);
        expression.Parameters[StrengthSymbol] = rawDamage;
        float damage = NCalcUtil.EvaluateFloat(expression, 0);
        
        if (defenseController != null && defenseController.IsDefenseSuccessful) {
            damage = defenseController.GetMitigatedDamage(damage);
        }
        
        // Mitigation is applied once to the total before splitting, so a total of 80 gives 5 per
        // hit across 16 hits.
        damage /= TotalHitCounts;
        
        for (int i = 0; i < TotalHitCounts; i++) {
            aTarget.Hurt(damage);
            aTarget.PlayHurtAnimation();
            MonoSingleton<CombatView>.Instance.ShakeCamera(0.05f, IntervalBetweenHits);

            if (defenseController != null && defenseController.IsDefenseSuccessful) {
                MonoSingleton<CombatIndicatorOperator>.Instance.DisplayBlocked(aTarget.transform.position, damage);
            } else {
                MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(aTarget.transform.position, damage);
            }

            // There is no wait after the last hit, so the hits span 15 × 0.2 = 3 seconds.
            if (i < TotalHitCounts - 1) {
                yield return new WaitForSeconds(IntervalBetweenHits);
            }
        }

        // Orbs spawn once for the whole attack, after all hits have landed.
        if (defenseController != null && defenseController.IsDefenseSuccessful) {
            MonoSingleton<CombatOrbOperator>.Instance.SpawnDefenseOrbs();
        } else {
            MonoSingleton<CombatOrbOperator>.Instance.SpawnAttackOrbs(false);
        }

        // The target is knocked out after the hits regardless of how much damage they dealt.
        aTarget.ApplyKnockOut();
        
        // Waits for the FightHit animation started before the hits, which may already have
        // finished.
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }

        // The walk animation plays again for the return trip, which reuses the same watcher.
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicWalk, -1);
        callbackWatcher.Reset(1);
        performer.MoveToDefaultPosition(0.5f, callbackWatcher);
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        performer.AnimationController.PlayFightIdleAnimation();

        yield return new WaitForSeconds(0.5f);
        NotifyCompletion(ECombatActionResult.Success);
    }

    private static void PlayActionSound() {
        ConManAudioManager.Instance.PlaySFX("sfx_battle_AlienLargeBeamAttack", 0.9f);
    }

    #endregion Private Methods
}
