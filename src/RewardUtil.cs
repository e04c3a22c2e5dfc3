using System.Collections.Generic;
using BelmeZa;
using BelmeZa.Extension.Dotnet;
using com.garrarel.conman.reward.loot;
using UnityEngine;

/// <summary>
/// Rolls loot tables and hands out the pooled reward icons.
/// </summary>
public static class RewardUtil
{
    /// <summary>
    /// Folder of the reward icon prefabs, named "Reward{UniqueName}Icon" after RewardAttribute.
    /// </summary>
    private const string RewardIconFolderName = "Prefabs/Screens/Util/RewardIcon";
    private const string RewardIconNameFormat = "Reward{0}Icon";

    /// <summary>
    /// Draws one reward of the list, each enabled entry weighted by its weight; null when no entry
    /// can be drawn. The quantity formula is evaluated at the draw.
    /// </summary>
    public static RewardData GetRewardFromProbabilityList(List<RewardProbability> aRewardList)
    {
        if (aRewardList == null)
        {
            return null;
        }

        double lTotalWeight = 0;
        for (int i = 0; i < aRewardList.Count; i++)
        {
            if (IsDrawable(aRewardList[i]))
            {
                lTotalWeight += aRewardList[i].weight;
            }
        }
        if (lTotalWeight <= 0)
        {
            return null;
        }

        double lRoll = Random.value * lTotalWeight;
        RewardProbability lLast = null;
        for (int i = 0; i < aRewardList.Count; i++)
        {
            RewardProbability lProbability = aRewardList[i];
            if (!IsDrawable(lProbability))
            {
                continue;
            }
            lLast = lProbability;
            if (lRoll < lProbability.weight)
            {
                return RewardData.FromProbability(lProbability);
            }
            lRoll -= lProbability.weight;
        }
        // Rounding can leave the roll just past the last weight.
        return RewardData.FromProbability(lLast);
    }

    /// <summary>
    /// The icon prefab of a reward kind, from its RewardAttribute unique name; null for kinds
    /// without icon (empty name).
    /// </summary>
    public static RData GetIconRData(string aUniqueName)
    {
        if (string.IsNullOrEmpty(aUniqueName))
        {
            return null;
        }
        return new RData(RewardIconFolderName, string.Format(RewardIconNameFormat, aUniqueName), typeof(GameObject));
    }

    /// <summary>
    /// An icon of that reward kind taken from the reward pool (filled by the convention preloader);
    /// give it back with ReleaseRewardIcon.
    /// </summary>
    public static GameObject GetRewardIcon(ERewardType aType, int aQuantity, int aSpecificId)
    {
        RData lIconRData = GetIconRData(aType.GetAttributeExt<RewardAttribute>().UniqueName);
        return PoolManager.Instance.RewardPool.GetInstance(lIconRData);
    }

    public static void ReleaseRewardIcon(GameObject aIcon)
    {
        PoolManager.Instance.RewardPool.ReleaseInstance(aIcon);
    }

    private static bool IsDrawable(RewardProbability aProbability)
    {
        return aProbability != null && aProbability.enabled && aProbability.weight > 0;
    }
}
