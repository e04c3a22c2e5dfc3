using GameEnums;
using UnityEngine;

/// <summary>
/// Makes a character part of a <see cref="Group"/>. The leader walks to the group destination
/// itself; followers gather at their own spot around it. In an attendant group each destination
/// the leader takes is handed to the group, and a free follower (not visiting, busy or leaving)
/// walks to its spot around it instead of the spot it chose itself.
/// </summary>
public class GroupMember : MonoBehaviour
{
    /// <summary>
    /// Radius around the group destination that followers spread over.
    /// </summary>
    public float FollowerSpreadRadius = 2f;

    /// <summary>
    /// Distance from its spot within which a follower counts as gathered and picks its own way.
    /// </summary>
    private const float GatheredDistance = 1f;

    /// <summary>
    /// The follower's place around the group destination, drawn once so that it keeps its place.
    /// </summary>
    private Vector3 mFollowerOffset;

    public bool IsLeader { get; set; }

    public Group Group { get; set; }

    private void Awake()
    {
        Vector2 lOffset = Random.insideUnitCircle * FollowerSpreadRadius;
        mFollowerOffset = new Vector3(lOffset.x, 0f, lOffset.y);
    }

    /// <summary>
    /// A follower of an attendant group that still has its leader, while the attendant is free
    /// (in, not visiting, busy or leaving; walking in, each member goes to the door itself).
    /// </summary>
    private bool IsFollowingAttendantGroup
    {
        get
        {
            AttendantController lAttendant = GetComponent<AttendantController>();
            return !IsLeader && Group is AttendantGroup && Group.MemberList.Exists(member => member != null && member.IsLeader)
                   && lAttendant != null && lAttendant.StateSystem.HasStatus(EStatus.ArrivedAtConvention)
                   && !lAttendant.IsLeavingConvention && !lAttendant.StateSystem.HasStatus(EStatus.Busy)
                   && lAttendant.Visitor.VisitingBooth == null && lAttendant.Visitor.VisitingSuperfan == null;
        }
    }

    public virtual void GetGroupDestination(Vector3 aPosition)
    {
        ConventionMover lMover = GetComponent<ConventionMover>();

        if (lMover == null || IsLeader || (Group is AttendantGroup && !IsFollowingAttendantGroup))
        {
            return;
        }

        lMover.SetDestination(aPosition + mFollowerOffset);
    }

    /// <summary>
    /// Called by the mover for each destination asked of it: an attendant group's leader hands it
    /// to the group; a free follower not yet gathered at its spot around the leader's destination
    /// goes there instead. Returns where to go.
    /// </summary>
    public Vector3 FollowGroup(Vector3 aPosition)
    {
        AttendantGroup lGroup = Group as AttendantGroup;

        if (lGroup == null)
        {
            return aPosition;
        }

        if (IsLeader)
        {
            lGroup.UpdateLeaderPosition(aPosition);
            return aPosition;
        }

        Vector3 lSpot = lGroup.LeaderPosition + mFollowerOffset;
        return IsFollowingAttendantGroup && Vector3.Distance(transform.position, lSpot) > GatheredDistance ? lSpot : aPosition;
    }
}
