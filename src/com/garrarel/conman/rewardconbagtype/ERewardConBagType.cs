namespace com.garrarel.conman.rewardconbagtype
{
    /// <summary>
    /// Values of a con bag template's type for the golden (hard currency) con bags, one per kind
    /// of reward the bag is filled with. Type 0 is the regular con bag.
    /// </summary>
    public enum ERewardConBagType : byte
    {
        HC_TYPE_COLLECTABLES = 1,
        HC_TYPE_DECORATION = 2,
        HC_TYPE_SUPERFAN_BUTTON = 3,
        HC_TYPE_THEME_BOOTH = 4
    }
}
