using System;
using FullSerializer;

/// <summary>
/// The saved state of one collectible task (GenericSaveState.CollectibleTaskList): the condition its
/// collectible has reached (ECollectibleCondition as a number) and the progress towards the next
/// one, from 0 to 1. The fsProperty keys are the names stored in save data.
/// </summary>
[Serializable]
public class CollectibleTaskData
{
    [fsProperty("rid")]
    public int ReferenceId;

    [fsProperty("c")]
    public int Condition;

    [fsProperty("p")]
    public double NormalizedProgress;
}
