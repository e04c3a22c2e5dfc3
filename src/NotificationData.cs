/*
 * Serializable notification records stored in the save state; each fsProperty attribute sets the
 * short key FullSerializer writes for that field.
 */
using System;
using FullSerializer;

[Serializable]
public abstract class AbstractNotificationData
{

}

[Serializable]
public class TweetNotificationData : AbstractNotificationData
{
    [fsProperty("tid")]
    public int TweetUniqueId;
}

[Serializable]
public class HumanResourceNotificationData : AbstractNotificationData
{
    [fsProperty("su")]
    public bool SlotUnlocked;
    [fsProperty("sc")]
    public short SuperfanCount;
}

[Serializable]
public class FloorObjectNotificationData : AbstractNotificationData
{
    /// <summary>
    /// Compared with a notification's TargetSpecificId when deduplicating and removing floor-object
    /// entries.
    /// </summary>
    [fsProperty("rid")]
    public int ReferenceIdentifier;
}
