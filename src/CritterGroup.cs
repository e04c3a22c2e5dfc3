/*
 * Critter group in which the first member added becomes leader and sets the leader position;
 * extermination notifies subscribers, then destroys the group's game object.
 */
using System.Collections.Generic;
using UnityEngine;

public class CritterGroup : Group
{
    public int OriginGarbageBinId;

    public int UniqueId;

    public Vector3 LeaderPosition;

    public event System.Action CritterExterminatedEvent = () => { };

    public override void AddMember(GroupMember member)
    {
        // An empty list means this is the first member, so only it is marked leader; later
        // additions leave the leader and LeaderPosition unchanged.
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
               MemberList.Remove(member);
    }

    public override void UpdateLeaderPosition(Vector3 position)
    {
        
    }

    public override void GiveMembersDestination(Vector3 position)
    {
        
    }

    public void TriggerCritterGroupExterminatedEvent()
    {
        CritterExterminatedEvent();
        Destroy(gameObject);
    }
}
