/*
 * A task target: a click event, two transforms, a flag and a duration multiplier.
 */
using UnityEngine;

public interface ITaskTarget {
    event System.Action<ITaskTarget> ClickedAsTaskTarget;

    Transform TimerContainer {get;set;}
    Transform TargetTransform { get; set; }
    bool IsTaskTarget { get; set; }

    float TaskDurationMultiplier { get; }
}
