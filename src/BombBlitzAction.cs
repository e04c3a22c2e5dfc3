/*
 * Runs a ranged power that fires three missiles at every target and waits for all of them to land
 * before finishing. ExecuteCoroutine moves the performer, then spawns missiles round by round:
 * missile 0 for each target, then missile 1, then missile 2. Each MissileVfx flies on its own and
 * calls OnMissileLanded, which applies damage, spawns an explosion and counts the landing. The
 * coroutine and these callbacks share the performer, the per-missile damage and the launched and
 * landed counters, and the coroutine only moves on once the landed count catches up with the
 * launched count.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using BelmeZa;
using UnityEngine;

public class BombBlitzAction : AbstractCombatAction
{
    private static readonly Vector3 PerformerPositionOffset = new Vector3(1, 0, 0);
    private const float RunToPositionDuration = 0.3f;

    public BombBlitzData CombatActionData { get; set; }

    private const float WaitBeforeFirstMissile = 0.5f;
    private const float IntervalBetweenMissiles = 0.1f;
    private const int MissilesPerTarget = 3;

    private const string VfxGameObjectName = "MissileVFX";

    private const float WaitAfterLastMissile = 0.5f;

    /// <summary>
    /// Stored so SpawnExplosion, which runs from missile callbacks, can reach the performer's movie
    /// clip library.
    /// </summary>
    private CombatTeamMember mPerformer;
    private float mDamagePerMissile;
    /// <summary>
    /// Incremented at spawn and compared with mLandedMissiles so the coroutine knows when every
    /// missile has landed.
    /// </summary>
    private int mLaunchedMissiles;
    private int mLandedMissiles;

    private void SpawnMissile(Component aPerformer, CombatTeamMember aTarget, int aIndex)
    {
        mLaunchedMissiles++;

        var performerAnimationController = aPerformer.GetComponent<CombatActorAnimationController>();
        MovieClipLibrary movieClipLibrary = performerAnimationController.MovieClipAsset.library as MovieClipLibrary;
        GameObject vfxContainer = new GameObject(VfxGameObjectName);
        vfxContainer.transform.SetParent(aPerformer.transform, false);
        vfxContainer.transform.localPosition = Vector3.zero;
        MissileVfx missile = vfxContainer.AddComponent<MissileVfx>();
        // Only the third missile of a round, index 2, is flagged; OnMissileLanded passes this flag
        // to Hurt.
        missile.IsTargetLastMissile = (aIndex == (MissilesPerTarget - 1));
        missile.AttackTarget = aTarget;
        // The performer's own movie clip library supplies the missile graphics.
        missile.Initialize(movieClipLibrary, OnMissileLanded);
    }

    private void OnMissileLanded(MissileVfx aMissileVfx)
    {
        var attackTarget = aMissileVfx.AttackTarget;
        // A target already knocked out by an earlier missile takes no more damage, but the shake,
        // explosion, destruction and landed count below still happen so the counters still meet.
        if (!attackTarget.IsKnockedOut)
        {
            attackTarget.Hurt(mDamagePerMissile, aMissileVfx.IsTargetLastMissile);
            attackTarget.PlayHurtAnimation();
            MonoSingleton<CombatIndicatorOperator>.Instance.DisplayDamage(attackTarget.transform.position, mDamagePerMissile);
        }
        MonoSingleton<CombatView>.Instance.ShakeCamera(IntervalBetweenMissiles, 0.2f);
        SpawnExplosion(attackTarget);
        aMissileVfx.gameObject.Destroy();
        // Counted last, after the missile is destroyed, so the coroutine cannot resume before this
        // landing's effects are spawned.
        mLandedMissiles++;
    }

    private void SpawnExplosion(UnityBehaviour aTarget)
    {
        var performerAnimationController = mPerformer.GetComponent<CombatActorAnimationController>();
        MovieClipLibrary movieClipLibrary = performerAnimationController.MovieClipAsset.library as MovieClipLibrary;
        GameObject vfxContainer = new GameObject(VfxGameObjectName);
        // Parented to the combat view, not the target, so the explosion stays in place even if the
        // target moves or is removed.
        vfxContainer.transform.SetParent(MonoSingleton<CombatModule>.Instance.CurrentCombat.View.transform, false);
        // Placed one unit closer to the camera along z than the target and tilted 35° about x, the
        // same tilt the missiles use.
        vfxContainer.transform.position = aTarget.transform.position + new Vector3(0, 0, -1);
        vfxContainer.transform.localRotation = Quaternion.Euler(35f, 0f, 0f);
        MissileExplosionVfx explosion = vfxContainer.AddComponent<MissileExplosionVfx>();
        explosion.Initialize(movieClipLibrary);
    }

    protected override void Execute()
    {
        if (CombatActionData == null)
        {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_bomb_blitz");
        MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine());
    }

    private IEnumerator ExecuteCoroutine()
    {
        mPerformer = CombatActionData.Performer;

        int rawDamage = mPerformer.GetAttackPower();
        var expression = new NCalc.Expression(CombatActionData.DamageFormula);
        expression.Parameters[StrengthSymbol] = rawDamage;
        // The formula's total is split evenly over the three missiles each target receives, e.g. a
        // formula result of 90 gives 30 per missile.
        mDamagePerMissile = NCalcUtil.EvaluateFloat(expression, 0f) / (float)MissilesPerTarget;

        // The target list is taken once, so a target knocked out mid-barrage still receives its
        // remaining missiles.
        List<CombatTeamMember> targets = GetTargetList(mPerformer, CombatActionData.TargetType);

        var callbackWatcher = CallbackWatcher.Shared.Reset();
        mPerformer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicRun, -1, null);
        // The offset is passed directly as the destination of the run.
        mPerformer.MoveTo(PerformerPositionOffset, RunToPositionDuration, Ease.Linear, callbackWatcher);
        while (!callbackWatcher.IsComplete)
        {
            yield return null;
        }

        mPerformer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerOut, 1, null);

        yield return new WaitForSeconds(WaitBeforeFirstMissile);

        PlayAttackSound();

        // The outer loop is the missile index, so with two targets the order is A0, B0, A1, B1,
        // A2, B2, one every 0.1 s.
        for (int j=0; j<MissilesPerTarget; j++)
        {
            for (int i = 0, length = targets.Count; i < length; i++)
            {
                SpawnMissile(mPerformer, targets[i], j);
                yield return new WaitForSeconds(IntervalBetweenMissiles);
            }
        }

        // Missiles land asynchronously after their tweens, so this waits for the last landing
        // callback before the performer withdraws.
        while (mLandedMissiles < mLaunchedMissiles)
        {
            yield return null;
        }

        yield return new WaitForSeconds(WaitAfterLastMissile);

        mPerformer.PlayJumpBackAnimation();
        // The same watcher from the opening run is reset and reused for the return move.
        callbackWatcher.Reset();
        mPerformer.MoveToDefaultPosition(0.5f, callbackWatcher);
        while (!callbackWatcher.IsComplete)
        {
            yield return null;
        }
        mPerformer.AnimationController.PlayFightIdleAnimation();

        yield return new WaitForSeconds(0.5f);

        NotifyCompletion(ECombatActionResult.Success);
    }

    private static void PlayAttackSound()
    {
        ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_MissileStrike", 0.9f);
    }
}
