/*
 * Drives a disruptive crowd character whose setup waits until the shared crowd animation resource
 * is loaded. Setup then configures movement, an optional notification, a pulse effect and a state
 * machine that cycles between finding, chasing and disturbing an attendant. Touches and
 * notification clicks open a security task-assignment menu, or forward the click to
 * ClickedAsTaskTarget listeners once the character is a task target. GetChased and
 * GetKickedOutOfConvention unsubscribe from the attendant's leave event and withdraw the
 * notification. SetGameEvent must be called before setup completes, because setup reads the game
 * event.
 */
using System;
using com.garrarel.conman.character.type;
using Allalor.ConMan.Tutorial;
using BelmeZa;
using allalor.conman.ai;
using allalor.conman.input;
using UnityEngine;

[RequireComponent(typeof(ConventionMover))]
public class TroubleMakerController : AIController, ITaskTarget
{
	public event System.Action<System.Action> GettingKickedOut;

	public event System.Action<ITaskTarget> ClickedAsTaskTarget;

	public GameObject TargetIcon;

	/// <summary>
	/// Read when setup completes. GetChased clears it, so any later setup pass adds no
	/// notification.
	/// </summary>
	public bool m_ShouldAddNotification = true;

	/// <summary>
	/// Cast to ETasks when the assignment menu opens. The default -1 is passed through as is.
	/// </summary>
	public int m_TaskIdFromTemplate = -1;

	public GameEvent2 mGameEvent
	{
		get;
		private set;
	}

	public Transform BubbleTransform;

	public ClickDetector ClickDetector;

	public GameObject m_ToggleableComponent;

	public int UniqueId;

	/// <summary>
	/// Probabilities from 0 to 1, read by TroubleMakerPulsator for each affected attendant. The
	/// assigned value replaces this one while IsTaskTarget is true.
	/// </summary>
	public float NormalizedChanceToDisturb;

	public float NormalizedAssignedChanceToDisturb;

	public float PulseEffectRadius;

	public float PulseEffectInterval;

	public bool IsArrested;

	public bool IsTaskTarget
	{
		get;
		set;
	}

	public AttendantController AttendantToDisturb;

	protected TaskTargetInteractionHUDController InteractionMenu;

	public TroubleMakerPulsator Pulsator;

	public ConventionNotificationInfo Notification;

	private void Awake()
	{
		// The click subscription is undone in OnDestroy, and the editor subscription in
		// RemoveFromConvention.
		ClickDetector.OnTouchUpDetection += OnTouchUp;
		MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate += OnEditModeToggled;
	}

	private void Start()
	{
		Pulsator = GetComponent<TroubleMakerPulsator>();
		// Applies the current mode once, because the editor event reports only later toggles. The
		// inverted flag shows the component when not in building mode.
		OnEditModeToggled(!MonoSingleton<ConventionEditorModule>.Instance.IsInBuildingMode);
		RData movieClipResource = MonoSingleton<ResourceModule>.Instance.Crowd.GetMovieClipResource();
		// When the clip is not yet loaded, setup runs after the coroutine awaits the load,
		// possibly several frames after Start.
		if (movieClipResource.IsLoaded)
		{
			CompleteInitialization(movieClipResource);
		}
		else
		{
			StartCoroutine(PreloadAnimationCoroutine(movieClipResource));
		}
	}

	private System.Collections.IEnumerator PreloadAnimationCoroutine(RData aAsset)
	{
		yield return aAsset.Load();
		CompleteInitialization(aAsset);
	}

	private void CompleteInitialization(RData aResource)
	{
		// Dereferences mGameEvent, so SetGameEvent must have run before this point.
		AnimationSystem.Initialize(aResource, MonoSingleton<DialogModule>.Instance.GetCharacterByReferenceIdentifier(mGameEvent.Specialization.characterId));
		AnimationSystem.Play(SkinAnimations.EAnimations.Idle);
		ConventionMover.MoveFast();
		((MovieClipSkeleton)AnimationSystem.RunTimeMovieClip).timeScale = 2f;
		ConventionMover.SetAvoidancePriority(ENavMeshPriority.TroubleMaker);
		if (m_ShouldAddNotification)
		{
			Notification = new ConventionNotificationInfo(OnTroubleMakerNotificationIconClicked, false);
			Notification.SetNotificationAlert(base.gameObject);
			Notification.SetNotificationBanner(mGameEvent.GetGameEventBannerNotificationId(), 3f);
			MonoSingleton<ConventionNotificationManager>.Instance.AddNotification(Notification);
		}
		IsArrested = false;
		ConManAudioManager.Instance.PlayVoiceOver("karen_streaker", 1f, 0f, 0f);
		Pulsator.StartEffect();
		// The graph is built or reset only after animation and notification setup, and
		// StartBehaviour must follow SetGraph.
		StateMachine.SetGraph(CreateStateMachineGraph());
		StateMachine.StartBehaviour();
	}

	private void OnEditModeToggled(bool aValue)
	{
		// Scale zero hides the component without deactivating it.
		m_ToggleableComponent.transform.localScale = ((!aValue) ? Vector3.zero : Vector3.one);
	}

	public void RemoveFromConvention()
	{
		MonoSingleton<ConventionEditorModule>.Instance.ToggleEditModeEventDelegate -= OnEditModeToggled;
		CrowdComponent.Instance.RemoveTroubleMaker(this);
	}

	private void OnDestroy()
	{
		if (AttendantToDisturb != null)
		{
			AttendantToDisturb.AttendantLeftConvention -= OnAttendantLeftConvention;
		}
		ClickDetector.OnTouchUpDetection -= OnTouchUp;
		StopAllCoroutines();
	}

	public void UntargetAttendantToDisturb()
	{
		if (AttendantToDisturb != null)
		{
			AttendantToDisturb.AttendantLeftConvention -= OnAttendantLeftConvention;
			AttendantToDisturb = null;
		}
	}

	public void OnAttendantLeftConvention(AttendantController aAttendantController)
	{
		// Unsubscribes through the argument rather than the field, then clears the target.
		aAttendantController.AttendantLeftConvention -= OnAttendantLeftConvention;
		AttendantToDisturb = null;
	}

	public void GetKickedOutOfConvention(bool aGameEventDurationExceeded = false)
	{
		// Unlike UntargetAttendantToDisturb, this unsubscribes but leaves AttendantToDisturb set.
		IsArrested = true;
		if (AttendantToDisturb != null)
		{
			AttendantToDisturb.AttendantLeftConvention -= OnAttendantLeftConvention;
		}
		if (Notification != null)
		{
			MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(Notification);
		}
	}

	public void RaiseGettingKickedOut(System.Action action)
	{
		// With no listener the action runs at once. Otherwise running it is left to the listeners.
		if (this.GettingKickedOut != null)
		{
			this.GettingKickedOut(action);
		}
		else
		{
			action();
		}
	}

	public void GetChased()
	{
		if (AttendantToDisturb != null)
		{
			AttendantToDisturb.AttendantLeftConvention -= OnAttendantLeftConvention;
		}
		// After this, touches go to ClickedAsTaskTarget, the notification click does nothing, and
		// the pulsator uses the assigned disturb chance.
		IsTaskTarget = true;
		m_ShouldAddNotification = false;
		if (Notification != null)
		{
			MonoSingleton<ConventionNotificationManager>.Instance.RemoveNotification(Notification);
		}
		if (mGameEvent != null)
		{
			mGameEvent.TroubleMakerBeingChased();
		}
	}

	public void SetGameEvent(GameEvent2 aGameEvent2)
	{
		mGameEvent = aGameEvent2;
	}

	private void OnTouchUp(TouchInfo aTouchInfo)
	{
		// The tutorial event is raised in addition to the normal click handling below, which still
		// runs.
		if (MonoSingleton<TutorialModule>.Instance.IsTutorialActive(7))
		{
			MonoSingleton<TutorialModule>.Instance.RaiseTutorialEvent("selectStreaker");
		}
		if (IsTaskTarget)
		{
			if (this.ClickedAsTaskTarget != null)
			{
				this.ClickedAsTaskTarget(this);
			}
		}
		else
		{
			OnTroubleMakerNotificationIconClicked();
		}
	}

	public void OnTroubleMakerNotificationIconClicked()
	{
		if (!IsTaskTarget)
		{
			CameraUtil.StartFollowing(base.gameObject);
			// The menu is filled in by the callback once the screen has been displayed.
			MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudAssigmentTaskMenu, OnTaskAssignementMenuDisplayed);
		}
	}

	private void OnTaskAssignementMenuDisplayed(UIScreen aScreen)
	{
		((TaskAssigmentMenuHUDController)aScreen).InitInfos(new TaskAssigmentMenuData((ETasks)m_TaskIdFromTemplate, EStaffs.Security, this));
	}

	public Transform TimerContainer
	{
		get
		{
			return BubbleTransform;
		}
		set
		{
		}
	}

	public Transform TargetTransform
	{
		get
		{
			return base.transform;
		}
		set
		{
		}
	}

	public float TaskDurationMultiplier
	{
		get
		{
			return 1f;
		}
	}

	private StateMachineGraph CreateStateMachineGraph()
	{
		// Reusing the existing graph prevents repeated setup from building a second set of states.
		if (StateMachine.Graph != null)
		{
			StateMachine.Graph.Reset();
			return StateMachine.Graph;
		}
		StateMachineGraph stateMachineGraph = new StateMachineGraph(this);
		// Finding, chasing and disturbing sit inside one hierarchical parent, so a single
		// transition from the parent can reach the kicked-out state from any of them. Each state
		// is also added to the graph itself.
		HierarchicalState child = new HierarchicalState();
		stateMachineGraph.AddState(child, true);
		TroublemakerFindAttendantToDisturbState container = new TroublemakerFindAttendantToDisturbState();
		stateMachineGraph.AddState(container, false);
		child.AddState(container, true);
		TroublemakerChaseTargetAttendantState container2 = new TroublemakerChaseTargetAttendantState();
		stateMachineGraph.AddState(container2, false);
		child.AddState(container2, false);
		TroublemakerDisturbTargetAttendantState container3 = new TroublemakerDisturbTargetAttendantState();
		stateMachineGraph.AddState(container3, false);
		child.AddState(container3, false);
		TroublemakerGetKickedOutState troublemakerGetKickedOutState = new TroublemakerGetKickedOutState();
		stateMachineGraph.AddState(troublemakerGetKickedOutState, false);
		StateTransition stateTransition = new StateTransition(child, troublemakerGetKickedOutState);
		stateTransition.AddDependency(new TroublemakerHasBeenArrestedDepedency());
		// The cycle: find switches to chase once a target exists. Chase returns to find if the
		// target is lost, or moves to disturb when the reached-target check with 2 passes. Disturb
		// returns to find when the target is gone.
		StateTransition stateTransition2 = new StateTransition(container, container2);
		stateTransition2.AddDependency(new TroublemakerHasTargetAttendantDependency());
		StateTransition stateTransition3 = new StateTransition(container2, container);
		stateTransition3.AddDependency(new ST_NOT_Dependency(new TroublemakerHasTargetAttendantDependency()));
		StateTransition from = new StateTransition(container2, container3);
		from.AddDependency(new AIHasReachedTargetDependency(2f));
		StateTransition from2 = new StateTransition(container3, container);
		from2.AddDependency(new ST_NOT_Dependency(new TroublemakerHasTargetAttendantDependency()));
		return stateMachineGraph;
	}
}
