/*
 * Save record of one tweet, stored by FullSerializer under short keys. A ParentUniqueId of 0 means
 * no parent tweet.
 */
using FullSerializer;
using System;

[Serializable]
public class TweetData
{
    [fsProperty("uid")] public int UniqueId;

    [fsProperty("rid")] public int ReferenceIdentifier;

    [fsProperty("rc")] public int RetweetCount;

    [fsProperty("pid")] public int ParentUniqueId;

    [fsProperty("tid")] public int TargetUniqueId;

    [fsProperty("ts")]
    public float TotalPlayTimeAtTweetStart;
}
