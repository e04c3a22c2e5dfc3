/*
 * Runs the combat tutorial as one scripted coroutine. Init subscribes to the current combat's
 * ready and ended events. OnCombatReady unsubscribes itself and starts
 * ManageTutorialFlowCoroutine, and OnCombatEnded spawns loot from the first
 * AliensInvasionGameEvent template. The coroutine goes through fixed steps in order: attack,
 * defend, collect an orb, collect a large power orb, then activate the power ability. Each step
 * blocks input or pauses combat time, opens a dialog, then unblocks input and moves a pointer
 * until that step's condition holds. BlockCombatInputs and UnblockCombatInputs toggle both the
 * broadcast input block and the combat camera's PhysicsRaycaster, so each step relies on them
 * being called in pairs.
 */
using System.Collections;
using com.garrarel.conman.gameevent.specialization;
using DG.Tweening;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;

public class CombatTutorialOperator : MonoSingleton<CombatTutorialOperator>
{
    /// <summary>
    /// Dialog reference ids passed to DialogModule.StartDialog, used in the order A, B, C, D as the
    /// tutorial advances.
    /// </summary>
    private const int TutorialAReferenceId = 24;
    private const int TutorialBReferenceId = 26;
    private const int TutorialCReferenceId = 28;
    private const int TutorialDReferenceId = 29;

    public bool IsRunning = true;
    public float TimeScale = 1;

    private Combat mCurrentCombat;
    /// <summary>
    /// Handle of the running tutorial coroutine, kept so OnDestroy can stop it; it stays null until
    /// CombatReady has fired.
    /// </summary>
    private IEnumerator mTutorialFlowCoroutine;

    protected void OnDestroy()
    {
        if (mTutorialFlowCoroutine != null)
        {
            StopCoroutine(mTutorialFlowCoroutine);
            mTutorialFlowCoroutine = null;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Reads CurrentCombat once, so CombatModule must already hold a combat when Init runs; both
    /// handlers stay bound to that one combat instance.
    /// </summary>
    protected override void Init()
    {
        mCurrentCombat = MonoSingleton<CombatModule>.Instance.CurrentCombat;
        mCurrentCombat.CombatReady += OnCombatReady;
        mCurrentCombat.CombatEnded += OnCombatEnded;
    }

    private void OnCombatEnded()
    {
        AliensInvasionGameEvent gameEventTemplate = MonoSingleton<TemplateManager>.Instance.GetFirstTemplate<AliensInvasionGameEvent>();
        GameEvent1.SpawnCombatDoobers(gameEventTemplate.firstLootTableList);
    }

    private void OnCombatReady()
    {
        // Unsubscribing before starting the coroutine means a later CombatReady on the same combat
        // cannot start a second tutorial flow.
        mCurrentCombat.CombatReady -= OnCombatReady;

        mTutorialFlowCoroutine = ManageTutorialFlowCoroutine();
        StartCoroutine(mTutorialFlowCoroutine);
    }

    private IEnumerator ManageTutorialFlowCoroutine()
    {
        // The first member of each team is taken as the tutorial's actors, so both teams must have
        // at least one member.
        CombatTeamMember superfan = mCurrentCombat.PlayerTeam.MemberList[0];
        CombatTeamMember enemy = mCurrentCombat.EnemyTeam.MemberList[0];

        // Pulls the camera in to 100 units short of its maximum distance and moves its target to
        // (10, 0, 10).
        CameraUtil.CameraTarget.m_SimpleCamera.SetDistance(CameraUtil.CameraTarget.m_SimpleCamera.MaxDistance - 100);
        CameraUtil.CameraTarget.transform.position = new Vector3(10, 0, 10);

        // Disable input of the player
        BlockCombatInputs();

        // Orb rules for the tutorial: automatic spawning is off, superfan attacks drop none, and
        // enemy attacks and superfan defenses drop one each. Orbs stay on screen for
        // float.MaxValue seconds and are forced into the upper part.
        MonoSingleton<CombatOrbOperator>.Instance.DisableAutomaticSpawning();
        MonoSingleton<CombatOrbOperator>.Instance.OrbDroppedBySuperfanAttack = 0;
        MonoSingleton<CombatOrbOperator>.Instance.OrbDisplayDuration = float.MaxValue;
        MonoSingleton<CombatOrbOperator>.Instance.OrbDroppedByEnemyAttack = 1;
        MonoSingleton<CombatOrbOperator>.Instance.OrbDroppedBySuperfanDefense = 1;
        MonoSingleton<CombatOrbOperator>.Instance.ForceOrbsInUpperPart();

        // We setup the time of attack
        CombatActorSpeedController speedController = superfan.GetComponent<CombatActorSpeedController>();
        // Starting idle time 0.1 s short of the target idle time makes the superfan reach its
        // attack-ready stage almost at once.
        speedController.TimeSpentIdle = speedController.TargetIdleTime - 0.1f;

        // Wait till the superfan is ready to attack
        while (!superfan.IsCurrentFlowStage(ECombatTeamMemberFlowStage.WaitingForInput))
        {
            yield return null;
        }

        // Pause game to show message 
        MonoSingleton<CombatTimeOperator>.Instance.TimeScale = 0;
        // Dialog A opens with combat time at 0; the loop below waits until the dialog is no longer
        // active before handing input back.
        MonoSingleton<DialogModule>.Instance.StartDialog(TutorialAReferenceId);

        while (MonoSingleton<DialogModule>.Instance.IsDialogActive)
        {
            yield return null;
        }

        UnblockCombatInputs();

        MonoSingleton<TutorialModule>.Instance.TutorialScreen.ShowTutorialPointer(superfan.gameObject, ETutorialPointerOrientation.North, new Vector2(0, -20), 1.0f);
        Vector3 basePosition = MonoSingleton<TutorialModule>.Instance.TutorialScreen.TutorialPointer.localPosition;
        Vector3 currentPosition = basePosition;
        Vector3 endPosition = basePosition;
        // The pointer will slide 1600 units to the right of where it was placed above the
        // superfan, repeating as a swipe hint.
        endPosition.x += 1600f;

        // Wait until the player attacks
        while (!superfan.IsCurrentFlowStage(ECombatTeamMemberFlowStage.Attacking))
        {
            // Lerp with Time.deltaTime covers that fraction of the remaining gap each frame, so at
            // 60 fps about 1/60 of it, easing out. Once the pointer is within 20 units of the end
            // x, it snaps back to the base position and the swipe starts again.
            currentPosition = Vector3.Lerp(currentPosition, endPosition, Time.deltaTime);

            if (endPosition.x - currentPosition.x < 20f)
            {
                currentPosition = basePosition;
            }

            MonoSingleton<TutorialModule>.Instance.TutorialScreen.TutorialPointer.localPosition = currentPosition;

            yield return null;
        }

        MonoSingleton<TutorialModule>.Instance.TutorialScreen.HideTutorialPointer();
        // Combat time returns to 1 once the superfan attacks, and input is blocked so the enemy's
        // counterattack plays without player input.
        MonoSingleton<CombatTimeOperator>.Instance.TimeScale = 1;
        BlockCombatInputs();

        // Wait until the enemy attacks
        while (!enemy.IsCurrentFlowStage(ECombatTeamMemberFlowStage.Attacking))
        {
            yield return null;
        }

        // A half-second wait after the enemy starts attacking, before time is paused for dialog B.
        yield return new WaitForSeconds(0.5f);

        // Pause game to show message 
        MonoSingleton<CombatTimeOperator>.Instance.TimeScale = 0;
        MonoSingleton<DialogModule>.Instance.StartDialog(TutorialBReferenceId);

        // This loop waits only until the dialog reports active, so input is unblocked while dialog
        // B is still showing and combat time is still 0.
        while (!MonoSingleton<DialogModule>.Instance.IsDialogActive)
        {
            yield return null;
        }

        // Set to 1 just before the defense step whose success drops an orb.
        MonoSingleton<CombatOrbOperator>.Instance.PercentageOfHealingOrb = 1;
        UnblockCombatInputs();

        MonoSingleton<TutorialModule>.Instance.TutorialScreen.ShowTutorialPointer(superfan.gameObject, ETutorialPointerOrientation.SouthWest, new Vector2(100, 160), 1.0f);

        CombatDefenseController defenseController = superfan.GetComponent<CombatDefenseController>();

        // Polled every frame until the superfan's defense controller reports a successful defense.
        while (!defenseController.IsDefenseSuccessful)
        {
            yield return null;
        }

        // After the tutorial defense succeeds, the defense window duration is set to 0.
        defenseController.WindowDuration = 0;
        MonoSingleton<TutorialModule>.Instance.TutorialScreen.HideTutorialPointer();
        BlockCombatInputs();

        yield return new WaitForSeconds(2);
        // Dialog C starts after a 2 second wait; as with B, the loop only waits for it to become
        // active.
        MonoSingleton<DialogModule>.Instance.StartDialog(TutorialCReferenceId);

        while (!MonoSingleton<DialogModule>.Instance.IsDialogActive)
        {
            yield return null;
        }

        UnblockCombatInputs();

        // The orb dropped by the successful defense is taken as the first active orb, so one must
        // exist at this point.
        AbstractCombatOrb combatOrb = MonoSingleton<CombatOrbOperator>.Instance.GetFirstActiveCombatOrb();
        MonoSingleton<TutorialModule>.Instance.TutorialScreen.ShowTutorialPointer(combatOrb.gameObject, ETutorialPointerOrientation.SouthWest, Vector2.one * 50, 1.0f);

        // Wait until the orb is collected
        while (!combatOrb.IsCollected)
        {
            yield return null;
        }

        MonoSingleton<TutorialModule>.Instance.TutorialScreen.HideTutorialPointer();
        BlockCombatInputs();

        yield return new WaitForSeconds(1.5f);

        // Dialog C is still open, because its loop only waited for it to appear, so it is ended
        // before dialog D starts.
        MonoSingleton<DialogModule>.Instance.EndCurrentDialog();
        MonoSingleton<DialogModule>.Instance.StartDialog(TutorialDReferenceId);

        while (!MonoSingleton<DialogModule>.Instance.IsDialogActive)
        {
            yield return null;
        }

        // Spawns one PowerMeterLarge orb, which the next line picks up as the first active orb
        // after the earlier one was collected.
        MonoSingleton<CombatOrbOperator>.Instance.SpawnOrb(ECombatOrbType.PowerMeterLarge, 1);

        combatOrb = MonoSingleton<CombatOrbOperator>.Instance.GetFirstActiveCombatOrb();
        // The large orb's value is set directly so the power meter gains 250.
        combatOrb.Value = 250;

        UnblockCombatInputs();

        MonoSingleton<TutorialModule>.Instance.TutorialScreen.ShowTutorialPointer(combatOrb.gameObject, ETutorialPointerOrientation.SouthWest, Vector2.one * 50, 1.0f);

        // Wait until the orb is collected
        while (!combatOrb.IsCollected)
        {
            yield return null;
        }

        MonoSingleton<TutorialModule>.Instance.TutorialScreen.HideTutorialPointer();
        BlockCombatInputs();

        yield return new WaitForSeconds(1.5f);

        MonoSingleton<TutorialModule>.Instance.TutorialScreen.ShowTutorialPointer(mCurrentCombat.View.CombatPowerMeter.gameObject, ETutorialPointerOrientation.North, new Vector2(0, -20), 1.0f);
        basePosition = MonoSingleton<TutorialModule>.Instance.TutorialScreen.TutorialPointer.localPosition;
        currentPosition = basePosition;
        endPosition = basePosition;
        // This swipe runs 800 units to the left of the pointer's spot on the power meter.
        endPosition.x -= 800f;

        UnblockCombatInputs();

        CombatPowerAbilityController powerAbilityController = superfan.GetComponent<CombatPowerAbilityController>();

        while (!powerAbilityController.IsPowerAbilityActivated)
        {
            currentPosition = Vector3.Lerp(currentPosition, endPosition, Time.deltaTime);

            // Only x differs between the two positions, so this distance check works like the
            // earlier x-gap check with the same 20 unit reset threshold.
            if (Vector3.Distance(endPosition, currentPosition) < 20)
            {
                currentPosition = basePosition;
            }

            MonoSingleton<TutorialModule>.Instance.TutorialScreen.TutorialPointer.localPosition = currentPosition;
            yield return null;
        }

        // Ends dialog D and restores combat time to 1 once the power ability is activated, which
        // finishes the tutorial flow.
        MonoSingleton<DialogModule>.Instance.EndCurrentDialog();
        MonoSingleton<TutorialModule>.Instance.TutorialScreen.HideTutorialPointer();

        MonoSingleton<CombatTimeOperator>.Instance.TimeScale = 1;
    }

    /// <summary>
    /// Blocks input in two ways: it broadcasts INPUT_BLOCK true and disables the combat camera's
    /// PhysicsRaycaster, so pointer raycasts no longer reach combat actors.
    /// </summary>
    private void BlockCombatInputs()
    {
        MonoSingleton<CDCore>.Instance.BroadcastCommand(CDDispatchId.INPUT_BLOCK, true);
        
        Camera combatActorsCamera = mCurrentCombat.View.CombatCamera;
        PhysicsRaycaster CombatActorsCameraPhysics = combatActorsCamera.GetComponent<PhysicsRaycaster>();
        CombatActorsCameraPhysics.enabled = false;
    }

    /// <summary>
    /// Mirrors BlockCombatInputs: it broadcasts INPUT_BLOCK false and re-enables the combat
    /// camera's PhysicsRaycaster.
    /// </summary>
    private void UnblockCombatInputs()
    {
        MonoSingleton<CDCore>.Instance.BroadcastCommand(CDDispatchId.INPUT_BLOCK, false);
        
        Camera combatActorsCamera = mCurrentCombat.View.CombatCamera;
        PhysicsRaycaster CombatActorsCameraPhysics = combatActorsCamera.GetComponent<PhysicsRaycaster>();
        CombatActorsCameraPhysics.enabled = true;
    }

}
