/*
 * Performs an attack from the performer's own position, with no movement: an anticipation, a
 * single hit and a return to idle. Execute picks one target by target type and rejects missing
 * data or a knocked-out target before starting the coroutine on the CombatModule singleton. Enemy
 * attacks on a player with an enabled defense controller first hold a defense window open for its
 * duration. That controller's result later decides whether damage is mitigated and shown as
 * blocked. The coroutine waits for the anticipation through the shared CallbackWatcher, applies
 * the damage at once and reports success after two half-second pauses.
 */
using DG.Tweening;
using BelmeZa;
using NCalc;
using System.Collections;
using UnityEngine;

public class RangedAttackAction : AbstractCombatAction {
    //------------------------------------------------------------------------
    #region Public Fields and Properties

    public RangedAttackActionData CombatActionData { get; set; }

    #endregion Public Fields and Properties

    //------------------------------------------------------------------------
	#region Public and Internal Methods

    protected override void Execute() {
        if (CombatActionData == null) {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        CombatTeamMember target = GetSingleTarget(CombatActionData.Performer, CombatActionData.TargetType);
        // A knocked-out target ends the action with CouldNotBePerformed before any animation plays.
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
        // Gates the defense window and picks the shake strength and orb argument below.
        bool isEnemyAttack = performer.Affiliation == ECombatAffiliation.Enemy;
        CombatDefenseController defenseController = target.GetComponent<CombatDefenseController>();
        
        if (isEnemyAttack) {
            PlayerCombatActor playerTarget = target as PlayerCombatActor;
            
            if (playerTarget != null && defenseController != null && defenseController.IsEnabled) {
                playerTarget.OpenDefenseWindow();

                float elapsedDuration = 0;
                // Window time is accumulated from CombatTimeOperator deltas each frame until
                // WindowDuration is reached.
                while (elapsedDuration < defenseController.WindowDuration) {
                    elapsedDuration += MonoSingleton<CombatTimeOperator>.Instance.DeltaTime;
                    yield return null;
                }

                playerTarget.CloseDefenseWindow();
            }
        }

        CallbackWatcher callbackWatcher = CallbackWatcher.Shared.Reset(1);
        // The anticipation completes the watcher's single step, and the attack sound starts in the
        // same frame.
        performer.PlayRangedAnticipation(callbackWatcher);
        PlayAttackSound();
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }
        
        // The hit animation is not awaited, so damage lands in the same frame the animation
        // starts.
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightHit, -1);

        int rawDamage = performer.GetAttackPower();
        Expression expression = new Expression(CombatActionData.DamageFormula);
        expression.Parameters[StrengthSymbol] = rawDamage;
        // Evaluated with StrengthSymbol bound to attack power; a formula that adds 5 to strength
        // gives 17 for an attack power of 12.
        float damage = NCalcUtil.EvaluateFloat(expression, 0);
        
        if (defenseController != null && defenseController.IsDefenseSuccessful) {
            damage = defenseController.GetMitigatedDamage(damage);

            MonoSingleton<CombatIndicatorOperator>.Instance.DisplayBlocked(target.transform.position, damage);
            MonoSingleton<CombatOrbOperator>.Instance.SpawnDefenseOrbs();
        } else {
            MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(target.transform.position, damage);
            MonoSingleton<CombatOrbOperator>.Instance.SpawnAttackOrbs(!isEnemyAttack);
        }

        const float attackScreenShakeDuration = 0.2f;
        // Uses the ranged hurt animation, and the shake's first argument is 0.1 for enemy attacks
        // and 0.05 otherwise.
        target.Hurt(damage, true);
        target.PlayRangedHurtAnimation();
        MonoSingleton<CombatView>.Instance.ShakeCamera(isEnemyAttack ? 0.1f : 0.05f,
            attackScreenShakeDuration);
        
        yield return new WaitForSeconds(0.5f);

        performer.AnimationController.PlayFightIdleAnimation();

        yield return new WaitForSeconds(0.5f);
        NotifyCompletion(ECombatActionResult.Success);
    }

    private void PlayAttackSound() {
        // Only enemy performers can produce a sound here; for any other performer the cast gives
        // null and nothing plays.
        EnemyCombatActor enemyPerformer = CombatActionData.Performer as EnemyCombatActor;

        if (enemyPerformer != null) {
            // Only the three Capuli ids have a sound; every other enemy attacks silently.
            switch (enemyPerformer.EnemyId) {
                case EEnemy.Capuli:
                case EEnemy.CapuliMarksman:
                case EEnemy.CapuliAssassin:
                    ConManAudioManager.Instance.PlaySFX("sfx_battle_AliensLaserRifleAttack", 0.9f, 0.25f);
                    break;
            }
        }
    }

	#endregion Private Methods
}
