/*
 * Relays booth targets between a group member and its EnemyGroup: the leader's orders go through
 * UpdateTargetToAttack to every member, and only non-leaders raise AttackBooth.
 */
using System;
using UnityEngine;

public class EnemyGroupMember : GroupMember
{
    public EnemyGroup EnemyGroup { get { return Group as EnemyGroup; } }
    public event Action<BoothController> AttackBooth;
    /// <summary>
    /// Reads the group's remaining count, not a count of destroyed booths.
    /// </summary>
    public int GroupLeaderDestructionCount
    {
        get
        {
            return EnemyGroup.RemainingBoothsToDestroy;
        }
    }

    public int BoothDestructionLimit
    {
        get
        {
            return EnemyGroup.DestroyBoothLimit;
        }
    }

    public void GetTargetToAttack(BoothController booth)
    {
        if (!IsLeader)
        {
            if(AttackBooth != null)
            {
                AttackBooth(booth);
            }
        }
    }

    public void GiveTargetToAttack(BoothController booth)
    {
        if(IsLeader)
        {
            EnemyGroup.UpdateTargetToAttack(booth);
        }
    }

    /// <summary>
    /// Does the same as GiveTargetToAttack; calls on non-leaders do nothing.
    /// </summary>
    public void OrderToRampageConvention(BoothController booth)
    {
        if (IsLeader)
        {
            EnemyGroup.UpdateTargetToAttack(booth);
        }
    }
}
