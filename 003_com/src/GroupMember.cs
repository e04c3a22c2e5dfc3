using UnityEngine;

/// <summary>
/// Makes a character part of a <see cref="Group"/>. The leader walks to the group destination
/// itself; followers gather at a random spot around it.
/// </summary>
public class GroupMember : MonoBehaviour
{
    /// <summary>
    /// Radius around the group destination that followers spread over.
    /// </summary>
    public float FollowerSpreadRadius = 2f;

    public bool IsLeader { get; set; }

    public Group Group { get; set; }

    public virtual void GetGroupDestination(Vector3 aPosition)
    {
        ConventionMover lMover = GetComponent<ConventionMover>();

        if (lMover == null)
        {
            return;
        }

        if (!IsLeader)
        {
            Vector2 lOffset = Random.insideUnitCircle * FollowerSpreadRadius;
            aPosition += new Vector3(lOffset.x, 0f, lOffset.y);
        }

        lMover.SetDestination(aPosition);
    }
}
