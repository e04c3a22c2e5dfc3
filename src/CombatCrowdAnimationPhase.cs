/*
 * One crowd phase: animation name with byte minimum and maximum repetitions.
 */
using UnityEngine;

public struct CombatCrowdAnimationPhase
{
    public string AnimationName;
    public byte MinimumRepetitions;
    public byte MaximumRepetitions;
}
