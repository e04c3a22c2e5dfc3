/*
 * Runs a staff member's task lifecycle. TryToAssignTask or GetNewTaskAssigned records the task in
 * the inventory with an end stamp based on server time. A task that is already complete ends at
 * once. Otherwise a timer is spawned and a subclass moves the character until it calls EndTask.
 * EndTask hands out the reward, broadcasts, completes the task in the inventory, sends the staff
 * back to wandering and runs the stored end callback. For non-permanent staff it also counts down
 * the remaining tasks and ends the contract at zero. Clicks open the information HUD, and the
 * interaction HUD can rush the running task for hard currency.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.conman.inventory.staff.task;
using BelmeZa;
using DG.Tweening;
using allalor.conman.input;
using com.garrarel.conman.inventory.staff;
using allalor.localization.driver.messaging;
using com.garrarel.conman.inventory;
using UnityEngine.Assertions;

/// <summary>
/// Subclasses supply StaffType and drive the character between assignment and EndTask.
/// </summary>
[RequireComponent(typeof(AnimationSystem))]
[RequireComponent(typeof(RewardSystem))]
[RequireComponent(typeof(LookAtCamera))]
[RequireComponent(typeof(ClickDetector))]
[RequireComponent(typeof(TaskSystem))]
[RequireComponent(typeof(StaffProperties))]
[RequireComponent(typeof(ConventionMover))]
public abstract class AbstractStaffController : MonoBehaviour, IStaffScrollItem {
  /// <summary>
  /// Raised on click, after the information HUD is requested and the camera starts following.
  /// </summary>
  public event Action OnSelected;
  /// <summary>
  /// Raised from EndTask after the end callback and before the remaining-task count is updated.
  /// </summary>
  public event Action OnTaskCompleted;
  public ConventionMover ConventionMover;
  public StaffProperties Properties;
  public TaskSystem TaskSystem;
  public AnimationSystem AnimationSystem;
  public ClickDetector ClickDetector;
  public RewardSystem RewardSystem;
  /// <summary>
  /// Scaled to zero or one by HandleOnToggleEditMode.
  /// </summary>
  public GameObject m_ToggleableComponent;
  /// <summary>
  /// Prefab instantiated for each timed task and destroyed again in EndTask.
  /// </summary>
  public GameObject m_SimpleTimer;
  /// <summary>
  /// Only appended to by SetTaskListFromTemplate and never cleared, so repeated calls accumulate
  /// entries.
  /// </summary>
  public List<StaffTask> StaffTaskList = new List<StaffTask>();
  public TweetSender m_TweetSender;

  /// <summary>
  /// Set by subclasses. When non-null its multiplier changes AssignedTaskDuration.
  /// </summary>
  protected ITaskTarget MTaskTarget;
  /// <summary>
  /// Replaced on every assignment and invoked by EndTask. It is not cleared after it runs.
  /// </summary>
  protected Action mEndTaskCallback;
  protected TaskTargetInteractionHUDController InteractionMenu;

  /// <summary>
  /// Written by GiveReward and read by BroadcastTaskCompleted, so the reward must be given before
  /// the broadcast.
  /// </summary>
  ETasks mStaffTaskReferenceIdentifier;
  /// <summary>
  /// Built just before the interaction HUD is requested and consumed once the screen has loaded.
  /// </summary>
  TaskTargetInteractionHUDData _mTaskTargetInteractionHudData;

  /// <summary>
  /// Used by EndContract to tell which hires cancel its notification.
  /// </summary>
  protected abstract EStaffs StaffType { get; }

  /// <summary>
  /// Requires AssignedTask to be set. For example, a duration of 45 with a multiplier of 0.75 gives
  /// 33.75, which is floored to 33.
  /// </summary>
  protected int AssignedTaskDuration {
    get {
      // calc task duration based on multiplier
      return MTaskTarget != null
        ? Mathf.FloorToInt(TaskSystem.AssignedTask.duration * MTaskTarget.TaskDurationMultiplier)
        : TaskSystem.AssignedTask.duration;
    }
  }

  /// <summary>
  /// If building mode is already active, the handler is called with false, which scales the
  /// toggleable component to zero.
  /// </summary>
  protected virtual void Awake() {
    MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate += HandleOnToggleEditMode;
    if (MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode) {
      HandleOnToggleEditMode(false);
    }
    // Unsubscribed in OnDestroy.
    ClickDetector.OnTouchUpDetection += OnClicked;
  }

  /// <summary>
  /// When AvailableTaskList is null, an empty list is created and nothing is added. Otherwise ids
  /// are matched in order against enabled templates, unknown or disabled ids are skipped, and a
  /// repeated id adds the template again.
  /// </summary>
  public void SetTaskListFromTemplate(List<int> aTaskIdList) {
    if (Properties.AvailableTaskList == null) {
      Properties.AvailableTaskList = new List<int>();
      return;
    }

    // Filter out disabled staff tasks
    List<StaffTask> staffTasks = MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<StaffTask>().FindAll(template => template.enabled == true);

    int taskIdListCount = aTaskIdList.Count;
    for(int i = 0; i < taskIdListCount; i++) {
      int task = aTaskIdList[i];
      StaffTask itemData = staffTasks.Find(template => template.referenceId == task);

      if (itemData != null) {
        StaffTaskList.Add(itemData);
      }
    }
  }

  public virtual void TryToAssignTask(ETasks aTaskType, ITaskTarget aTarget, Action aEndTaskCallback = null) {
    // The enum is cast to byte for the lookup. If no template matches, nothing happens and the
    // callback is never invoked.
    var currentStaffTask = MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<StaffTask>().Find(x => x.referenceId == (byte)aTaskType);
    if (currentStaffTask != null) {
      GetNewTaskAssigned(currentStaffTask, aTarget, aEndTaskCallback);
    }
  }

  public void TryToAssignCompletedTask(StaffTaskData aTaskData, Action aEndTaskCallback = null) {
    // Data that is not completed is ignored.
    if (!aTaskData.IsCompleted) {
      return;
    }

    var currentStaffTask = MonoSingleton<TemplateManager>.Instance.GetTemplateListByType<StaffTask>().Find(x => x.referenceId == aTaskData.ReferenceIdentifier);
    if (currentStaffTask != null) {
      GetCompletedTaskAssigned(currentStaffTask, aTaskData, aEndTaskCallback);
    }
  }

  /// <summary>
  /// true scales the component to one and shows it, false scales it to zero.
  /// </summary>
  void HandleOnToggleEditMode(bool aValue) {
    if(m_ToggleableComponent != null) {
      m_ToggleableComponent.transform.localScale = !aValue ? Vector3.zero : Vector3.one;
    }
  }

  /// <summary>
  /// When a callback is given it receives the Id and the staff does not start wandering. Without
  /// one, the staff wanders right away.
  /// </summary>
  public void Init(StaffMemberData aData, Action<int> aInitCallBack = null) {
    Properties.Init(aData);
    AnimationSystem.UpdateWhenOffscreen = true;
    AnimationSystem.Initialize(
      MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource(),
      MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(Properties.CharacterReferenceIdentifier)
    );
    
    if(aInitCallBack != null) {
      aInitCallBack(Properties.Id);
    } else {
      WaitForNewTask();
    }
  }

  protected virtual void OnDestroy() {
    // Checked so that unsubscribing only touches an editor module instance that already exists.
    if (MonoSingleton<ConventionEditorModule>.IsInstantiated) {
      MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate -= HandleOnToggleEditMode;
    }
    ClickDetector.OnTouchUpDetection -= OnClicked;
  }

  /// <summary>
  /// Destruction waits until the SpawnOut animation calls back.
  /// </summary>
  public void DestroySelf() {
    Action destroyCallback = () => Destroy(gameObject);

    AnimationSystem.Play(SkinAnimations.EAnimations.SpawnOut, destroyCallback);
  }

  protected virtual void OnClicked(TouchInfo touchInfo) {
    DisplayStaffInformationHUD();
    CameraUtil.CameraTarget.StartFollowing(this.transform);
    
    if (OnSelected != null) {
      OnSelected();
    }
  }

  /// <summary>
  /// The rush cost and whether a task is assigned are captured now. OnInteractionScreenLoaded
  /// passes them on once the screen is ready.
  /// </summary>
  protected void DisplayTaskTargetInteractionHUD() {
    _mTaskTargetInteractionHudData = new TaskTargetInteractionHUDData(
      MonoSingleton<EconomyModule>.Instance.GetRushCostForRemainingTime(TaskSystem.SimpleTimer),
      TaskSystem.AssignedTask != null,
      TaskSystem.SimpleTimerContainer.transform, TaskSystem.SimpleTimer
    );
    MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudStaffInteraction, OnInteractionScreenLoaded);
  }

  public void DisplayStaffInformationHUD() {
    MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudStaffInformation, OnStaffInformationHUDDisplayed);
  }

  private void OnStaffInformationHUDDisplayed(BelmeZa.UIScreen aScreen) {
    ((StaffInformationHUDController)aScreen).InitInfos(new StaffInformationHUDData(Properties.Type, Properties.Id));
  }

  /// <summary>
  /// Both handlers are removed again in UnhookInteractionMenu.
  /// </summary>
  void OnInteractionScreenLoaded(BelmeZa.UIScreen aScreen) {
    InteractionMenu = (TaskTargetInteractionHUDController)aScreen;
    InteractionMenu.InteractionMenuClosed += UnhookInteractionMenu;
    InteractionMenu.TaskRushConfirmed += OnTaskRushConfirmed;
    InteractionMenu.InitInfos(_mTaskTargetInteractionHudData);
  }

  /// <summary>
  /// The cost is recomputed at confirmation time, so it matches the remaining time now rather than
  /// the value shown when the HUD opened.
  /// </summary>
  public void OnTaskRushConfirmed() {
    int rushCost = MonoSingleton<EconomyModule>.Instance.GetRushCostForRemainingTime(TaskSystem.SimpleTimer);
    TaskSystem.RushTask(rushCost);
    UnhookInteractionMenu();

    MonoSingleton<InventoryModule>.Instance.HardCurrency.Substract(rushCost);
  }

  private void UnhookInteractionMenu() {
    if (InteractionMenu == null) {
      return;
    }

    InteractionMenu.TaskRushConfirmed -= OnTaskRushConfirmed;
    InteractionMenu.InteractionMenuClosed -= UnhookInteractionMenu;
    InteractionMenu = null;
  }

  /// <summary>
  /// Ends the current task at once through the full EndTask path, including reward and contract
  /// count.
  /// </summary>
  public void ResetTaskPublic() {
    EndTask();
  }

  /// <summary>
  /// Called near the end of EndTask, after callbacks and the crowd notification.
  /// </summary>
  protected virtual void ResetTask() {
    TaskSystem.AssignedTask = null;
  }

  protected void UpdateInventory() {
    MonoSingleton<InventoryModule>.Instance.UpdateStaffData(Properties);
  }

  protected void WaitForNewTask() {
    Wander();
  }

  /// <summary>
  /// taskTargetId stays -1 when there is no target or the task type is not listed.
  /// </summary>
  public virtual void GetNewTaskAssigned(StaffTask aTask, ITaskTarget aTarget, Action aEndTaskCallback = null) {
    PlayTaskAssignedVoiceOver(aTask.referenceId);
    int taskTargetId = -1;

    if (aTarget != null) {
      switch ((ETasks)aTask.referenceId) {
      case ETasks.ChaseAttendant:
        taskTargetId = ((TroubleMakerController)aTarget).UniqueId;
        break;
      case ETasks.EscortSurpriseVip:
        taskTargetId = (byte)((SurpriseVipController)aTarget).VipReferenceId;
        break;
      case ETasks.CleaningToiletLevel1:
      case ETasks.CleaningToiletLevel2:
      case ETasks.CleaningToiletLevel3:
      case ETasks.ExorciseFlushtergeist:
        taskTargetId = ((ToiletController)aTarget).FloorObject.UniqueId;
        break;
      case ETasks.CleaningVomit:
        taskTargetId = ((VomitController)aTarget).UniqueId;
        break;
      case ETasks.EmptyGarbageBinLevel1:
      case ETasks.EmptyGarbageBinLevel2:
      case ETasks.EmptyGarbageBinLevel3:
        taskTargetId = ((GarbageBin)aTarget).FloorObject.UniqueId;
        break;
      }
    }
    
    // A pending reward bubble is collected before the new task starts.
    if (RewardSystem.ActiveNotificationBubble != null) {
      RewardSystem.ActiveNotificationBubble.Collect();
    }

    // Task reference 19 is excluded from the work-speed buff. For example, a duration of 30 with
    // multiplier 0.5 adds 30 × 0.5 × 1000 = 15000 to the server timestamp.
    float taskDurationMultiplier = MonoSingleton<BuffModule>.Instance.IsBuffActive(EBuff.StaffWorkSpeed) && aTask.referenceId != 19 ? MonoSingleton<BuffModule>.Instance.GetBuff<MultiplierBuff>(EBuff.StaffWorkSpeed).Multiplier : 1f;
    double taskDuration = MonoSingleton<TimeModule>.Instance.ServerTimestamp + (aTask.duration * taskDurationMultiplier * 1000f);

    // The returned data may already report IsCompleted, which selects the immediate path below.
    TaskSystem.AssignedTaskData = MonoSingleton<InventoryModule>.Instance.AddNewActiveTask(aTask.referenceId, Properties.Id, taskTargetId, MonoSingleton<TimeModule>.Instance.ServerTimestamp, taskDuration);

    // No timer or notification is created here. The task is assigned only so that EndTask can read
    // it, then ends at once.
    if (TaskSystem.AssignedTaskData.IsCompleted) {
      mEndTaskCallback = aEndTaskCallback ?? (() => {});

      TaskSystem.AssignNewTask(aTask);
      EndTask();
      return;
    }

    GameObject simpleTimer = GameObject.Instantiate(m_SimpleTimer);
    TaskSystem.SimpleTimer = simpleTimer.GetComponent<SimpleTimer>();
    // The timer goes under the target's container, or under the staff's own container when there
    // is no target.
    TaskSystem.SimpleTimer.TogglableComponent.transform.SetParent(aTarget == null ? TaskSystem.SimpleTimerContainer.transform : aTarget.TimerContainer, false);

    mEndTaskCallback = aEndTaskCallback ?? (() => {});

    TaskSystem.AssignNewTask(aTask);

    var staffTaskEndNotification = new ConventionNotificationInfo(true) {
      NotificationClickedTrigger = () => CameraUtil.StartFollowing(gameObject)
    };

    staffTaskEndNotification.SetNotificationBanner(new LocalizationId() {
      sectionName = ELocalizationSection.Banner,
      stringGuid = EBannerStringId.Banner_Task_Completed
    });

    // Appended after the caller's callback, so the notification is added after that callback when
    // EndTask runs.
    mEndTaskCallback += () => MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(staffTaskEndNotification, false);

    // EndTask makes the same call with the same task id when the task finishes.
    CrowdComponent.Instance.TaskWasAssigned(this, (ETasks)aTask.referenceId);
  }

  /// <summary>
  /// Reuses the existing data without creating an inventory entry, then ends the task immediately.
  /// </summary>
  public void GetCompletedTaskAssigned(StaffTask aTask, StaffTaskData aTaskData, Action aEndTaskCallback = null) {
    TaskSystem.AssignedTaskData = aTaskData;
    mEndTaskCallback = aEndTaskCallback ?? (() => {});

    TaskSystem.AssignNewTask(aTask);
    EndTask();
  }

  protected void EndTask() {
		PlayTaskCompleteVoiceOver();

    // Non-permanent staff with one or fewer tasks left are removed from the inventory as part of
    // the reward callback. That callback may be deferred by the reward system when loot exists.
    if (!Properties.IsPermanent && Properties.RemainingTaskCount <= 1) {
      GiveReward(LastTaskCompleted);
    }
    else {
      GiveReward(RemoveTaskFromInventory);
    }

    // Must follow GiveReward, which sets the id this reads.
    BroadcastTaskCompleted();

    // Saved before AssignedTask is cleared so the crowd call below still has it.
    int taskReferenceIdentifier = TaskSystem.AssignedTask.referenceId;

    TaskSystem.AssignedTask = null;

    MonoSingleton<InventoryModule>.Instance.CompleteTask(Properties.Id);

    ConventionMover.Wander();
    ConventionMover.MoveNormaly();
    ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffWandering);

    if (TaskSystem.SimpleTimer != null) {
      Destroy(TaskSystem.SimpleTimer.gameObject);
    }

    if (mEndTaskCallback != null) {
      mEndTaskCallback();
    }

    if (OnTaskCompleted != null) {
      OnTaskCompleted();
    }

    CrowdComponent.Instance.TaskWasAssigned(this, (ETasks)taskReferenceIdentifier);

    ResetTask();

    // For example, a count of 2 drops to 1 and the staff keeps working. A count of 1 drops to 0
    // and EndContract returns early, skipping the HUD removal, inventory update and new wandering.
    if (!Properties.IsPermanent) {
      if (Properties.RemainingTaskCount > 0) {
        Properties.RemainingTaskCount--;
      }

      if (Properties.RemainingTaskCount <= 0) {
        EndContract();
        return;
      }
    }

    MonoSingleton<HUDManager>.Instance.RemoveHud(EScreen.HudStaffInformation);
    UpdateInventory();
    // Mover coroutines are stopped before wandering starts again.
    ConventionMover.StopAllCoroutines();
    WaitForNewTask();
  }

  /// <summary>
  /// Posts a notification that opens the HR detail screen. If a reward bubble is still pending, it
  /// is collected and the active task removed.
  /// </summary>
  protected virtual void EndContract() {
    SendEndContractTweet();

    ConventionNotificationInfo endContractNotification = new ConventionNotificationInfo(OpenHRStaffDetailScreen);
    endContractNotification.SetNotificationBanner(new LocalizationId () {
      sectionName = ELocalizationSection.Banner,
      stringGuid = EBannerStringId.Banner_Staff_Contract_Over
    });

    // remove notification when a new staff is hired
    Action<EStaffs, StaffMemberData, Action<int>> cancelEndContractNotification = null;
    // Declared null first so the lambda can unsubscribe itself. It fires only when a staff of the
    // same type is added.
    cancelEndContractNotification = (type, data, callback) => {
      if(type == StaffType) {
        MonoSingleton<InventoryModule>.Instance.StaffMemberAdded -= cancelEndContractNotification;
        MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(endContractNotification);
      }
    };
    MonoSingleton<InventoryModule>.Instance.StaffMemberAdded += cancelEndContractNotification;

    MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(endContractNotification, false);

    if (RewardSystem.ActiveNotificationBubble != null) {
      RewardSystem.ActiveNotificationBubble.Collect();
      RemoveTaskFromInventory();
    }
  }

  void OpenHRStaffDetailScreen() {
    ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessourceStaffDetails, OnHRStaffDetailScreenLoaded);
  }

  void OnHRStaffDetailScreenLoaded(BelmeZa.UIScreen aScreen) {
    HumanRessourceStaffController controller = (HumanRessourceStaffController)aScreen;
    // -1 is passed together with the staff type.
    controller.InitInfos(new HumanRessourceStaffData(Properties.Type, -1));
  }

  protected void Walk() {
    AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
  }

  protected void Run() {
    AnimationSystem.Play(SkinAnimations.EAnimations.Run);
  }

  protected void Wander() {
		ConventionMover.Wander();
    ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffWandering);
		AnimationSystem.Play(SkinAnimations.EAnimations.Walk);
	}

  protected void Idle() {
    ConventionMover.StayOnPlace();
    ConventionMover.SetAvoidancePriority(ENavMeshPriority.StaffIdle);
    AnimationSystem.Play(SkinAnimations.EAnimations.Idle);
  }

  void SendEndContractTweet() {
    m_TweetSender.SendTweet(Properties.EndContractPossibleTweets);
  }

  /// <summary>
  /// Requires AssignedTask. With a non-empty loot table the callback is handed to the reward
  /// system, otherwise it runs immediately.
  /// </summary>
  protected void GiveReward(Action aCallback) {
    mStaffTaskReferenceIdentifier = (ETasks)TaskSystem.AssignedTask.referenceId;

    if (TaskSystem.AssignedTask.collectionLootTableList != null && TaskSystem.AssignedTask.collectionLootTableList.Count > 0) {
      RewardSystem.AddCollectableReward(TaskSystem.AssignedTask.collectionLootTableList, aCallback);
    }
    else {
      aCallback();
    }
  }

  /// <summary>
  /// The staff is removed before the active task, and then the state is saved.
  /// </summary>
  protected void LastTaskCompleted() {
    MonoSingleton<InventoryModule>.Instance.RemoveMaintenanceStaff(Properties.Id);
    RemoveTaskFromInventory();    
  }

  protected void RemoveTaskFromInventory() {
    MonoSingleton<InventoryModule>.Instance.RemoveActiveTask(Properties.Id);
    MonoSingleton<SaveModule>.Instance.SaveCurrentState(true);
  }

	protected void BroadcastTaskCompleted() {
		// Only these three task groups broadcast anything; every other task is silent.
		switch (mStaffTaskReferenceIdentifier) {
		case ETasks.ChaseAttendant:
			Messenger.Broadcast("TroublemakerCaught");
			break;
		case ETasks.EmptyGarbageBinLevel1:
		case ETasks.EmptyGarbageBinLevel2:
		case ETasks.EmptyGarbageBinLevel3:
			Messenger.Broadcast("GarbageBinEmptied");
			break;
		case ETasks.ConductSurvey:
			Messenger.Broadcast("SurveyConducted");
			break;
		}
	}
	
	void PlayTaskAssignedVoiceOver(int aStaffTaskReferenceIdentifier) {
    string voiceOverName;

    // Only male maintenance staff get a task-specific clip. Male security and promo, and female
    // maintenance and promo, get generic clips. Any other combination plays nothing.
    switch (Properties.Gender) {
    case EGender.Male:
      switch (Properties.Type) {
      case EStaffs.Maintenance:
        voiceOverName = GetMaintenanceVoiceOver(aStaffTaskReferenceIdentifier);
				ConManAudioManager.Instance.PlayVoiceOver(voiceOverName);
				break;
		  case EStaffs.Security:
			  ConManAudioManager.Instance.PlayVoiceOver("security_male_task_assigned");
			  break;
		  case EStaffs.Promo:
			  ConManAudioManager.Instance.PlayVoiceOver("promo_male_task_assigned");
			  break;
		  }
      break;
    case EGender.Female:
      switch (Properties.Type) {
      case EStaffs.Maintenance:
        ConManAudioManager.Instance.PlayVoiceOver("maintenance_female_task_assigned");
				break;
		  case EStaffs.Promo:
			  ConManAudioManager.Instance.PlayVoiceOver("promo_female_task_assigned");
			  break;
		  }
      break;
    }
  }

  string GetMaintenanceVoiceOver(int aStaffTaskReferenceIdentifier) {
    // Every task other than vomit or toilet cleaning falls through to the garbage clip.
    switch ((ETasks)aStaffTaskReferenceIdentifier) {
    case ETasks.CleaningVomit:
      return "maintenance_male_vomit_assigned";
    case ETasks.CleaningToiletLevel1:
    case ETasks.CleaningToiletLevel2:
    case ETasks.CleaningToiletLevel3:
      return "maintenance_male_toilet_assigned";
    default:
      return "maintenance_male_garbage_assigned";
    }
  }

  void PlayTaskCompleteVoiceOver() {
    // Same gender and type combinations as the assigned voice-over, with no per-task clip.
    switch (Properties.Gender) {
    case EGender.Male:
      switch (Properties.Type) {
      case EStaffs.Maintenance:
        ConManAudioManager.Instance.PlayVoiceOver("maintenance_male_task_completed");
        break;
      case EStaffs.Security:
        ConManAudioManager.Instance.PlayVoiceOver("security_male_task_completed");
        break;
      case EStaffs.Promo:
        ConManAudioManager.Instance.PlayVoiceOver("promo_male_task_completed");
        break;
      }
      break;
    case EGender.Female:
      switch (Properties.Type) {
      case EStaffs.Maintenance:
        ConManAudioManager.Instance.PlayVoiceOver("maintenance_female_task_completed");
        break;
      case EStaffs.Promo:
        ConManAudioManager.Instance.PlayVoiceOver("promo_female_task_completed");
        break;
      }
      break;
    }
  }
}
