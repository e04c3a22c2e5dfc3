/*
 * Drives a NavMeshAgent through a small per-frame state machine. SetDestination hands the target
 * to the agent and enters Searching. Update then waits for the path, sets a travel-time budget and
 * raises the found or not-found event. While Moving it counts time, raises DestinationNotReached
 * once the budget is spent, and fires the arrival callback within the required distance.
 * Convention pause and resume save and restore the agent's velocity. InitializeStatic must run
 * before any Update, because Update reads the shared time context.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(NavMeshAgent))]
public class NavMeshAgentController : MonoBehaviour {
	/// <summary>
	/// None means no destination is tracked; Searching waits for the agent's path query; Moving
	/// counts travel time until arrival.
	/// </summary>
	private enum EDestinationState : byte {
		None,
		Searching,
		Moving
	}

	/// <summary>
	/// Shared by every controller and assigned once by InitializeStatic; all timing here uses its
	/// DeltaTime rather than Unity's frame time.
	/// </summary>
	private static TimeContext sTimeContext;

	[ReadOnly]
	public ESpeed Speed;

	public float WalkSpeed = 1f;
	public float RunSpeed = 2f;

	[ReadOnly]
	public float AllowedTravelDuration;

	[ReadOnly]
	public float DistanceToDestination;

	[ReadOnly]
	public float DestinationAssignedElapsedTime;

	public bool IsMaxTravelDurationEnabled = true;

	public float MaxTravelDistanceBuffer = 1.3f;
	public float MaxTravelTimeBuffer = 2f;

	public event Action NavMeshAgentReady;

	public event Action PathToDestinationFound;
	public event Action PathToDestinationNotFound;

	public event Action DestinationNotReached;

	private EDestinationState mCurrentState;
	/// <summary>
	/// Arrival tolerance in world units; the default of 0 means the remaining distance must drop to
	/// about Mathf.Epsilon.
	/// </summary>
	private float mRequiredDistanceFromDestination;
	private Action mArrivalAction;
	private float mAvoidanceDuration;
	private float mAvoidanceElapsed;
	private Transform mTransform;
	/// <summary>
	/// Velocity saved on pause so resume can restore momentum instead of starting from rest.
	/// </summary>
	private Vector3 mPreviousAgentVelocity;

	public bool IsMovingRight {
		get {
			// Direction toward the agent's next corner, not the final destination; it is true when
			// its z component is smaller than its x.
			var lTravelDirection = NavMeshAgent.steeringTarget - mTransform.position;
			return lTravelDirection.z < lTravelDirection.x;
		}
	}

	public NavMeshAgent NavMeshAgent {
		get;
		private set;
	}

	/// <summary>
	/// Later calls are ignored, so every instance keeps the first context fetched.
	/// </summary>
	public static void InitializeStatic() {
		if (sTimeContext != null) {
			return;
		}

		sTimeContext = BelmeZa.MonoSingleton<TimeModule>.Instance.GetTimeContext(ETimeContext.Convention);
	}

	private void OnDestroy() {
		NavMeshAgentReady = null;
		PathToDestinationFound = null;
		PathToDestinationNotFound = null;
		DestinationNotReached = null;

		// The handlers are removed only if the singleton still exists.
		if (BelmeZa.MonoSingleton<ConventionModule>.IsInstantiated) {
			BelmeZa.MonoSingleton<ConventionModule>.Instance.ConventionPaused -= OnConventionPaused;
			BelmeZa.MonoSingleton<ConventionModule>.Instance.ConventionResumed -= OnConventionResumed;
		}

		Deactivate();
	}

	private void Awake() {
		BelmeZa.MonoSingleton<ConventionModule>.Instance.ConventionPaused += OnConventionPaused;
		BelmeZa.MonoSingleton<ConventionModule>.Instance.ConventionResumed += OnConventionResumed;

		NavMeshAgent = GetComponent<NavMeshAgent>();
		// The agent moves the transform but never turns it.
		NavMeshAgent.updateRotation = false;
		NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;

		mTransform = GetComponent<Transform>();

		// Every agent starts at WalkSpeed, so a later change to WalkSpeed only applies after
		// ToggleNormalSpeed is called again.
		ToggleNormalSpeed();
	}

	public void Initialize() {
		NavMeshAgent.enabled = true;

		NavMeshAgentReady.Raise();
	}

	public void Deactivate() {
		NavMeshAgent.enabled = false;
	}

	private void OnConventionPaused() {
		if (!enabled) {
			return;
		}

		if (!gameObject.activeInHierarchy) {
			return;
		}

		mPreviousAgentVelocity = NavMeshAgent.velocity;
		NavMeshAgent.velocity = Vector3.zero;

		if (NavMeshAgent.isOnNavMesh) {
			NavMeshAgent.Stop();
		}
	}

	private void OnConventionResumed() {
		if (!enabled) {
			return;
		}

		if (!gameObject.activeInHierarchy) {
			return;
		}

		NavMeshAgent.velocity = mPreviousAgentVelocity;

		if (NavMeshAgent.isOnNavMesh) {
			NavMeshAgent.Resume();
		}
	}

	private void Update() {
		// A zero delta, as when the time context is paused, freezes the avoidance timer and travel
		// timing alike.
		if (sTimeContext.DeltaTime <= 0f) {
			return;
		}

		// A positive duration means TurnOffObstacleAvoidance started a timed disable.
		if (mAvoidanceDuration > 0) {
			mAvoidanceElapsed += sTimeContext.DeltaTime;

			if (mAvoidanceElapsed >= mAvoidanceDuration) {
				RestoreObstacleAvoidance();
			}
		}

		switch (mCurrentState) {
			case EDestinationState.Searching:
				PrepareDestination();
				break;

			case EDestinationState.Moving:
				MoveToDestination();
				break;
		}
	}

	public void SetSpeed(float aSpeed) {
		Speed = ESpeed.Custom;
		NavMeshAgent.speed = aSpeed;
	}

	public void ToggleFastSpeed() {
		Speed = ESpeed.Fast;
		NavMeshAgent.speed = RunSpeed;
	}

	public void ToggleNormalSpeed() {
		Speed = ESpeed.Normal;
		NavMeshAgent.speed = WalkSpeed;
	}

	/// <summary>
	/// Requests are silently dropped while the agent, component or object is inactive; a new
	/// request replaces any pending callback, which then never fires.
	/// </summary>
	public void SetDestination(Vector3 aWorldPosition, Action aArrivalCallback, float aRequiredDistance = 0) {
		if (!NavMeshAgent.enabled) {
			return;
		}

		if (!enabled) {
			return;
		}

		if (!gameObject.activeInHierarchy) {
			return;
		}

		mArrivalAction = aArrivalCallback;

		NavMeshAgent.SetDestination(aWorldPosition);

		mRequiredDistanceFromDestination = aRequiredDistance;

		mCurrentState = EDestinationState.Searching;
	}

	public void CancelDestination() {
		if (!NavMeshAgent.enabled) {
			return;
		}

		if (!enabled) {
			return;
		}

		if (!gameObject.activeInHierarchy) {
			return;
		}

		// Moving to None means the arrival callback is not invoked; PrepareDestination later calls
		// Resume to undo this Stop.
		NavMeshAgent.Stop();

		mCurrentState = EDestinationState.None;
	}

	private void PrepareDestination() {
		if (NavMeshAgent.pathPending) {
			return;
		}

		// Leaving Searching first means a failed path ends the search after one check.
		mCurrentState = EDestinationState.None;

		if (NavMeshAgent.pathStatus == NavMeshPathStatus.PathComplete) {
			// Distance 10 at walk speed 1 gives 10 / 1 * 1.3 = 13; with the floor of 3 and a
			// 2-second buffer that is 15. Distance 4 at speed 2 gives 2.6, raised to 3, plus 2 =
			// 5. Speed changes made later do not update this budget.
			AllowedTravelDuration = NavMeshAgent.remainingDistance / NavMeshAgent.speed * MaxTravelDistanceBuffer;
			AllowedTravelDuration = Mathf.Max(AllowedTravelDuration, 3) + MaxTravelTimeBuffer;

			if (AllowedTravelDuration <= 0) {
				return;
			}

			mCurrentState = EDestinationState.Moving;

			DestinationAssignedElapsedTime = 0f;

			// Resume undoes any Stop left by CancelDestination.
			NavMeshAgent.Resume();

			PathToDestinationFound.Raise();
		} else {
			PathToDestinationNotFound.Raise();
		}
	}

	private void MoveToDestination() {
		DestinationAssignedElapsedTime += sTimeContext.DeltaTime;
		DistanceToDestination = NavMeshAgent.remainingDistance;

		// This does not leave Moving, so the event fires again on every later frame until arrival
		// or cancel.
		if (IsMaxTravelDurationEnabled && DestinationAssignedElapsedTime >= AllowedTravelDuration) {
			DestinationNotReached.Raise();
		}

		if (DistanceToDestination > mRequiredDistanceFromDestination + Mathf.Epsilon) {
			return;
		}

		// State is cleared before the callback, so the callback can chain a new SetDestination
		// without it being overwritten.
		mCurrentState = EDestinationState.None;

		mArrivalAction?.Invoke();
	}

	/// <summary>
	/// Elapsed time is counted only in Update with the shared delta; a duration of zero or less
	/// disables avoidance until RestoreObstacleAvoidance is called directly.
	/// </summary>
	public void TurnOffObstacleAvoidance(float aDuration) {
		mAvoidanceElapsed = 0f;
		mAvoidanceDuration = aDuration;

		NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
	}

	public void RestoreObstacleAvoidance() {
		mAvoidanceDuration = 0f;

		NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
	}
}
