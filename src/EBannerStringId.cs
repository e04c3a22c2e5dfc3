using allalor.localization.driver.messaging;

/// <summary>
/// Keys of the Banner section of the localization tables: the texts of the banners shown over the
/// convention (gifts ready, contracts over, missions and tasks completed, tips). Each value must
/// match its key in the table character for character.
/// </summary>
public static class EBannerStringId
{
	public static readonly string Banner_Critters = "BANNER_CRITTERS";
	public static readonly string Banner_Golden_Gift_Ready = "BANNER_GOLDEN_GIFT_READY";
	public static readonly string Banner_Mission_Completed = "BANNER_MISSION_COMPLETED";
	public static readonly string Banner_Normal_Gift_Ready = "BANNER_NORMAL_GIFT_READY";
	public static readonly string Banner_Staff_Contract_Over = "BANNER_STAFF_CONTRACT_OVER";
	public static readonly string Banner_Start_Garbage_Full = "BANNER_START_GARBAGE_FULL";
	public static readonly string Banner_Start_Tip_Of_The_Day = "BANNER_START_TIP_OF_THE_DAY";
	public static readonly string Banner_Start_Toilets_Overflow = "BANNER_START_TOILETS_OVERFLOW";
	public static readonly string Banner_Task_Completed = "BANNER_TASK_COMPLETED";
	public static readonly string Banner_Vip_Contract_Over = "BANNER_VIP_CONTRACT_OVER";
	public static readonly string Banner_Wray_Party_Ready = "BANNER_WRAY_PARTY_READY";

	/// <summary>
	/// The key as a LocalizationId of the Banner section.
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
	{
		LocalizationId localizationId = new LocalizationId();
		localizationId.sectionName = ELocalizationSection.Banner;
		localizationId.stringGuid = aStringId;
		return localizationId;
	}
}
