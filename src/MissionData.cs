/*
 * Serializable mission state, stored under short FullSerializer keys: progress toward target, the
 * completion reward and total play time when it started.
 */
using System;
using FullSerializer;

[Serializable]
public class MissionData
{
    [fsProperty("rid")]
    public int ReferenceIdentifier;

    [fsProperty("p")]
    public int Progress;

    [fsProperty("t")]
    public int Target;

    [fsProperty("rew")]
    public RewardData CompletionRewardData;

    [fsProperty("msts")]
    public float MissionStartTotalPlayTime;
}
