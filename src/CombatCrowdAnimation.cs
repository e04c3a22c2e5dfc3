/*
 * A crowd animation as an array of phases; null by default.
 */
using UnityEngine;

public struct CombatCrowdAnimation
{
    public CombatCrowdAnimationPhase[] PhaseList;
}
