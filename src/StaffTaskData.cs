/*
 * Serializable staff task: who, on which target, start and end timestamps and completion, saved by
 * FullSerializer under short keys.
 */
using System;
using FullSerializer;

[Serializable]
public class StaffTaskData
{
	[fsProperty("rid")]
	public int ReferenceIdentifier;
    [fsProperty("sid")]
    public int StaffMemberUniqueId;
    [fsProperty("tid")]
    public int TargetUniqueId;
    [fsProperty("sts")]
    public double StartTimestamp;
    [fsProperty("ets")]
    public double EndTimestamp;
    [fsProperty("isc")]
    public bool IsCompleted;
}
