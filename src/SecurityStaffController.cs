/*
 * Runs one task at a time for a security staff member: the task's reference id picks a chase, an
 * escort or a patrol, each split into phases recorded in mTaskPhase. Each task starts its movement
 * and the task timer together; ChaseTarget's callback moves to the on-site phase, and the timer's
 * callback runs the last phase, which acts on MTaskTarget and then calls FinishTask. MTaskTarget
 * is set before any phase starts and cleared in FinishTask.
 */
using System;
using allalor.conman.input;
using BelmeZa;
using com.garrarel.conman.inventory.staff.security.configuration;
using com.garrarel.conman.inventory.staff.task;
using UnityEngine;

/// <summary>
/// Security staff: chases a troublemaker and throws it out (ChaseAttendant), escorts the surprise
/// guest out (EscortSurpriseVip), or patrols the convention (PatrolConvention, PaperPlease) until
/// the task timer ends.
/// mTaskPhase: 0 free, 1 walking to the target, 2 working on site, 3 ending.
/// </summary>
public class SecurityStaffController : AbstractStaffController
{
    protected override EStaffs StaffType { get { return EStaffs.Security; } }

    private int mTaskPhase;

    /// <summary>
    /// Speeds are scaled before base.Awake, as for the other staff; only the first configuration
    /// template is used.
    /// </summary>
    protected override void Awake()
    {
        SecurityStaffConfiguration configuration = MonoSingleton<TemplateManager>.Instance.GetTemplateList<SecurityStaffConfiguration>()[0];
        // The percentages scale the base speeds: a runSpeedPercentage of 120 turns a RunSpeed of 5
        // into 6.
        ConventionMover.NavMeshAgentController.RunSpeed *= configuration.runSpeedPercentage / 100f;
        ConventionMover.NavMeshAgentController.WalkSpeed *= configuration.walkSpeedPercentage / 100f;
        SetTaskListFromTemplate(configuration.staffTaskList);
        base.Awake();
    }

    public override void GetNewTaskAssigned(StaffTask aTask, ITaskTarget aTarget, Action aEndTaskCallback = null)
    {
        // A task given while one is assigned is dropped, not queued.
        if (TaskSystem.AssignedTask != null)
        {
            return;
        }

        base.GetNewTaskAssigned(aTask, aTarget, aEndTaskCallback);

        if (TaskSystem.AssignedTaskData.IsCompleted)
        {
            return;
        }

        // Set before the phase starts, because the last phase reads it back to act on the target.
        MTaskTarget = aTarget;

        // The target must be of the controller type its case casts to; every other id, PaperPlease
        // included, patrols.
        switch ((ETasks)aTask.referenceId)
        {
            case ETasks.ChaseAttendant:
                ChasePhase1((TroubleMakerController)aTarget);
                break;
            case ETasks.EscortSurpriseVip:
                EscortPhase1((SurpriseVipController)aTarget);
                break;
            default:
                PatrolPhase1();
                break;
        }
    }

    /// <summary>
    /// Clicks are ignored once the task is ending.
    /// </summary>
    protected override void OnClicked(TouchInfo touchInfo)
    {
        if (mTaskPhase >= 3)
        {
            return;
        }

        base.OnClicked(touchInfo);
    }

    #region Troublemaker
    private void ChasePhase1(TroubleMakerController aTroubleMaker)
    {
        mTaskPhase = 1;
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffActive);
        ConventionMover.MoveFast();
        Run();
        // ChasePhase2 runs when the troublemaker is reached.
        ConventionMover.ChaseTarget(aTroubleMaker.transform, ChasePhase2);
        // The timer runs alongside the chase; if it ends first the troublemaker is caught anyway.
        TaskSystem.ExecuteTask(AssignedTaskDuration, ChasePhase3);
    }

    private void ChasePhase2()
    {
        mTaskPhase = 2;
        ConventionMover.StayOnPlace();
        // On site, the staff member drops back to idle avoidance priority.
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffIdle);
        AnimationSystem.Play(SkinAnimations.EAnimations.StaffSecurityFrisking);
    }

    private void ChasePhase3()
    {
        mTaskPhase = 3;
        TroubleMakerController lTroubleMaker = MTaskTarget as TroubleMakerController;
        // A troublemaker already arrested is left alone; the task still finishes.
        if (lTroubleMaker != null && !lTroubleMaker.IsArrested)
        {
            lTroubleMaker.GetKickedOutOfConvention();
        }

        FinishTask();
    }
    #endregion

    #region Surprise guest
    private void EscortPhase1(SurpriseVipController aSurpriseVip)
    {
        mTaskPhase = 1;
        // The guest is marked as escorted before the staff member starts running to it.
        aSurpriseVip.GetEscorted();
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffActive);
        ConventionMover.MoveFast();
        Run();
        ConventionMover.ChaseTarget(aSurpriseVip.transform, EscortPhase2);
        TaskSystem.ExecuteTask(AssignedTaskDuration, EscortPhase3);
    }

    private void EscortPhase2()
    {
        mTaskPhase = 2;
        ConventionMover.StayOnPlace();
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffIdle);
        AnimationSystem.Play(SkinAnimations.EAnimations.Idle);
    }

    private void EscortPhase3()
    {
        mTaskPhase = 3;
        SurpriseVipController lSurpriseVip = MTaskTarget as SurpriseVipController;
        // Unlike the chase, there is no check of the guest's state before it is escorted out.
        if (lSurpriseVip != null)
        {
            lSurpriseVip.GetEscortedOutOfConvention();
        }

        FinishTask();
    }
    #endregion

    #region Patrol
    private void PatrolPhase1()
    {
        mTaskPhase = 1;
        ConventionMover.Wander();
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffActive);
        Walk();
        TaskSystem.ExecuteTask(AssignedTaskDuration, PatrolPhase2);
    }

    private void PatrolPhase2()
    {
        // A patrol has no on-site phase, so it goes straight from 1 to 3.
        mTaskPhase = 3;
        FinishTask();
    }
    #endregion

    private void FinishTask()
    {
        MTaskTarget = null;
        EndTask();
        // Reset only after EndTask returns, so mTaskPhase stays 3 while the task ends and
        // OnClicked ignores clicks until then.
        mTaskPhase = 0;
    }
}
