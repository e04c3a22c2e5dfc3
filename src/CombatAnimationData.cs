/*
 * Describes one combat animation: name, loop count, callback and bypass flag.
 */
using System;
using UnityEngine;

public struct CombatAnimationData
{
    public string AnimationName;
    public short Loops;
    public Action Callback;
    public bool IsAnimationBypassed;
}
