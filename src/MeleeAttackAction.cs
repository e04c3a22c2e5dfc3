/*
 * Runs a close-range strike in which the performer moves to the target, hits it and returns.
 * Execute rejects missing data or a knocked-out forced target, then starts ExecuteCoroutine on the
 * CombatModule singleton. For enemy attacks on a player with an enabled defense controller, the
 * coroutine first holds a defense window open for the configured duration. The target's defense
 * result later decides whether damage is mitigated and shown as blocked. Each movement step waits
 * on the shared CallbackWatcher before the next one begins, and success is reported only after the
 * performer is back in its default position.
 */
using DG.Tweening;
using BelmeZa;
using NCalc;
using System.Collections;
using UnityEngine;

public class MeleeAttackAction : AbstractCombatAction {
    //------------------------------------------------------------------------
    #region Public Fields and Properties

    public MeleeAttackActionData CombatActionData { get; set; }

    #endregion Public Fields and Properties

    //------------------------------------------------------------------------
	#region Public and Internal Methods

    protected override void Execute() {
        if (CombatActionData == null) {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        // The target comes from ForcedTarget rather than being chosen by target type.
        CombatTeamMember target = CombatActionData.ForcedTarget;
        // A knocked-out target ends the action with CouldNotBePerformed and no coroutine is started.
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
        CombatTeamMember target = aTarget;
        // Decides whether a defense window opens, and later the camera shake strength and the orb
        // argument.
        bool isEnemyAttack = performer.Affiliation == ECombatAffiliation.Enemy;
        
        CombatDefenseController defenseController = target.GetComponent<CombatDefenseController>();
        
        if (isEnemyAttack) {
            PlayerCombatActor playerTarget = target as PlayerCombatActor;
            
            if (playerTarget != null && defenseController != null && defenseController.IsEnabled) {
                playerTarget.OpenDefenseWindow();
                
                float elapsedDuration = 0;
                // Time is accumulated from CombatTimeOperator deltas each frame; with a 0.5 second
                // window and 0.1 second deltas the loop yields five times.
                while (elapsedDuration < defenseController.WindowDuration) {
                    elapsedDuration += MonoSingleton<CombatTimeOperator>.Instance.DeltaTime;
                    yield return null;
                }

                playerTarget.CloseDefenseWindow();
            }
        }
        
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightMove, -1);
        // The shared watcher is reset to expect one step, which MoveTo completes when the
        // performer arrives.
        CallbackWatcher callbackWatcher = CallbackWatcher.Shared.Reset(1);
        Vector3 finalPosition = GetMeleeAttackPosition(performer, target);
        performer.MoveTo(finalPosition, 0.5f, callbackWatcher);
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        performer.PlayMeleeAttackAnimation();
        
        // Damage is the formula evaluated with StrengthSymbol bound to the performer's attack
        // power; a formula that doubles strength gives 20 for an attack power of 10.
        int rawDamage = performer.GetAttackPower();
        Expression expression = new Expression(CombatActionData.DamageFormula);
        expression.Parameters[StrengthSymbol] = rawDamage;
        float damage = NCalcUtil.EvaluateFloat(expression, 0);
        
        // Mitigation depends only on the target's defense controller reporting success, not on
        // isEnemyAttack.
        if (defenseController != null && defenseController.IsDefenseSuccessful) {
            damage = defenseController.GetMitigatedDamage(damage);

            MonoSingleton<CombatIndicatorOperator>.Instance.DisplayBlocked(target.transform.position, damage);
            MonoSingleton<CombatOrbOperator>.Instance.SpawnDefenseOrbs();
        } else {
            MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(target.transform.position, damage);
            MonoSingleton<CombatOrbOperator>.Instance.SpawnAttackOrbs(!isEnemyAttack);
        }

        const float attackScreenShakeDuration = 0.2f;
        // Damage is applied after the indicator and orbs, then the hurt animation plays and the
        // camera shakes for 0.2 seconds with a first argument of 0.1 for enemy attacks and 0.05
        // otherwise.
        target.Hurt(damage, true);
        target.PlayHurtAnimation();
        MonoSingleton<CombatView>.Instance.ShakeCamera(isEnemyAttack ? 0.1f : 0.05f,
            attackScreenShakeDuration);
        
        // Lets the hit play out before the jump back.
        yield return new WaitForSeconds(0.7f);
        
        performer.PlayJumpBackAnimation();
        // A fresh reset expects one step, which MoveToDefaultPosition completes when the return
        // move ends.
        callbackWatcher = CallbackWatcher.Shared.Reset(1);
        performer.MoveToDefaultPosition(0.5f, callbackWatcher);
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        performer.AnimationController.PlayFightIdleAnimation();

        yield return new WaitForSeconds(0.5f);
        NotifyCompletion(ECombatActionResult.Success);
    }

	#endregion Private Methods
}
