/*
 * Maps UI requests to load descriptors and atlas bundle names built only from constant strings.
 * Each RData pairs a folder, an asset name and a Unity type, mostly GameObject, with Texture2D for
 * dialog images and MovieClipAsset for the superfan buttons. The class keeps no state, so methods
 * can be called in any order. The parameterless bundle-name methods read the current resolution
 * from the screen manager and pass it to their string overloads. The enum-based methods go through
 * switches that fall back to a default name for any value they do not list.
 */
using BelmeZa;
using UnityEngine;

/// <summary>
/// Load descriptors and bundle names for screen pieces, rewards and superfan buttons.
/// </summary>
public class UIResourcesProvider : MonoBehaviour {

    /// <summary>
    /// Both atlas formats end with the resolution, giving one bundle per resolution; "sd" gives
    /// "atlas/ui_shop_sd".
    /// </summary>
    private const string FightUIAssetBundleFormat = "atlas/ui_fight_{0}";
    private const string ShopUIAssetBundleFormat = "atlas/ui_shop_{0}";

	/// <summary>
	/// The level-up and fairy-guy reward folders below sit inside this util folder, but only the
	/// general currency icons load from it directly.
	/// </summary>
	private const string UtilFolderName = "Prefabs/Screens/Util";

	/// <summary>
	/// Filled with the names below, so Real gives "RealCurrencyIcon" and Soft gives
	/// "SoftCurrencyIcon".
	/// </summary>
	private const string CurrencyIconFormat = "{0}CurrencyIcon";
	private const string SoftCurrencyName = "Soft";
	private const string HardCurrencyName = "Hard";
    private const string RealCurrencyName = "Real";

    /// <summary>
    /// Both shop item prefabs load from this folder; bundle icons come from its BundleIcon
    /// subfolder.
    /// </summary>
    private const string ShopItemPath = "Prefabs/Screens/Popup/ShopPopup";
    private const string ShopItemName = "ShopItem";
    private const string CollectibleShopItem = "CollectibleShopItem";
    private const string ShopBundleIconPath = "Prefabs/Screens/Popup/ShopPopup/BundleIcon";

    private const string LevelUpRewardFolderName = "Prefabs/Screens/Util/LevelUpReward";
    private const string LevelUpRewardName = "LevelUpReward";

    private const string FairyGuyRewardFolderName = "Prefabs/Screens/Util/FairyGuyReward";
    private const string FairyGuyRewardName = "FairyGuyReward";

    /// <summary>
    /// This folder has no "Prefabs/" prefix, unlike every other path here.
    /// </summary>
    private const string SuperfanButtonMovieClipFolderName = "MovieClips";
    private const string SuperfanButtonMovieClipName = "buttons";

    /// <summary>
    /// The con bag, golden con bag, experience and cake names are only loaded from the fairy-guy
    /// folder; the currency, staff and VIP slot names only from the level-up folder.
    /// </summary>
    private const string ConBagRewardName = "RewardConBagIcon";
	private const string GoldenConBagRewardName = "RewardGoldenConBagIcon";
    private const string ExperienceRewardName = "RewardExperienceIcon";
    private const string DamnBigCakeRewardName = "DamnBigCakeRewardIcon";
    private const string HardCurrencyRewardName = "RewardHardCurrencyIcon";
    private const string SoftCurrencyRewardName = "RewardSoftCurrencyIcon";
    private const string MaintenanceName = "RewardMaintenanceStaffIcon";
    private const string SecurityName = "RewardSecurityStaffIcon";
    private const string PromoName = "RewardPromoStaffIcon";
    private const string VipSlotIconName = "RewardVipSlotIcon";

    /// <summary>
    /// Theme names drop the "Icon" suffix the other reward names carry, so a prefab must be named
    /// exactly this.
    /// </summary>
    private const string ThemeScifiHorror = "RewardThemeScifiHorror";
    private const string ThemeSuperFantasy = "RewardThemeSuperFantasy";

    private const string PathToDialogImages = "Textures/Dialog";
    /// <summary>
    /// These skeleton names, with a "small_" prefix, are the skin names returned by
    /// GetButtonSkinNameByRarity.
    /// </summary>
    private const string SuperfanButtonCommonSkeletonName = "button_common";
    private const string SuperfanButtonRareSkeletonName = "button_rare";
    private const string SuperfanButtonLegendarySkeletonName = "button_legendary";

    /// <summary>
    /// The two HUD event prefabs each have their own folder under "Prefabs/Screens/HUD".
    /// </summary>
    private const string HatPartyEventPath = "Prefabs/Screens/HUD/HatPartyEvent";
    private const string HatPartyTimerName = "HatPartyTimer";

    private const string SickGuyEventPath = "Prefabs/Screens/HUD/SickGuyEvent";
    private const string SickGuyCounterName = "SickGuyCounter";


    /// <summary>
    /// Example: resolution "hd" gives "atlas/ui_fight_hd".
    /// </summary>
    public string GetFightUIAssetBundleName(string aResolution)
    {
        return string.Format(FightUIAssetBundleFormat, aResolution);
    }

    public string GetFightUIAssetBundleName()
    {
        // The resolution is lower-cased so bundle names stay lower case whatever the screen
        // manager reports.
        return GetFightUIAssetBundleName(ConManScreenManager.Instance.CurrentResolution.ToLower());
    }

    public string GetShopUIAssetBundleName(string aResolution)
    {
        return string.Format(ShopUIAssetBundleFormat, aResolution);
    }

    public string GetShopUIAssetBundleName()
    {
        // Same lower-casing as the fight overload, so a reported "HD" gives "atlas/ui_shop_hd".
        return GetShopUIAssetBundleName(ConManScreenManager.Instance.CurrentResolution.ToLower());
    }

    public RData GetLevelupRewardRData()
    {
        return new RData(LevelUpRewardFolderName, LevelUpRewardName, typeof (GameObject));
    }

    public RData GetSuperFanMovieClipRData()
    {
        // Loads the whole "buttons" clip; the rarity methods below return the skeleton and skin
        // names to pick inside it.
        return new RData(SuperfanButtonMovieClipFolderName, SuperfanButtonMovieClipName, typeof(MovieClipAsset));
    }

    public RData GetLevelupRewardCurrencyIconRData(ECurrencyType aCurrencyType)
    {
        // Unlike GetCurrencyIconRData, which has a separate Real icon, this folder holds only hard
        // and soft currency icons.
        return new RData(LevelUpRewardFolderName, GetLevelupRewardCurrencyIconName(aCurrencyType),typeof(GameObject));
    }

    public RData GetLevelupRewardStaffIconRData(EStaffs aStaff)
    {
        // Example: Promo gives "RewardPromoStaffIcon" in "Prefabs/Screens/Util/LevelUpReward".
        return new RData(LevelUpRewardFolderName, GetLevelupRewardStaffIconName(aStaff), typeof(GameObject));
    }

    public RData GetLevelupRewardVipSlotIconRData()
    {
        return new RData(LevelUpRewardFolderName, VipSlotIconName, typeof(GameObject));
    }

    /// <summary>
    /// True picks the super-fantasy theme icon, false the sci-fi horror one.
    /// </summary>
    public RData GetLevelupRewardThemedBoothRData(bool aIsFantasyOrSuper)
    {
        return new RData(LevelUpRewardFolderName, aIsFantasyOrSuper ? ThemeSuperFantasy : ThemeScifiHorror, typeof(GameObject));
    }

    public RData GetDialogImageRData(string aImageName)
    {
        // The image name is used unchanged, so it must match a texture in "Textures/Dialog".
        return new RData(PathToDialogImages, aImageName, typeof (Texture2D));
    }

    /// <summary>
    /// Only Security and Promo have their own icons; any other staff type gets the maintenance
    /// icon.
    /// </summary>
    private static string GetLevelupRewardStaffIconName(EStaffs aStaff)
    {
        switch (aStaff)
        {

            case EStaffs.Security:
                return SecurityName;
            case EStaffs.Promo:
                return PromoName;
            default:
                // Maintenance has no case of its own and reaches its icon only through this
                // default.
                return MaintenanceName;
        }
    }

    /// <summary>
    /// Only Hard has its own reward icon; every other currency, Real included, shows the soft one.
    /// </summary>
    private static string GetLevelupRewardCurrencyIconName(ECurrencyType aCurrencyType)
    {
        switch (aCurrencyType)
        {
            case ECurrencyType.Hard:
                return HardCurrencyRewardName;
            default:
                // Soft has no case of its own and reaches its icon through this default.
                return SoftCurrencyRewardName;
        }
    }

    public RData GetFairyGuyRewardRData()
    {
        return new RData(FairyGuyRewardFolderName, FairyGuyRewardName, typeof(GameObject));
    }

    public RData GetFairyGuyRewardConBagRData()
    {
        // Reward icons share the folder of the FairyGuyReward prefab itself.
        return new RData(FairyGuyRewardFolderName, ConBagRewardName, typeof(GameObject));
    }

	public RData GetFairyGuyRewardGoldenConBagRData()
	{
		return new RData(FairyGuyRewardFolderName, GoldenConBagRewardName, typeof(GameObject));
	}

    public RData GetFairyGuyRewardExperienceRData()
    {
        return new RData(FairyGuyRewardFolderName, ExperienceRewardName, typeof(GameObject));
    }

    public RData GetFairyGuyRewardDamnBigCakeSliceRData()
    {
        return new RData(FairyGuyRewardFolderName, DamnBigCakeRewardName, typeof(GameObject));
    }

	public RData GetCurrencyIconRData(ECurrencyType aCurrencyType)
	{
		// Loads from the util folder, so these names differ from the level-up reward currency
		// icons.
		return new RData(UtilFolderName, GetCurrencyIconName(aCurrencyType), typeof(GameObject));
	}

	/// <summary>
	/// Example: Hard gives "HardCurrencyIcon"; unknown values fall back to "SoftCurrencyIcon".
	/// </summary>
	private static string GetCurrencyIconName(ECurrencyType aCurrencyType)
	{
        switch (aCurrencyType)
        {
			case ECurrencyType.Soft:
				return string.Format(CurrencyIconFormat, SoftCurrencyName);
			case ECurrencyType.Hard:
				return string.Format(CurrencyIconFormat, HardCurrencyName);
			// Real is listed, so only values outside Soft, Hard and Real reach the soft fallback.
			case ECurrencyType.Real:
				return string.Format(CurrencyIconFormat, RealCurrencyName);
			default:
				return string.Format(CurrencyIconFormat, SoftCurrencyName);
        }
    }

    public RData GetShopItemRData()
    {
        // The plain and collectible items differ only in asset name.
        return new RData(ShopItemPath, ShopItemName, typeof (GameObject));
    }

    public RData GetCollectibleShopItemRData()
    {
        return new RData(ShopItemPath, CollectibleShopItem, typeof(GameObject));
    }

    /// <summary>
    /// The icon name comes from the caller unchanged, so it must match a prefab in the bundle icon
    /// folder.
    /// </summary>
    public RData GetShopItemIconRData(string aShopItemIconName)
    {
        return new RData(ShopBundleIconPath, aShopItemIconName, typeof(GameObject));
    }

    /// <summary>
    /// Skeleton and skin must agree per rarity; any rarity other than Rare or Legendary is treated
    /// as common.
    /// </summary>
    public string GetButtonSkeletonNameByRarity(ESuperfanRarity aSuperfanRarity)
    {
        switch (aSuperfanRarity)
        {
            case ESuperfanRarity.Rare:
                return SuperfanButtonRareSkeletonName;
            case ESuperfanRarity.Legendary:
                return SuperfanButtonLegendarySkeletonName;
            default:
                // Common has no case of its own; it reaches its skeleton through this default.
                return SuperfanButtonCommonSkeletonName;
        }
    }

    /// <summary>
    /// Skin names follow the "small_" form of the skeleton names.
    /// </summary>
    public string GetButtonSkinNameByRarity(ESuperfanRarity aSuperfanRarity)
    {
        switch (aSuperfanRarity)
        {
            case ESuperfanRarity.Rare:
                return "small_button_rare";
            case ESuperfanRarity.Legendary:
                return "small_button_legendary";
            default:
                // Must keep the same fallback as the skeleton switch, or an unlisted rarity would
                // get a mismatched skin.
                return "small_button_common";
        }
    }

    public RData GetHatPartyTimerRData()
    {
        // Example: gives "HatPartyTimer" in "Prefabs/Screens/HUD/HatPartyEvent".
        return new RData(HatPartyEventPath, HatPartyTimerName, typeof(GameObject));
    }

    public RData GetSickGuyCounterRData()
    {
        // Example: gives "SickGuyCounter" in "Prefabs/Screens/HUD/SickGuyEvent".
        return new RData(SickGuyEventPath, SickGuyCounterName, typeof(GameObject));
    }
}
