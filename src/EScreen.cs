/*
 * Gives each screen, popup, HUD, message, transition, loading view and debug view a one-byte
 * identifier, grouped into numeric bands by kind, from the background at 10 up to the foreground
 * at 255.
 */
using UnityEngine;

/// <summary>
/// Because the underlying type is byte, every value must stay within 0–255, so a new entry must fit
/// inside an existing band or in the space between bands.
/// </summary>
public enum EScreen : byte
{
	/// <summary>
	/// Zero is the default value of an unassigned EScreen field, so such a field reads as None.
	/// </summary>
	None = 0,

	// Backgrounds : permanent
	BackgroundEmpty = 10,

	// Principal Screens
	MainTitle = 20,
	MainSaveSelector = 21,
	CollectibleOffice = 22,
	HumanRessource = 23,
	HumanRessourceStaff = 24,
	HumanRessourceVip = 25,
	HumanRessourceSuperfan = 26,
	HumanRessourceStaffDetails = 27,
	CollectibleCollection = 28,

	// Popups
	PopupGenericMessage = 50,
	PopupGenericQuestion = 51,
	PopupGameOptions = 52,
	PopupReleaseNotes = 53,
	PopupSuperfanRankUp = 54,
	PopupDailyReward = 55,
	PopupMission = 56,
	PopupSuperfanUnlock = 57,
	PopupSuperfanCombatAssignment = 58,
	PopupWhatsNew = 59,
	PopupFairyGuy = 60,
	PopupGameOptionsAbout = 61,
	PopupShop = 62,
	PopupCloudSave = 63,
	PopupGenericMessageLoading = 64,
	PopupTweeterFeed = 65,
	PopupFloorExpansion = 66,
	QualityPopup = 67,
	PopupConBag = 68,
	PopupLevelUp = 69,
	PopupGenericQuestionLoading = 70,
	PopupGameOptionsCredits = 71,
	PopupGameOptionsHelp = 72,
	PopupEveryplay = 73,
	PopupMaximumLevel = 74,
	PopupLocalSave = 75,
	/// <summary>
	/// Popups use every number from 50 through 76, so the next popup takes 77.
	/// </summary>
	PopupSpecialOffer = 76,
	
	// HUDs
	HudShowdown = 100,
	HudInventoryTray = 102,
	HudFloorObjectEditionMenu = 103,
	HudItemDescriptionPopup = 104,
	HudCellphone = 105,
	HudCombat = 106,
	HudSickGuyCompleteMenu = 107,
	HudSuperfanDescription = 108,
	HudConventionStatus = 109,
	HudStaffInteraction = 110,
	HudEventNpcDescription = 111,
	HudAssigmentTaskMenu = 112,
	HudStaffInformation = 113,

	// Messaging
	ConventionNotification = 130,
	
	// Other screens
	DialogScreen = 150,
	TutorialConsole = 155,
	ColdStartSpecialMessageScreen = 156,

	// Transition
	TransitionDefault = 200,
	TransitionCombatView = 201,
	
	// Loading Screens
	LoadingDefault = 210,

	// Debug
	DebugServerSelector = 250,
	DebugCheatMenu = 251,

	// Foreground
	Foreground = 255,
}
