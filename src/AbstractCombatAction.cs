/*
 * Base class for combat actions. The public Execute stores a completion callback and then runs the
 * subclass's own Execute, which reports back later through SetResult and NotifyCompletion. Static
 * helpers pick targets from the performer's teams and work out where a melee attacker should
 * stand.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public abstract class AbstractCombatAction
{
    public const string StrengthSymbol = "str";

    public ECombatActionResult Result { get; private set; }

    private Action<AbstractCombatAction> mCallback;

    protected abstract void Execute();

    protected AbstractCombatAction()
    {
    }

    /// <summary>
    /// This must run before any NotifyCompletion, because NotifyCompletion invokes mCallback, which
    /// stays null until it is set here.
    /// </summary>
    public void Execute(Action<AbstractCombatAction> aCallback)
    {
        mCallback = aCallback;
        Execute();
    }

    protected void SetResult(ECombatActionResult aResult)
    {
        Result = aResult;
    }

    protected void NotifyCompletion()
    {
        mCallback(this);
    }

    /// <summary>
    /// Result is set before the callback runs, so the receiver reads the final result.
    /// </summary>
    protected void NotifyCompletion(ECombatActionResult aResult)
    {
        SetResult(aResult);

        mCallback(this);
    }

    protected static Vector3 GetMeleeAttackPosition(AbstractCombatActor aPerformer, AbstractCombatActor aTarget)
    {
        Vector3 position = aTarget.transform.position;
        // The offset side depends on affiliation. For a non-enemy attacking a target at (5,0,0),
        // the spot is (4,0,-0.5); an enemy gets (6,0,-0.5).
        position += aPerformer.Affiliation != ECombatAffiliation.Enemy ? new Vector3(-1f, 0, -0.5f) : new Vector3(1f, 0, -0.5f);

        Vector3 performerPosition = aPerformer.transform.localPosition;
        // Zeroing the local position makes InverseTransformPoint measure from the performer's
        // parent-anchored origin rather than from its current offset. The position is restored
        // right after.
        aPerformer.transform.localPosition = Vector3.zero;

        Vector3 result = aPerformer.transform.InverseTransformPoint(position);

        aPerformer.transform.localPosition = performerPosition;

        return result;
    }

    protected static CombatTeamMember GetSingleTarget(CombatTeamMember aPerformer, ECombatTargetType aTargetType)
    {
        switch (aTargetType)
        {
            case ECombatTargetType.OpponentTeamMember:
                return aPerformer.OpponentTeam.GetRandomAliveMember();
            case ECombatTargetType.OpponentTeamHighestHealth:
                return aPerformer.OpponentTeam.MemberWithHighestHealth;
            case ECombatTargetType.OpponentTeamLowestHealth:
                return aPerformer.OpponentTeam.MemberWithLowestNormalizedHealth;
            default:
                return aPerformer.OpponentTeam.GetRandomAliveMember();
        }
    }

    protected static List<CombatTeamMember> GetTargetList(CombatTeamMember aPerformer, ECombatTargetType aTargetType)
    {
        switch (aTargetType)
        {
            case ECombatTargetType.OpponentTeam:
                return aPerformer.OpponentTeam.MemberList;
            case ECombatTargetType.OwnerTeam:
                return aPerformer.PlayerTeam.MemberList;
            default:
                return new List<CombatTeamMember> { GetSingleTarget(aPerformer, aTargetType) };
        }
    }
}
