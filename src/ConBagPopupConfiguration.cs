using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where each reward type of a con bag is shown: the object displayed in the middle of the popup
/// and the HUD anchor it flies to once given.
/// </summary>
[Serializable]
public class ConBagPopupRewardData
{
    public ERewardType RewardType;
    public GameObject CenterGameObject;
    public Transform FinalAnchorPoint;
}

/// <summary>
/// The con bag popup's reward layout, one entry per reward type, shared by its reward targets.
/// </summary>
public class ConBagPopupConfiguration : MonoBehaviour
{
    public List<ConBagPopupRewardData> m_RewardDetails = new List<ConBagPopupRewardData>();

    /// <summary>
    /// The entry of the reward type, or null when the layout has none.
    /// </summary>
    public ConBagPopupRewardData GetRewardDetails(ERewardType aRewardType)
    {
        return m_RewardDetails.Find(x => x.RewardType == aRewardType);
    }
}
