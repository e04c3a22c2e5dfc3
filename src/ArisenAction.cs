/*
 * Revives knocked-out team members in a staged sequence that runs as a coroutine on the
 * CombatModule singleton. Execute rejects missing data, plays a voice line and starts
 * ExecuteCoroutine. The coroutine waits for the performer's power-in animation, loops the power
 * animation and launches raindrop effects in a separate coroutine. It then plays a revive
 * animation on each knocked-out target at fixed intervals. Only after a final pause does it
 * evaluate the health formula, call Revive on targets that are still knocked out and show the
 * restored amount, and then it reports success.
 */
using BelmeZa;
using NCalc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArisenAction : AbstractCombatAction {
    /// <summary>
    /// Delay before each target in the first pass, including targets that are not knocked out; four
    /// targets take 4 × 0.7 = 2.8 seconds.
    /// </summary>
    private const float TimeBetweenResurrections = 0.7f;
    private const float TimeAfterResurrections = 1.0f;
    /// <summary>
    /// Number of raindrop objects spawned, one every 0.15 seconds, so spawning spans 14 × 0.15 =
    /// 2.1 seconds.
    /// </summary>
    private const int TotalRaindrops = 14;
    private const string VfxGameObjectName = "RaindropVfx";

    //------------------------------------------------------------------------
    #region Public Fields and Properties

    public ArisenData CombatActionData { get; set; }

    #endregion Public Fields and Properties

    //------------------------------------------------------------------------
    #region Public and Internal Methods

    protected override void Execute() {
        // Missing data completes the action at once with InvalidData and starts no coroutine.
        if (CombatActionData == null) {
            NotifyCompletion(ECombatActionResult.InvalidData);
            return;
        }

        ConManAudioManager.Instance.PlayVoiceOver("jerry_battle_arisen", pitchMin:0f);
        // Execute returns right away; completion is reported later from inside the coroutine.
        MonoSingleton<CombatModule>.Instance.StartCoroutine(ExecuteCoroutine());
    }

    #endregion Public and Internal Methods

    //------------------------------------------------------------------------
    #region Private Fields and Properties

    #endregion Private Fields and Properties

    //------------------------------------------------------------------------
    #region Private Methods

    private IEnumerator ExecuteCoroutine() {
        CombatTeamMember performer = CombatActionData.Performer;
        List<CombatTeamMember> targets = GetTargetList(performer, CombatActionData.TargetType);
        
        CallbackWatcher callbackWatcher = CallbackWatcher.Shared.Reset(1);
        PlayAttackSound();
        callbackWatcher.Reset(1);
        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerIn,
            doneCallback: callbackWatcher.CompleteStep);
        // Polls each frame until the power-in animation's done callback has completed the
        // watcher's single step.
        while (!callbackWatcher.IsComplete) {
            yield return null;
        }

        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerLoop, -1);
        
        // Started separately and never awaited, so raindrops keep spawning while the revive
        // animations play.
        MonoSingleton<CombatModule>.Instance.StartCoroutine(SpawnRaindrops(performer));
        
        int length = targets.Count;
        for (int i = 0; i < length; i++) {
            // The wait comes before the knocked-out check, so every listed target adds 0.7 seconds
            // whether or not it is revived.
            yield return new WaitForSeconds(TimeBetweenResurrections);
            
            CombatTeamMember target = targets[i];
            if (!target.IsKnockedOut) {
                continue;
            }
            
            target.AnimationController.PlayReviveAnimation();
        }

        performer.AnimationController.PlayAnimation(CombatAnimationLookup.FightPowerOut, -1);
        yield return new WaitForSeconds(TimeAfterResurrections);
        
        // The formula is evaluated with no parameters and turned into a fraction, so a result of
        // 50 gives 0.5.
        float normalizedHealth = NCalcUtil.EvaluateFloat(CombatActionData.HealthPercentFormula, 0) / 100;

        for (int i = 0; i < length; i++) {
            CombatTeamMember target = targets[i];
            // Revive and the heal number only go to targets that are still knocked out at this
            // point.
            if (!target.IsKnockedOut) {
                continue;
            }
            
            float healthRestored = target.Revive(normalizedHealth);
            MonoSingleton<CombatIndicatorOperator>.Instance.DisplayHeal(target.transform.position, (int)healthRestored);
        }

        NotifyCompletion(ECombatActionResult.Success);
    }

    private static IEnumerator SpawnRaindrops(Component aPerformer) {
        // The performer is used only to reach its animation controller's movie clip library, which
        // each drop initializes from.
        CombatActorAnimationController animationController = aPerformer.GetComponent<CombatActorAnimationController>();
        MovieClipLibrary library = animationController.MovieClipAsset.library;

        // All drops are placed around the first player slot's position, not around the performer.
        Vector3 basePosition = MonoSingleton<CombatModule>.Instance.CurrentCombat.View.OnePlayerSlot.position;
        
        for (int i = 0; i < TotalRaindrops; i++) {
            // Random spread relative to that slot: x within ±1.5, a fixed y of -0.2, and z within
            // ±6.
            Vector3 offset = new Vector3(Random.Range(-1.5f, 1.5f), -0.2f, Random.Range(-6f, 6f));
            GameObject raindropVfxGameObject = new GameObject(VfxGameObjectName);
            raindropVfxGameObject.transform.position = basePosition + offset;
            RaindropVfx vfx = raindropVfxGameObject.AddComponent<RaindropVfx>();
            vfx.Initialize(library);

            yield return new WaitForSeconds(0.15f);
        }
    }

    private static void PlayAttackSound() {
        ConManAudioManager.Instance.PlaySFX("sfx_SuperfanPower_Back_from_the_dead", 0.9f, 0.3f);
    }

    #endregion Private Methods
}
