using UnityEngine;

/// <summary>
/// The colour a collectible's condition is written in.
/// </summary>
public static class ECollectibleConditionExtension
{
    /// <summary>
    /// Used is grey, Mint green, Signed gold; None (no condition) stays white.
    /// </summary>
    public static Color ToColor(this ECollectibleCondition aCondition)
    {
        switch (aCondition)
        {
            case ECollectibleCondition.Used:
                return new Color(0.6f, 0.6f, 0.6f);
            case ECollectibleCondition.Mint:
                return new Color(0.3f, 0.85f, 0.3f);
            case ECollectibleCondition.Signed:
                return new Color(1f, 0.8f, 0.2f);
            default:
                return Color.white;
        }
    }
}
