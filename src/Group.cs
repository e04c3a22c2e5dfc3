using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of characters moving together (attendants, critters, enemies): the first member is
/// the leader, and the leader's destination is handed to every member.
/// </summary>
public abstract class Group : MonoBehaviour
{
    public List<GroupMember> MemberList = new List<GroupMember>();

    public abstract void AddMember(GroupMember aMember);

    public abstract void RemoveMember(GroupMember aMember);

    public abstract void UpdateLeaderPosition(Vector3 aPosition);

    public abstract void GiveMembersDestination(Vector3 aPosition);
}
