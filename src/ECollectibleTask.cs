/*
 * Tasks tied to collectibles, from throwing parties to selling meals; None is zero.
 */
using UnityEngine;

public enum ECollectibleTask
{
    None,
    ThrowParty,
    EscortSurpriseVip,
    SignWrayAutograph,
    EarnSoftCurrency,
    CompleteMission,
    MaxRankSuperfan,
    SellMeal,
    SolveIssue,
    OrganicSausage,
    BigDamnCake
}
