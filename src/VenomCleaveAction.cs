/*
 * Runs the Venom Cleave power move as a coroutine on CombatModule. The performer runs to a fixed
 * spot, plays the power-in animation and spawns a poison cloud. It then lunges forward while
 * giving a poison debuff and effect to each target that is not knocked out. After that it plays
 * the power-out animation, jumps back to its default position and reports Success. One shared
 * CallbackWatcher is reset to a single step before each phase. The coroutine waits for that step
 * to complete, through a tween or an animation callback, before moving on.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class VenomCleaveAction : AbstractCombatAction
{
    private const float RunToPositionDuration = 1f;
    private const float CleaveAnimationDuration = 0.23f;
    private const float TimeBetweenEffects = 0.07f;

    private const string CloudsGameObjectName = "PoisonClouds";
    private const string VfxGameObjectName = "Poison";

    /// <summary>
    /// This is a world-space point. The actor runs to it before attacking, whatever its starting
    /// slot.
    /// </summary>
    private static readonly Vector3 PerformerStartPosition = new Vector3(71.32f, 0, -246.59f);

    public VenomCleaveData CombatActionData
    {
        get;
        set;
    }

    protected override void Execute()
    {
        // Without data there is nothing to run, so the action ends as InvalidData straight away and
        // never starts the coroutine.
        if (CombatActionData == null)
        {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_venom_cleave", 1f, 0, 0);
        CombatModule.Instance.StartCoroutine(ExecuteCoroutine());
    }
    private IEnumerator ExecuteCoroutine()
    {
        var performer = CombatActionData.Performer;
        var targets = GetTargetList(performer, CombatActionData.TargetType);

        // The watcher is the shared instance, so each Reset(1) starts a new phase that one
        // CompleteStep will finish.
        var callbackWatcher = CallbackWatcher.Shared.Reset(1);

        var initialPosition = performer.transform.localPosition;
        // The actor is briefly put at its default spot so the destination is measured from there
        // and not from where it stands now; its real position is put back before the move starts.
        performer.transform.localPosition = Vector3.zero;
        var destination = performer.transform.InverseTransformPoint(PerformerStartPosition);
        performer.transform.localPosition = initialPosition;

        performer.AnimationController.PlayAnimation(CombatAnimationLookup.BasicRun);
        performer.MoveTo(destination, RunToPositionDuration, Ease.Linear, callbackWatcher);

        while (!callbackWatcher.IsComplete) yield return null;

        performer.AnimationController.PlayFightIdleAnimation();

        yield return new WaitForSeconds(0.2f);

        PlayAttackSound();

        callbackWatcher.Reset(1);

        performer.AnimationController.PlayAnimation(
            CombatAnimationLookup.FightPowerIn,
            1,
            callbackWatcher.CompleteStep
        );

        while (!callbackWatcher.IsComplete) yield return null;

        // The cloud is spawned only after the power-in animation's callback has fired.
        CreatePoisonClouds(performer);
        callbackWatcher.Reset(1);

        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerAttack);
        // The short forward lunge tween runs at the same time as the target loop below, and its
        // completion is awaited only after every target has been handled.
        performer.MoveTo(performer.transform.localPosition + new Vector3(0, 0, -9.8f), CleaveAnimationDuration, Ease.Linear, callbackWatcher);

        var iteration = 0;
        var length = targets.Count;

        // With exactly three targets, the first two swap places, so the target at index 1 is
        // poisoned first.
        if (length == 3)
        {
            var temp = targets[0];
            targets[0] = targets[1];
            targets[1] = temp;
        }

        while (iteration < targets.Count)
        {
            var target = targets[iteration];
            // Knocked-out targets are skipped with no delay, so only live targets add the gap
            // between effects.
            if (target.IsKnockedOut)
            {
                iteration++;
                continue;
            }

            CreatePoisonEffect(performer, target);

            target.PlayHurtAnimation();
            yield return new WaitForSeconds(TimeBetweenEffects);

            iteration++;
        }

        while (!callbackWatcher.IsComplete) yield return null;
        callbackWatcher.Reset(1);

        performer.AnimationController.PlayAnimation(
            CombatAnimationLookup.FightPowerOut,
            1,
            callbackWatcher.CompleteStep
        );

        while (!callbackWatcher.IsComplete) yield return null;
        yield return new WaitForSeconds(0.5f);

        callbackWatcher.Reset(1);

        // The jump-back animation and the return tween start together, and only the tween
        // finishing completes the step.
        performer.PlayJumpBackAnimation();
        performer.MoveToDefaultPosition(0.5f, callbackWatcher);

        while (!callbackWatcher.IsComplete) yield return null;

        performer.AnimationController.PlayFightIdleAnimation();

        yield return new WaitForSeconds(0.5f);

        NotifyCompletion(ECombatActionResult.Success);
    }

    private static void CreatePoisonClouds(Component aPerformer)
    {
        var skeletonAnimationController = aPerformer.GetComponent<CombatActorAnimationController>();
        var library = skeletonAnimationController.MovieClipAsset.library;

        var newObject = new GameObject(VfxGameObjectName);
        newObject.transform.SetParent(CombatModule.Instance.CurrentCombat.View.transform, false);
        // The cloud is placed 8 units above and 10 units behind the performer in world space, but
        // it is parented to the combat view, so it stays where it is when the performer moves.
        newObject.transform.position = aPerformer.transform.position + new Vector3(0, 8, -10);

        newObject.transform.localRotation = Quaternion.Euler(35, 0, 0);

        var vfx = newObject.AddComponent<PoisonCloudsVfx>();
        vfx.Initialize(library);
    }
    private void CreatePoisonEffect(Component aPerformer, CombatTeamMember aTarget)
    {
        var newObject = new GameObject(VfxGameObjectName);
        // The effect object is parented to the target so it follows that target.
        newObject.transform.SetParent(aTarget.transform, false);
        newObject.transform.localPosition = Vector3.zero;
        var vfx = newObject.AddComponent<PoisonVfx>();
        vfx.Initialize();
        var effectController = aTarget.GetComponent<CombatEffectController>();

        var debuff = effectController.AddEffect<PoisonDebuff>();
        // The stored value is a percentage of maximum health, so 5 with a maximum of 200 gives 10
        // damage per tick.
        debuff.DamagePerTick = aTarget.MaximumHealth * (CombatActionData.HealthPercentageLostPerTick / 100f);
        debuff.TickInterval = CombatActionData.TicksInterval;
        debuff.TotalTicks = CombatActionData.TotalPoisonTicks;
        debuff.IsFirstTickWhenApplied = CombatActionData.IsFirstTimeOnApply;
        debuff.SetVfx(vfx);
        debuff.Activate();
    }

    private static void PlayAttackSound()
    {
        ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_VenomFangs", 0.9f, 0, 0);
    }
}
