/*
 * Keeps a group of members with one leader: the first member added becomes leader and supplies the
 * starting leader position. Removing the last member destroys the group object. A new leader
 * position is passed on as a destination to every member.
 */
using UnityEngine;

public class AttendantGroup : Group
{
	#region ->Exposed to inspector
	public Vector3 LeaderPosition;
	#endregion

	#region -> Public methods
	public override void AddMember(GroupMember member)
	{
		// Only an empty group promotes the newcomer, so later members never become leader here.
		if (MemberList.Count == 0)
		{
			member.IsLeader = true;
			LeaderPosition = member.transform.position;
		}

		member.Group = this;
		MemberList.Add(member);
	}

	public override void RemoveMember(GroupMember member)
	{
		if (MemberList.Contains(member))
		{
			MemberList.Remove(member);
		}

		if (MemberList.Count == 0)
		{
			Destroy(gameObject);
		}
	}

	public override void UpdateLeaderPosition(Vector3 position)
	{
		LeaderPosition = position;
		GiveMembersDestination(position);
	}

	public override void GiveMembersDestination(Vector3 position)
	{
		for (int i = 0, length = MemberList.Count; i < length; i++)
		{
			MemberList[i].GetGroupDestination(position);
		}
	}
	#endregion

}
