/*
 * Holds one place an attendant can head for, either a booth or a superfan, taking its target
 * transform from that target's entrance; the target not given stays null.
 */
using UnityEngine;

public class AttendantInterestPoint
{
    public AttendantInterestPoint(BoothController aTargetBooth)
    {
        TargetTransform = aTargetBooth.Entrance;
        TargetBooth = aTargetBooth;
    }
    public AttendantInterestPoint(SuperfanController aTargetSuperfan)
    {
        TargetTransform = aTargetSuperfan.Entrance;
        TargetSuperfan = aTargetSuperfan;
    }

    public Transform TargetTransform { get; private set; }

    public BoothController TargetBooth { get; private set; }

    public SuperfanController TargetSuperfan { get; private set; }
}
