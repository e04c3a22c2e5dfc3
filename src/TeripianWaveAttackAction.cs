/*
 * Hits every target that is not knocked out with a single wave whose damage is rolled once and
 * then mitigated per target. Execute filters the target list before starting the coroutine, so a
 * list of four with one knocked out yields three targets. The coroutine opens defense windows on
 * every target with a defense controller, waits a fixed second, and closes the windows of targets
 * that have not defended successfully. It then plays the anticipation and hit animations, applying
 * damage 0.2 seconds into the hit. Each target's own defense result decides whether it takes the
 * mitigated amount with blocked feedback or the full amount.
 */
using BelmeZa;
using NCalc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeripianWaveAttackAction : AbstractCombatAction {
    //------------------------------------------------------------------------
    #region Public Fields and Properties

    public TeripianWaveAttackData CombatActionData { get; set; }

    #endregion Public Fields and Properties

    //------------------------------------------------------------------------
    #region Public and Internal Methods

    protected override void Execute() {
        if (CombatActionData == null) {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        List<CombatTeamMember> targetList = GetTargetList(CombatActionData.Performer, CombatActionData.TargetType);
        // FindAll returns a new list holding only targets standing at Execute time; an empty list
        // still runs all the animations and reports success.
        targetList = targetList.FindAll(x => !x.IsKnockedOut);

        MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine(targetList));
    }

    #endregion Public and Internal Methods

    //------------------------------------------------------------------------
    #region Private Fields and Properties

    #endregion Private Fields and Properties

    //------------------------------------------------------------------------
    #region Private Methods

    private IEnumerator ExecuteCoroutine(List<CombatTeamMember> aTargetList) {
        CombatTeamMember performer = CombatActionData.Performer;
        int length = aTargetList.Count;

        for (int i = 0; i < length; i++) {
            CombatTeamMember target = aTargetList[i];
            PlayerCombatActor playerTarget = (PlayerCombatActor)target;
            CombatDefenseController defenseController = target.GetComponent<CombatDefenseController>();
            
            // This window opens without checking IsEnabled or the performer's affiliation, and it
            // is timed by the fixed wait below rather than by WindowDuration.
            if (defenseController != null) {
                playerTarget.OpenDefenseWindow();
            }
        }

        const float anticipationDuration = 1f;
        yield return new WaitForSeconds(anticipationDuration);

        for (int i = 0; i < length; i++) {
            CombatTeamMember target = aTargetList[i];
            PlayerCombatActor playerTarget = (PlayerCombatActor)target;
            CombatDefenseController defenseController = target.GetComponent<CombatDefenseController>();

            // Windows of targets whose defense already succeeded are left as they are; the rest
            // are closed.
            if (defenseController != null && !defenseController.IsDefenseSuccessful) {
                playerTarget.CloseDefenseWindow();
            }
        }

        CallbackWatcher callbackWatcher = CallbackWatcher.Shared.Reset(1);
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightAnticipate,
            doneCallback: callbackWatcher.CompleteStep);
        PlayAttackSound();
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        callbackWatcher.Reset(1);
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightHit,
            doneCallback: callbackWatcher.CompleteStep);
        
        const float attackDuration = 0.2f;
        // Damage lands 0.2 seconds after the hit animation starts, while it is still playing.
        yield return new WaitForSeconds(attackDuration);

        int rawDamage = performer.GetAttackPower();
        Expression expression = new Expression(CombatActionData.DamageFormula);
        expression.Parameters[StrengthSymbol] = rawDamage;
        // Evaluated once, so every target starts from this same base value.
        float baseDamage = NCalcUtil.EvaluateFloat(expression, 0);

        length = aTargetList.Count;
        
        for (int i = 0; i < length; i++) {
            CombatTeamMember target = aTargetList[i];
            float damage = baseDamage;
            CombatDefenseController defenseController = target.GetComponent<CombatDefenseController>();
            
            if (defenseController != null && defenseController.IsDefenseSuccessful) {
                // Mitigation starts from baseDamage for each target, so one target's block does
                // not change another target's damage.
                damage = defenseController.GetMitigatedDamage(baseDamage);

                MonoSingleton<CombatIndicatorOperator>.Instance.DisplayBlocked(target.transform.position, damage);
                MonoSingleton<CombatOrbOperator>.Instance.SpawnDefenseOrbs();
            } else {
                MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(target.transform.position, damage);
                MonoSingleton<CombatOrbOperator>.Instance.SpawnAttackOrbs(false);
            }
            
            target.Hurt(damage, true);
            target.PlayHurtAnimation();
        }
        
        // One camera shake for the whole wave, after all targets have been hurt.
        MonoSingleton<CombatView>.Instance.ShakeCamera(0.05f, 0.2f);
        
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        performer.AnimationController.PlayFightIdleAnimation();

        // The same 0.2 second constant also serves as the pause before reporting success.
        yield return new WaitForSeconds(attackDuration);
        NotifyCompletion(ECombatActionResult.Success);
    }

    private void PlayAttackSound() {
        ConManAudioManager.Instance.PlaySFX("sfx_battle_AlienPulseWaveAttack", 0.9f, 0f, 0.5f);
    }

    #endregion Private Methods
}
