/*
 * Builds RData descriptors for bubble prefabs, all loaded as GameObjects from the single
 * Prefabs/Bubble folder. The booth, crowd and notification getters all route through
 * GetBubblePrefabRData, so the descriptors they return differ only in asset name.
 */
using BelmeZa;
using UnityEngine;

public class BubbleResourcesProvider : MonoBehaviour
{
    #region Members

    #region Paths

    private const string BasePathFormat = "Prefabs/Bubble";

    #endregion

    private const string NotificationBubbleName = "NotificationBubble";

    #endregion

    #region Public methods

    public RData GetBubblePrefabRData(string aReferenceString)
    {
        return new RData(BasePathFormat, aReferenceString, typeof(GameObject));
    }

    public RData GetBoothBubblePrefabRData(string aReferenceString)
    {
        return GetBubblePrefabRData(aReferenceString);
    }

    public RData GetCrowdBubblePrefabRData(string aReferenceString)
    {
        return GetBubblePrefabRData(aReferenceString);
    }

    public RData GetNotificationBubblePrefabRData()
    {
        return GetBubblePrefabRData(NotificationBubbleName);
    }
    #endregion
}
