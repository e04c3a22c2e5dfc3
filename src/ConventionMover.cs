using System;
using UnityEngine;

/// <summary>
/// Moves a character (attendant, staff, enemy, superfan…) around the convention through its
/// NavMeshAgentController: goes to a destination, wanders from one random spot to another, chases
/// a moving target or stays on place, and relays the agent's path events. A character that makes no
/// headway for StuckDuration seconds while travelling raises AttendantStuckGoingToDestination.
/// </summary>
[RequireComponent(typeof(NavMeshAgentController))]
public class ConventionMover : MonoBehaviour
{
    /// <summary>
    /// Distance at which a chased target counts as reached.
    /// </summary>
    private const float ChaseReachDistance = 1f;

    /// <summary>
    /// How far a chased target may move before the path is computed again.
    /// </summary>
    private const float ChaseRepathDistance = 0.5f;

    private const float StuckDuration = 3f;
    private const float StuckDistance = 0.05f;

    private NavMeshAgentController mNavMeshAgentController;
    private Transform mChaseTarget;
    private Action mChaseCallback;
    private bool mIsTravelling;
    private Vector3 mLastPosition;
    private float mStuckElapsed;

    public event Action DestinationNotReached;
    public event Action PathToDestinationFound;
    public event Action PathToDestinationNotFound;
    public event Action AttendantStuckGoingToDestination;

    public NavMeshAgentController NavMeshAgentController
    {
        get
        {
            if (mNavMeshAgentController == null)
            {
                mNavMeshAgentController = GetComponent<NavMeshAgentController>();
            }
            return mNavMeshAgentController;
        }
    }

    public Vector3 TargetDestination { get; private set; }

    public ENavMeshPriority AvoidancePriority { get; private set; }

    private void Awake()
    {
        TargetDestination = transform.position;
        mLastPosition = transform.position;
        NavMeshAgentController.DestinationNotReached += OnDestinationNotReached;
        NavMeshAgentController.PathToDestinationFound += OnPathToDestinationFound;
        NavMeshAgentController.PathToDestinationNotFound += OnPathToDestinationNotFound;
    }

    private void OnDestroy()
    {
        DestinationNotReached = null;
        PathToDestinationFound = null;
        PathToDestinationNotFound = null;
        AttendantStuckGoingToDestination = null;
    }

    private void Update()
    {
        if (mChaseTarget != null && (mChaseTarget.position - TargetDestination).magnitude > ChaseRepathDistance)
        {
            Go(mChaseTarget.position, OnChaseTargetReached, ChaseReachDistance);
        }

        if (!mIsTravelling)
        {
            return;
        }

        if ((transform.position - mLastPosition).magnitude > StuckDistance)
        {
            mLastPosition = transform.position;
            mStuckElapsed = 0f;
            return;
        }

        mStuckElapsed += Time.deltaTime;
        if (mStuckElapsed >= StuckDuration)
        {
            mStuckElapsed = 0f;
            AttendantStuckGoingToDestination?.Invoke();
        }
    }

    #region Destinations
    /// <summary>
    /// A member of a group goes where its group takes it (GroupMember.FollowGroup); callers read
    /// TargetDestination back.
    /// </summary>
    public void SetDestination(Vector3 aWorldPosition, Action aArrivalCallback = null, float aRequiredDistance = 0f)
    {
        mChaseTarget = null;
        mChaseCallback = null;
        GroupMember lMember = GetComponent<GroupMember>();
        Go(lMember != null ? lMember.FollowGroup(aWorldPosition) : aWorldPosition, aArrivalCallback, aRequiredDistance);
    }

    private void Go(Vector3 aWorldPosition, Action aArrivalCallback, float aRequiredDistance)
    {
        TargetDestination = aWorldPosition;
        mIsTravelling = true;
        mStuckElapsed = 0f;
        mLastPosition = transform.position;
        NavMeshAgentController.SetDestination(aWorldPosition, () =>
        {
            mIsTravelling = false;
            aArrivalCallback?.Invoke();
        }, aRequiredDistance);
    }

    /// <summary>
    /// Walks from one random spot of the convention to the next until given another order.
    /// </summary>
    public void Wander()
    {
        SetDestination(PositionsFinderUtility.FindRandomPositionWithinTheConvention(), Wander);
    }

    /// <summary>
    /// Follows the target (its path is computed again whenever it moves away) and calls the
    /// callback once next to it.
    /// </summary>
    public void ChaseTarget(Transform aTarget, Action aReachedCallback)
    {
        mChaseTarget = aTarget;
        mChaseCallback = aReachedCallback;
        Go(aTarget.position, OnChaseTargetReached, ChaseReachDistance);
    }

    private void OnChaseTargetReached()
    {
        Action callback = mChaseCallback;
        mChaseTarget = null;
        mChaseCallback = null;
        callback?.Invoke();
    }

    public void StayOnPlace()
    {
        mChaseTarget = null;
        mChaseCallback = null;
        mIsTravelling = false;
        TargetDestination = transform.position;
        NavMeshAgentController.CancelDestination();
    }
    #endregion

    #region Agent settings
    public void MoveFast()
    {
        NavMeshAgentController.ToggleFastSpeed();
    }

    public void MoveNormaly()
    {
        NavMeshAgentController.ToggleNormalSpeed();
    }

    /// <summary>
    /// Lower values win when agents meet (ENavMeshPriority lists the busiest characters first).
    /// </summary>
    public void SetAvoidancePriority(ENavMeshPriority aPriority)
    {
        AvoidancePriority = aPriority;
        if (NavMeshAgentController != null && NavMeshAgentController.NavMeshAgent != null)
        {
            NavMeshAgentController.NavMeshAgent.avoidancePriority = (int) aPriority;
        }
    }

    public void ToggleOnMaxTravelDuration()
    {
        NavMeshAgentController.IsMaxTravelDurationEnabled = true;
    }

    public void ToggleOffMaxTravelDuration()
    {
        NavMeshAgentController.IsMaxTravelDurationEnabled = false;
    }

    /// <summary>
    /// Without a duration (0) the avoidance stays off until RestoreObstacleAvoidance.
    /// </summary>
    public void TurnOffObstacleAvoidance(float aDuration = 0f)
    {
        NavMeshAgentController.TurnOffObstacleAvoidance(aDuration);
    }

    public void RestoreObstacleAvoidance()
    {
        NavMeshAgentController.RestoreObstacleAvoidance();
    }
    #endregion

    #region Agent events
    private void OnDestinationNotReached()
    {
        DestinationNotReached?.Invoke();
    }

    private void OnPathToDestinationFound()
    {
        PathToDestinationFound?.Invoke();
    }

    private void OnPathToDestinationNotFound()
    {
        mIsTravelling = false;
        PathToDestinationNotFound?.Invoke();
    }
    #endregion
}
