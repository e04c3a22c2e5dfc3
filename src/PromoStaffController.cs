/*
 * Runs a promo staff member through timed tasks: surveying attendees, or wandering for one of four
 * themed fan-bus tasks. Awake scales the mover's speeds and loads the task list from the first
 * PromoStaffConfiguration template before the base setup runs. GetNewTaskAssigned switches on the
 * task's reference id and starts a chain of phase methods. Each phase passes the next one as a
 * completion callback to the mover or animation system, so a task loops through callbacks until
 * the task system's timer calls its end handler. SurveyTarget and mFanBusTheme carry state between
 * phases, and ResetTask clears SurveyTarget.
 */
using System.Collections.Generic;
using com.garrarel.conman.inventory.staff.promo.configuration;
using com.garrarel.conman.inventory.staff.task;
using BelmeZa;
using UnityEngine;

public class PromoStaffController : AbstractStaffController {
    public AttendantController SurveyTarget;
    
    private EBoothTheme mFanBusTheme;

    protected override EStaffs StaffType { get { return EStaffs.Promo; } }

    protected override void Awake() {
        PromoStaffConfiguration lStaffConfiguration = MonoSingleton<TemplateManager>.Instance.GetTemplateList<PromoStaffConfiguration>()[0];

        // Dividing by 100f gives a fractional factor even for whole-number percentages; for
        // example, 80 turns a run speed of 5 into 4.
        ConventionMover.NavMeshAgentController.RunSpeed *= (lStaffConfiguration.runSpeedPercentage / 100f);
        ConventionMover.NavMeshAgentController.WalkSpeed *= (lStaffConfiguration.walkSpeedPercentage / 100f);

        SetTaskListFromTemplate(lStaffConfiguration.staffTaskList);

        // The base setup runs last, after the speeds and task list are set.
        base.Awake();
    }

    public override void GetNewTaskAssigned(StaffTask aTask, ITaskTarget aTarget, System.Action aEndTaskCallback = null) {
        // A new assignment is ignored while a task is still active, and the caller gets no signal.
        if (TaskSystem.AssignedTask != null) { return; }
        
        base.GetNewTaskAssigned(aTask, aTarget, aEndTaskCallback);

        // If the base call leaves the task completed, no phase chain is started.
        if (TaskSystem.AssignedTaskData.IsCompleted) { return; }

        // Task ids not listed here get only the base assignment.
        switch ((ETasks)aTask.referenceId) {
            case ETasks.ConductSurvey: {
                ConductSurveyPhase1();
                break;
            }
            case ETasks.FanBusFantasy: {
                // Each fan-bus case assigns the matching entry from this staff's own task list
                // before the phases begin.
                TaskSystem.AssignNewTask(StaffTaskList.Find(x => x.referenceId == (byte)(ETasks.FanBusFantasy)));
                FanBusPhase1(EBoothTheme.Fantasy);
                break;
            }
            case ETasks.FanBusScifi: {
                TaskSystem.AssignNewTask(StaffTaskList.Find(x => x.referenceId == (byte)(ETasks.FanBusScifi)));
                FanBusPhase1(EBoothTheme.SciFi);
                break;
            }
            case ETasks.FanBusHorror: {
                TaskSystem.AssignNewTask(StaffTaskList.Find(x => x.referenceId == (byte)(ETasks.FanBusHorror)));
                FanBusPhase1(EBoothTheme.Horror);
                break;
            }
            case ETasks.FanBusSuper: {
                TaskSystem.AssignNewTask(StaffTaskList.Find(x => x.referenceId == (byte)(ETasks.FanBusSuper)));
                FanBusPhase1(EBoothTheme.Supers);
                break;
            }
        }
    }

    protected override void EndContract() {
        // Ending the contract removes this staff member from the inventory by its unique id.
        MonoSingleton<InventoryModule>.Instance.RemovePromoStaff(Properties.Id);
    }

    protected override void ResetTask() {
        base.ResetTask();

        // Clearing the target stops a later survey from reusing an attendant chosen for an earlier
        // task.
        SurveyTarget = null;
    }

    // ! -------------------------TASK: CONDUCT SURVEY

    void ConductSurveyPhase1() {
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffActive);
        
        TaskSystem.AssignNewTask(StaffTaskList.Find(x => x.referenceId == (byte)ETasks.ConductSurvey));
        // The timer's normal end goes to phase 4 and a rushed end goes to the rushed phase, and
        // both of them end the task.
        TaskSystem.ExecuteTask(AssignedTaskDuration, ConductSurveyPhase4, ConductSurveyRushedPhase);

        ConductSurveyPhase2();
    }

    void ConductSurveyPhase2() {
        // Phases re-enter through callbacks, so the chain stops once the assigned task is no
        // longer the survey.
        if (TaskSystem.AssignedTask.referenceId != (byte)ETasks.ConductSurvey) { return; }

        AnimationSystem.Play(SkinAnimations.EAnimations.Walk, null);
        
        // Attendees already leaving are excluded, because they cannot be surveyed.
        List<AttendantController> lValidTargets = CrowdComponent.Instance.Attendees.FindAll(attendant => !attendant.IsLeavingConvention);

        if (lValidTargets.Count <= 0) {
            // When there are no candidates, the staff walks to a random spot and retries this
            // phase on arrival.
            ConventionMover.SetDestination(PositionsFinderUtility.FindRandomPositionWithinTheConvention(), ConductSurveyPhase2, 3f);
            return;
        }

        // Random.Range with integer arguments excludes the upper bound, so the index runs from 0
        // to Count - 1.
        AttendantController lTarget = lValidTargets[Random.Range(0, lValidTargets.Count)];
        SurveyTarget = lTarget;

        ConventionMover.ChaseTarget(lTarget.transform, ConductSurveyPhase3);
    }

    void ConductSurveyPhase3() {
        if (TaskSystem.AssignedTask.referenceId != (byte)ETasks.ConductSurvey) { return; }

        // The target may have started leaving or become busy during the chase; if so, a new target
        // is picked.
        if (SurveyTarget.IsLeavingConvention || SurveyTarget.StateSystem.HasStatus(GameEnums.EStatus.Busy)) {
            ConductSurveyPhase2();
            return;
        }

        // The talk animation calls phase 2 when it finishes, so surveying repeats until the timer
        // ends the task.
        AnimationSystem.Play(SkinAnimations.EAnimations.Talk, ConductSurveyPhase2);

        // The attendant is marked surveyed as soon as the talk starts, not when it ends.
        SurveyTarget.GetSurveyed();
    }

    void ConductSurveyPhase4() {
        EndTask();
    }

    void ConductSurveyRushedPhase() {
        ConductSurveyPhase4();
    }

    // ! -------------------------TASK: FAN BUS

    void FanBusPhase1(EBoothTheme aFanTheme) {
        // The theme is kept so that phase 3, run when the timer completes, knows which bus to add.
        mFanBusTheme = aFanTheme;

        // RushFanBus is the timer's normal end handler, and no rushed handler is passed.
        TaskSystem.ExecuteTask(AssignedTaskDuration, RushFanBus, null);

        FanBusPhase2();
    }

    void FanBusPhase2() {
        ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffWandering);

        AnimationSystem.Play(SkinAnimations.EAnimations.Walk, null);

        // Arrival calls this phase again, so the staff keeps wandering until the timer fires.
        ConventionMover.SetDestination(PositionsFinderUtility.FindRandomPositionWithinTheConvention(), FanBusPhase2, 0f);
    }

    void FanBusPhase3() {
        // The bus type comes from the theme, and the result is cast to FanBusData to record the
        // theme as a byte.
        BusData lBus = MonoSingleton<BusModule>.Instance.AddBus(BusTypeUtil.GetBusByTheme(mFanBusTheme));
        ((FanBusData)lBus).Theme = (byte)mFanBusTheme;

        EndTask();
    }

    void RushFanBus() {
        FanBusPhase3();
    }
}
