/*
 * Controls one sick character tied to a GameEvent5 event. Setup waits until the crowd animation
 * resource is loaded. It then builds and starts a state graph that moves between targeting,
 * vomiting and exit, and registers a convention notification. Clicking the character or its
 * notification makes the camera follow it. The first time, the event's start dialog is shown, then
 * medication spawning begins and the completion menu opens. Removal takes two calls:
 * GetReadyToBeKickedOut drops input and the menu, and GetKickedOutOfConvention raises
 * LeavingConvention and removes the notification. LeftConvention fires on destroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ConventionMover))]
public class SickGuyController : AIController {
	public Transform BubbleTransform;
	public GameObject m_ToggleableComponent;

	private allalor.conman.input.ClickDetector ClickDetector;
	/// <summary>
	/// Stays null until CompleteInitialization, so kicking out the character earlier passes null to
	/// RemoveNotification.
	/// </summary>
	private ConventionNotificationInfo Notification;
	public GameEvent5 GameEvent;

	public readonly List<AttendantController> TargettedAttendantList = new List<AttendantController>();
	public AttendantController TargetAttendant;

	public event Action LeavingConvention;
	public event Action LeftConvention;

	public int UniqueId {
		get;
		set;
	}

	public bool IsVomiting {
		get;
		set;
	}

	public bool IsLeavingConvention {
		get;
		private set;
	}

	private void Awake() {
		AnimationSystem = GetComponent<AnimationSystem>();
		ConventionMover = GetComponent<ConventionMover>();

		ClickDetector = GetComponentInChildren<allalor.conman.input.ClickDetector>();
		// Removed again both in GetReadyToBeKickedOut and in OnDestroy.
		ClickDetector.OnTouchUpDetection += OnTouchUp;
		BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate += OnEditModeToggled;
	}

	private void Start() {
		// The toggle event only reports changes, so the current mode is applied once here; the
		// visual is hidden while in building mode.
		OnEditModeToggled(!BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode);

		var lLibraryRData = BelmeZa.MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource();
		// If the resource is already loaded, setup finishes in this frame; otherwise the coroutine
		// loads it first.
		if (lLibraryRData.IsLoaded) {
			CompleteInitialization(lLibraryRData);
		}
		else {
			StartCoroutine(PreloadAnimationCoroutine(lLibraryRData));
		}
	}

	private IEnumerator PreloadAnimationCoroutine(BelmeZa.RData aLibraryRData) {
		yield return aLibraryRData.Load();

		CompleteInitialization(aLibraryRData);
	}

	private void CompleteInitialization(BelmeZa.RData aLibraryRData) {
		AnimationSystem.Initialize(aLibraryRData, BelmeZa.MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(GameEvent.Specialization.characterId));

		// The graph must be set before StartBehaviour runs it.
		StateMachine.SetGraph(CreateStateMachineGraph());
		StateMachine.StartBehaviour();

		Notification = new ConventionNotificationInfo(OnNotificationClicked, false);
		Notification.SetNotificationAlert(gameObject);
		Notification.SetNotificationBanner(GameEvent.GetGameEventBannerNotificationId(), 3f);
		BelmeZa.MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(Notification, false);
	}

	private void OnEditModeToggled(bool aValue) {
		// Scaling to zero hides the object while it stays active, so its scripts keep running.
		m_ToggleableComponent.transform.localScale = !aValue ? Vector3.zero : Vector3.one;
	}

	public void GetReadyToBeKickedOut() {
		ClickDetector.OnTouchUpDetection -= OnTouchUp;
		BelmeZa.MonoSingleton<HUDManager>.Instance.RemoveHud(EScreen.HudSickGuyCompleteMenu);
	}

	public void GetKickedOutOfConvention() {
		IsLeavingConvention = true;
		LeavingConvention.Raise();
		BelmeZa.MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate -= OnEditModeToggled;
		BelmeZa.MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(Notification);
	}

    private void OnDestroy() {
		StateMachine.StopBehaviour();
		ClickDetector.OnTouchUpDetection -= OnTouchUp;
		StopAllCoroutines();
		// Raised on any destruction, not only after a kick-out.
		LeftConvention.Raise();
	}

	private void OnTouchUp(allalor.conman.input.TouchInfo aTouchInfo) {
		OnNotificationClicked();
	}

	public void OnNotificationClicked() {
		CameraUtil.StartFollowing(gameObject);

		// Once medicine is spawning, the start dialog was already shown, so the menu opens
		// directly.
		if (GameEvent.IsSpawningMedicine) {
			ShowCompleteSickGuyEventContextualMenu();
			return;
		}

		// The handler is added before StartDialog so the end is not missed, and it removes itself,
		// making it one-shot.
		BelmeZa.MonoSingleton<DialogModule>.Instance.DialogEnded += OnStartDialogEnded;
		BelmeZa.MonoSingleton<DialogModule>.Instance.StartDialog(GameEvent.Specialization.startDialogId);
	}

	private void OnStartDialogEnded() {
		BelmeZa.MonoSingleton<DialogModule>.Instance.DialogEnded -= OnStartDialogEnded;
		GameEvent.StartSpawningMedication();
		ShowCompleteSickGuyEventContextualMenu();
	}

	private void ShowCompleteSickGuyEventContextualMenu() {
		// The same one-shot pattern: the handler detaches on the first HudDisplayed and then wires
		// the menu to this character.
		BelmeZa.MonoSingleton<HUDManager>.Instance.HudDisplayed += OnSickGuyCompleteMenuDisplayed;
		BelmeZa.MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudSickGuyCompleteMenu);
	}

	private void OnSickGuyCompleteMenuDisplayed(EScreen aScreen) {
		BelmeZa.MonoSingleton<HUDManager>.Instance.HudDisplayed -= OnSickGuyCompleteMenuDisplayed;
		// The returned screen is cast directly, which assumes this screen type is backed by
		// SickGuyCompleteMenuController.
		var lSickGuyCompleteMenuController = (SickGuyCompleteMenuController) BelmeZa.MonoSingleton<HUDManager>.Instance.GetHudScreen(aScreen);
		lSickGuyCompleteMenuController.EventRushConfirmed += OnEventRushConfirmed;
		lSickGuyCompleteMenuController.Initialize(this);
	}

	private void OnEventRushConfirmed() {
		GameEvent.RushEvent();
	}

	private allalor.conman.ai.StateMachineGraph CreateStateMachineGraph() {
		var lGraph = new allalor.conman.ai.StateMachineGraph(this);

		// STATES
		var lTargetState = new allalor.conman.ai.SickGuyTargetState();
		// The target state is added with the flag set, unlike the other two states.
		lGraph.AddState(lTargetState, true);

		var lVomitState = new allalor.conman.ai.SickGuyVomitState();
		lGraph.AddState(lVomitState);

		var lVirtualExitState = new allalor.conman.ai.VirtualExitState();
		lGraph.AddState(lVirtualExitState);

		// TRANSITIONS
		var lTargetToVomitTransition = new allalor.conman.ai.StateTransition(lTargetState, lVomitState);
		lTargetState.AddTransition(lTargetToVomitTransition);

		var lTargetToExitTransition = new allalor.conman.ai.StateTransition(lTargetState, lVirtualExitState);
		lTargetState.AddTransition(lTargetToExitTransition);

		var lVomitToTargetTransition = new allalor.conman.ai.StateTransition(lVomitState, lTargetState);
		lVomitState.AddTransition(lVomitToTargetTransition);

		var lVomitToExitTransition = new allalor.conman.ai.StateTransition(lVomitState, lVirtualExitState);
		lVomitState.AddTransition(lVomitToExitTransition);

		// DEPENDENCIES
		lTargetToVomitTransition.AddDependency(new allalor.conman.ai.SickGuyIsVomitingDependency());

		// Both non-exit states share an exit edge guarded by SickGuyExitDependency.
		lTargetToExitTransition.AddDependency(new allalor.conman.ai.SickGuyExitDependency());

		lVomitToTargetTransition.AddDependency(new allalor.conman.ai.ST_NOT_Dependency(new allalor.conman.ai.SickGuyIsVomitingDependency()));

		lVomitToExitTransition.AddDependency(new allalor.conman.ai.SickGuyExitDependency());

		return lGraph;
	}
}
