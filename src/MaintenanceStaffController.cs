/*
 * Runs maintenance tasks as phases tracked in mCleaningPhase. The staff runs to the target (1),
 * plays a looping animation on arrival (2), plays an out animation when the task timer ends (3),
 * then ends the task (4) and resets to 0. Travel and the timer run in parallel, so if the timer
 * ends before arrival the out animation is skipped. Vomit that cleans itself ends the task early.
 * Clicks are ignored from phase 3 on.
 */
using System;
using UnityEngine;
using allalor.conman.input;
using BelmeZa;
using com.garrarel.conman.inventory.staff.maintenance.configuration;
using com.garrarel.conman.inventory.staff.task;

public class MaintenanceStaffController : AbstractStaffController {
	protected override EStaffs StaffType { get { return EStaffs.Maintenance; } }

	int mCleaningPhase;

	protected override void Awake() {
		// Only the first configuration template is used. A percentage of 150 multiplies a speed by
		// 1.5.
		MaintenanceStaffConfiguration configuration = MonoSingleton<TemplateManager>.Instance.GetTemplateList<MaintenanceStaffConfiguration>()[0];
    ConventionMover.NavMeshAgentController.RunSpeed *= configuration.runSpeedPercentage / 100f;
    ConventionMover.NavMeshAgentController.WalkSpeed *= configuration.walkSpeedPercentage / 100f;
    SetTaskListFromTemplate(configuration.staffTaskList);
		base.Awake();
	}

	public override void GetNewTaskAssigned(StaffTask aTask, ITaskTarget aTarget, Action aEndTaskCallback = null) {
		// A new task is ignored while one is still assigned.
		if (TaskSystem.AssignedTask != null) {
			return;
		}
		
		base.GetNewTaskAssigned(aTask, aTarget, aEndTaskCallback);

    // The base method has already ended a completed task, so no phases start.
    if (TaskSystem.AssignedTaskData.IsCompleted) {
      return;
    }

		MTaskTarget = aTarget;
    // Unsubscribed in phase 4 or when the vomit cleans itself.
    MTaskTarget.ClickedAsTaskTarget += OnTaskTargetClicked;

		switch ((ETasks)aTask.referenceId) {
		case ETasks.EmptyGarbageBinLevel1:
    case ETasks.EmptyGarbageBinLevel2:
    case ETasks.EmptyGarbageBinLevel3:
			CleanPhase1(((GarbageBin)aTarget).transform.position);
			break;
		case ETasks.CleaningToiletLevel1:
    case ETasks.CleaningToiletLevel2:
    case ETasks.CleaningToiletLevel3:
      CleanPhase1(((ToiletController)aTarget).transform.position);
			break;
		case ETasks.CleaningVomit:
			CleanPhase1(((VomitController)aTarget).transform.position);
      ((VomitController)aTarget).VomitSelfCleaned += OnVomitSelfCleaned;
			break;
    case ETasks.ExorciseFlushtergeist:
			ExorcisePhase1(((ToiletController)aTarget).Entrance.position);
			break;
		}
	}

  /// <summary>
  /// The handler is removed first. The event is then ignored unless it comes from the current
  /// target.
  /// </summary>
  void OnVomitSelfCleaned(VomitController aVomitController) {
    aVomitController.VomitSelfCleaned -= OnVomitSelfCleaned;    

    if (!ReferenceEquals(aVomitController, MTaskTarget)) {
      return;
    }

    EndTask();
    MTaskTarget.ClickedAsTaskTarget -= OnTaskTargetClicked;
    MTaskTarget = null;
  }

	protected override void OnClicked(TouchInfo touchInfo) {
    // Covers phases 3 and 4.
    if (mCleaningPhase >= 3) {
      return;
    }

		base.OnClicked(touchInfo);
	}

  void OnTaskTargetClicked(ITaskTarget aTaskTarget) {
    if (mCleaningPhase >= 3) {
      return;
    }

    DisplayTaskTargetInteractionHUD();
  }

	void CleanPhase1(Vector3 position) {
    mCleaningPhase = 1;
    ConventionMover.SetDestination(position, CleanPhase2, 2f);
    ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffActive);
    ConventionMover.MoveFast();
		AnimationSystem.Play(SkinAnimations.EAnimations.Run);
	  // The timer runs alongside the travel and calls CleanPhase3 when it ends.
	  TaskSystem.ExecuteTask(AssignedTaskDuration, CleanPhase3);
  }

  void CleanPhase2() {
    mCleaningPhase = 2;
    ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffIdle);
    AnimationSystem.Play(SkinAnimations.EAnimations.StaffMaintenanceBroomingInLoop);
  }

  void CleanPhase3() {
    // Still in phase 1 means the timer ended before arrival, so the out animation is skipped.
    if (mCleaningPhase == 1) {
      CleanPhase4();
      return;
    }

    mCleaningPhase = 3;

    // Dropping 1 to 0 here still makes EndTask treat this as the last task and end the contract.
    if(Properties.RemainingTaskCount == 1) {
      Properties.RemainingTaskCount -= 1;
    }

    AnimationSystem.Play(SkinAnimations.EAnimations.StaffMaintenanceBroomingOut, CleanPhase4);
  }

  void CleanPhase4() {
    mCleaningPhase = 4;
    MTaskTarget.ClickedAsTaskTarget -= OnTaskTargetClicked;
    MTaskTarget = null;

    EndTask();
    // Reset after EndTask so the next task starts from phase 0.
    mCleaningPhase = 0;
  }

  void ExorcisePhase1(Vector3 position) {
    mCleaningPhase = 1;
    ConventionMover.SetDestination(position, ExorcisePhase2);
    ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffActive);
    ConventionMover.MoveFast();
    AnimationSystem.Play(SkinAnimations.EAnimations.Run);
    TaskSystem.ExecuteTask(AssignedTaskDuration, ExorcisePhase3);
  }

  void ExorcisePhase2() {
    mCleaningPhase = 2;
    ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffIdle);
    AnimationSystem.Play(SkinAnimations.EAnimations.StaffMaintenanceBroomingInLoop);
  }

  /// <summary>
  /// Same timing rule as CleanPhase3, but the remaining-task count is not touched.
  /// </summary>
  void ExorcisePhase3() {
    if (mCleaningPhase == 1) {
      ExorcisePhase4();
      return;
    }

    mCleaningPhase = 3;
    AnimationSystem.Play(SkinAnimations.EAnimations.StaffMaintenanceBroomingOut, ExorcisePhase4);
  }

  void ExorcisePhase4() {
    mCleaningPhase = 4;

    // Guarded because the target may already have been cleared.
    if (MTaskTarget != null) {
      MTaskTarget.ClickedAsTaskTarget -= OnTaskTargetClicked;
      MTaskTarget = null;
    }

    EndTask();
    mCleaningPhase = 0;
  }
}
