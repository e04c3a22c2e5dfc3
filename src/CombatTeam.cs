using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The members of one side of a combat, in the order they were registered (their slot order).
/// </summary>
public class CombatTeam : MonoBehaviour
{
    public bool IsPlayerTeam { get; set; }

    public List<CombatTeamMember> MemberList { get; private set; } = new List<CombatTeamMember>();

    /// <summary>
    /// True once every member is knocked out.
    /// </summary>
    public bool IsKnockedOut
    {
        get
        {
            foreach (CombatTeamMember aMember in MemberList)
            {
                if (!aMember.IsKnockedOut)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// The living member with the most health; when none lives, the first (knocked out) member, so
    /// callers see a knocked out target; null only for an empty team.
    /// </summary>
    public CombatTeamMember MemberWithHighestHealth
    {
        get
        {
            CombatTeamMember aResult = null;
            foreach (CombatTeamMember aMember in MemberList)
            {
                if (!aMember.IsKnockedOut && (aResult == null || aMember.CurrentHealth > aResult.CurrentHealth))
                {
                    aResult = aMember;
                }
            }

            return aResult ?? (MemberList.Count > 0 ? MemberList[0] : null);
        }
    }

    /// <summary>
    /// The living member with the lowest health relative to its maximum; when none lives, the
    /// lowest of all members.
    /// </summary>
    public CombatTeamMember MemberWithLowestNormalizedHealth
    {
        get
        {
            CombatTeamMember aResult = null;
            CombatTeamMember aLowestOfAll = null;
            foreach (CombatTeamMember aMember in MemberList)
            {
                if (aLowestOfAll == null || aMember.NormalizedHealth < aLowestOfAll.NormalizedHealth)
                {
                    aLowestOfAll = aMember;
                }

                if (!aMember.IsKnockedOut && (aResult == null || aMember.NormalizedHealth < aResult.NormalizedHealth))
                {
                    aResult = aMember;
                }
            }

            return aResult ?? aLowestOfAll;
        }
    }

    public void RegisterMember(CombatTeamMember aMember)
    {
        if (!MemberList.Contains(aMember))
        {
            MemberList.Add(aMember);
        }
    }

    /// <summary>
    /// A random living member; when none lives, a random (knocked out) member, so callers see a
    /// knocked out target; null only for an empty team.
    /// </summary>
    public CombatTeamMember GetRandomAliveMember()
    {
        var aAliveList = MemberList.FindAll(aMember => !aMember.IsKnockedOut);
        if (aAliveList.Count == 0)
        {
            aAliveList = MemberList;
        }

        if (aAliveList.Count == 0)
        {
            return null;
        }

        return aAliveList[Random.Range(0, aAliveList.Count)];
    }
}
