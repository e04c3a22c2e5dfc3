/*
 * Turns keys of the App localization section into displayed text. Callers take one of the static
 * fields below and pass it to GetString. GetString puts the key and the App section into a new
 * LocalizationId and asks the shared LocalizationDriver instance for the string. The fields are
 * static readonly rather than const, so callers read their values from this class at run time.
 * That means a changed value reaches every caller without rebuilding them.
 */
using allalor.localization.driver.messaging;

/// <summary>
/// Keys of the App section of the localization tables: the texts the application shows before and
/// around the game (loading tips, update and network popups, saves, notifications). Each value must
/// match its key in the table character for character.
/// </summary>
public static class EAppStringId
{
	/// <summary>
	/// The field names follow the keys, with each underscore-separated word in title case. The
	/// value, not the field name, is what the lookup uses, so only the value has to match the
	/// table.
	/// </summary>
	public static readonly string App_Asset_Bundles_Template_Error_Message = "APP_ASSET_BUNDLES_TEMPLATE_ERROR_MESSAGE";
	public static readonly string App_Asset_Bundles_Template_Error_Title = "APP_ASSET_BUNDLES_TEMPLATE_ERROR_TITLE";
	public static readonly string App_No_Network_Connection = "APP_NO_NETWORK_CONNECTION";
	/// <summary>
	/// The doubled underscore is part of the key itself and must be kept, as it also must in the
	/// Booth and Golden Conbag notification keys further down.
	/// </summary>
	public static readonly string App_Not_Enough__Disk_Space_Message = "APP_NOT_ENOUGH__DISK_SPACE_MESSAGE";
	public static readonly string App_Not_Enough__Disk_Space_Title = "APP_NOT_ENOUGH__DISK_SPACE_TITLE";
	public static readonly string App_Update_Required_Accept_Button = "APP_UPDATE_REQUIRED_ACCEPT_BUTTON";
	public static readonly string App_Update_Required_Message = "APP_UPDATE_REQUIRED_MESSAGE";
	public static readonly string App_Update_Required_Title = "APP_UPDATE_REQUIRED_TITLE";
	public static readonly string Cloud_Check_Cloud = "CLOUD_CHECK_CLOUD";
	public static readonly string Cloud_Warning_Cancel_Retrieve_Data = "CLOUD_WARNING_CANCEL_RETRIEVE_DATA";
	public static readonly string Cloud_Warning_Please_Wait = "CLOUD_WARNING_PLEASE_WAIT";
	public static readonly string Cloud_Warning_Popup_Next_Session = "CLOUD_WARNING_POPUP_NEXT_SESSION";
	public static readonly string Cloud_Warning_Popup_Retry_Button = "CLOUD_WARNING_POPUP_RETRY_BUTTON";
	public static readonly string Cloud_Warning_Popup_Use_Local = "CLOUD_WARNING_POPUP_USE_LOCAL";
	/// <summary>
	/// This field's name stays in all capitals, exactly matching its value, unlike the title-case
	/// names around it.
	/// </summary>
	public static readonly string FACEBOOK_REQUIRED = "FACEBOOK_REQUIRED";
	public static readonly string Game_Version = "GAME_VERSION";
	public static readonly string General_Button_Cancel = "GENERAL_BUTTON_CANCEL";
	public static readonly string General_Button_Okay = "GENERAL_BUTTON_OKAY";
	/// <summary>
	/// The loading-text series runs from 01 to 32 but has no 05 entry, so it holds 31 keys. A
	/// caller that builds or steps through these names by number would reach a key this class does
	/// not define.
	/// </summary>
	public static readonly string Loading_Texts01 = "LOADING_TEXTS01";
	public static readonly string Loading_Texts02 = "LOADING_TEXTS02";
	public static readonly string Loading_Texts03 = "LOADING_TEXTS03";
	public static readonly string Loading_Texts04 = "LOADING_TEXTS04";
	public static readonly string Loading_Texts06 = "LOADING_TEXTS06";
	public static readonly string Loading_Texts07 = "LOADING_TEXTS07";
	public static readonly string Loading_Texts08 = "LOADING_TEXTS08";
	public static readonly string Loading_Texts09 = "LOADING_TEXTS09";
	public static readonly string Loading_Texts10 = "LOADING_TEXTS10";
	public static readonly string Loading_Texts11 = "LOADING_TEXTS11";
	public static readonly string Loading_Texts12 = "LOADING_TEXTS12";
	public static readonly string Loading_Texts13 = "LOADING_TEXTS13";
	public static readonly string Loading_Texts14 = "LOADING_TEXTS14";
	public static readonly string Loading_Texts15 = "LOADING_TEXTS15";
	public static readonly string Loading_Texts16 = "LOADING_TEXTS16";
	public static readonly string Loading_Texts17 = "LOADING_TEXTS17";
	public static readonly string Loading_Texts18 = "LOADING_TEXTS18";
	public static readonly string Loading_Texts19 = "LOADING_TEXTS19";
	public static readonly string Loading_Texts20 = "LOADING_TEXTS20";
	public static readonly string Loading_Texts21 = "LOADING_TEXTS21";
	public static readonly string Loading_Texts22 = "LOADING_TEXTS22";
	public static readonly string Loading_Texts23 = "LOADING_TEXTS23";
	public static readonly string Loading_Texts24 = "LOADING_TEXTS24";
	public static readonly string Loading_Texts25 = "LOADING_TEXTS25";
	public static readonly string Loading_Texts26 = "LOADING_TEXTS26";
	public static readonly string Loading_Texts27 = "LOADING_TEXTS27";
	public static readonly string Loading_Texts28 = "LOADING_TEXTS28";
	public static readonly string Loading_Texts29 = "LOADING_TEXTS29";
	public static readonly string Loading_Texts30 = "LOADING_TEXTS30";
	public static readonly string Loading_Texts31 = "LOADING_TEXTS31";
	public static readonly string Loading_Texts32 = "LOADING_TEXTS32";
	/// <summary>
	/// These keys hold notification texts, and each value is looked up through GetString like every
	/// other key here.
	/// </summary>
	public static readonly string Local_Notification_Away_24_Hours = "LOCAL_NOTIFICATION_AWAY_24_HOURS";
	public static readonly string Local_Notification_Away_7_Days = "LOCAL_NOTIFICATION_AWAY_7_DAYS";
	public static readonly string Local_Notification_Booth__Finished_Building = "LOCAL_NOTIFICATION_BOOTH__FINISHED_BUILDING";
	public static readonly string Local_Notification_Fever_Mode_Ready = "LOCAL_NOTIFICATION_FEVER_MODE_READY";
	public static readonly string Local_Notification_Gift_Normal_Conbag_Ready01 = "LOCAL_NOTIFICATION_GIFT_NORMAL_CONBAG_READY01";
	public static readonly string Local_Notification_Gift__Golden_Conbag_Ready01 = "LOCAL_NOTIFICATION_GIFT__GOLDEN_CONBAG_READY01";
	public static readonly string Offline_Button = "OFFLINE_BUTTON";
	public static readonly string Offline_Update_Is_Currently_Available_Popup_Button = "OFFLINE_UPDATE_IS_CURRENTLY_AVAILABLE_POPUP_BUTTON";
	public static readonly string Offline_Update_Is_Currently_Available_Popup_Content = "OFFLINE_UPDATE_IS_CURRENTLY_AVAILABLE_POPUP_CONTENT";
	public static readonly string Offline_Update_Is_Currently_Available_Popup_Title = "OFFLINE_UPDATE_IS_CURRENTLY_AVAILABLE_POPUP_TITLE";
	public static readonly string Save_Data_Confirm_Use_Cloud = "SAVE_DATA_CONFIRM_USE_CLOUD";
	public static readonly string Save_Data_Confirm_Use_Local = "SAVE_DATA_CONFIRM_USE_LOCAL";
	public static readonly string Save_Data_Popup_Cloud_Save = "SAVE_DATA_POPUP_CLOUD_SAVE";
	public static readonly string Save_Data_Popup_Create_New_Game = "SAVE_DATA_POPUP_CREATE_NEW_GAME";
	public static readonly string Save_Data_Popup_Last_Save = "SAVE_DATA_POPUP_LAST_SAVE";
	public static readonly string Save_Data_Popup_Local_Save = "SAVE_DATA_POPUP_LOCAL_SAVE";
	public static readonly string Save_Data_Popup_Local_Save_Text = "SAVE_DATA_POPUP_LOCAL_SAVE_TEXT";
	public static readonly string Save_Data_Popup_New_Game = "SAVE_DATA_POPUP_NEW_GAME";
	public static readonly string Save_Data_Popup_Not_Your_Save = "SAVE_DATA_POPUP_NOT_YOUR_SAVE";
	public static readonly string Save_Data_Popup_Title = "SAVE_DATA_POPUP_TITLE";
	public static readonly string Save_Data_Popup_Use_Cloud_Button = "SAVE_DATA_POPUP_USE_CLOUD_BUTTON";
	public static readonly string Save_Data_Popup_Use_Local_Save_Button = "SAVE_DATA_POPUP_USE_LOCAL_SAVE_BUTTON";
	/// <summary>
	/// Keys with the Ui_ prefix belong to the App section as well, because GetString always looks
	/// them up under App whatever their prefix.
	/// </summary>
	public static readonly string Ui_Cloud_Popup_Data_Not_Retrieved = "UI_CLOUD_POPUP_DATA_NOT_RETRIEVED";
	public static readonly string Ui_Cloud_Popup_Retrieving_Data = "UI_CLOUD_POPUP_RETRIEVING_DATA";
	public static readonly string Ui_Settings_Allow_Sync = "UI_SETTINGS_ALLOW_SYNC";
	public static readonly string Ui_Settings_No_Cloud_Data = "UI_SETTINGS_NO_CLOUD_DATA";
	public static readonly string Ui_Settings_Upload_Save_To_Cloud_Button = "UI_SETTINGS_UPLOAD_SAVE_TO_CLOUD_BUTTON";

	/// <summary>
	/// The text of that App key in the current language, through the shared LocalizationDriver; a
	/// key the tables lack comes back as the key itself.
	/// </summary>
	public static string GetString(string aStringId)
	{
		// A fresh LocalizationId is built on every call, so no lookup state is kept between calls.
		var localizationId = new LocalizationId();
		// Setting the section to App limits the lookup to this section. A key from another
		// section, passed here, is looked up under App instead.
		localizationId.sectionName = ELocalizationSection.App;
		// The key text is passed on as given. aStringId is not checked for null or emptiness here,
		// so those cases are handled by the driver.
		localizationId.stringGuid = aStringId;
		// The text comes from the driver's current language at the moment of the call. A caller
		// that stores the result will keep the old text if the language changes later.
		return LocalizationDriver.Instance.GetString(localizationId);
	}
}
