/*
 * Reward kinds stored as bytes, each tagged by RewardAttribute with a name string and the
 * EDooberType it pairs with, so code reading the attribute can go from a reward to its doober.
 */
using System;

/// <summary>
/// Defines all the possible kind of rewards.
/// </summary>
[Flags]
public enum ERewardType : byte 
{ 
	[RewardAttribute("", EDooberType.None)]
	None = 0,
	
	[RewardAttribute("Experience", EDooberType.Experience)]
    Experience = 1,

    [RewardAttribute("SoftCurrency", EDooberType.SoftCurrency)]
    SoftCurrency = 2,

    [RewardAttribute("HardCurrency", EDooberType.HardCurrency)]
    HardCurrency = 3,

    [RewardAttribute("SuperfanButton", EDooberType.SuperfanButton)]
    SuperfanButton = 4,

    [RewardAttribute("ConBag", EDooberType.ConBag)]
    ConBag = 5,

    [RewardAttribute("GoldenConBag", EDooberType.GoldenConBag)]
    GoldenConBag = 6,

    /// <summary>
    /// Decoration is tagged with the name "Booth" while pairing with EDooberType.Decoration.
    /// </summary>
    [RewardAttribute("Booth", EDooberType.Decoration)]
    Decoration = 7,

    /// <summary>
    /// StaffSlot and VipSlot, like None, carry an empty name and EDooberType.None.
    /// </summary>
    [RewardAttribute("", EDooberType.None)]
    StaffSlot = 8,

    [RewardAttribute("", EDooberType.None)]
    VipSlot = 9,

	[RewardAttribute("ThemeBooth", EDooberType.ThemeBooth)]
    ThemeBooth = 10,

    [RewardAttribute("Collectible", EDooberType.Collectible)]
    Collectible = 11,

    [RewardAttribute("DamnBigCakeSlice", EDooberType.DamnBigCakeSlice)]
    DamnBigCakeSlice = 12
}
