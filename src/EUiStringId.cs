/*
 * Holds the key strings for user-interface text, plus two helpers that turn a key into something
 * the localization driver can use. Each public field is one key. A caller passes it to GetString
 * to get the translated text, or to GetLocalizationId when it needs the id object itself.
 * GetString builds its id through GetLocalizationId before asking the shared LocalizationDriver
 * instance, so both paths tag a key with the Ui section in the same way. The class holds no state
 * beyond the key fields, which are set once during type initialisation and, being readonly, are
 * never reassigned.
 */
using allalor.localization.driver.messaging;

/// <summary>
/// Each field's value is the key looked up in the Ui section of the localization tables, and it
/// must match that key character for character. The field name can be renamed freely, but changing
/// a value points every caller at a different entry. The fields are static readonly rather than
/// const, so callers read the value at run time instead of copying it into their own code.
/// </summary>
public static class EUiStringId
{
	/// <summary>
	/// No initialiser reads another field, so the order of declarations has no effect and a new key
	/// can go anywhere in the list. Most values are the field name upper-cased, so Booth_Food_Label
	/// gives BOOTH_FOOD_LABEL. Three values differ from that pattern, and each carries its own note
	/// below. These first ten fields are one label key per booth kind, from Deco to Vip.
	/// </summary>
	public static readonly string Booth_Deco_Label = "BOOTH_DECO_LABEL";
	public static readonly string Booth_Exhibitor_Label = "BOOTH_EXHIBITOR_LABEL";
	public static readonly string Booth_Fantasy_Label = "BOOTH_FANTASY_LABEL";
	public static readonly string Booth_Food_Label = "BOOTH_FOOD_LABEL";
	public static readonly string Booth_Garbage_Label = "BOOTH_GARBAGE_LABEL";
	public static readonly string Booth_Horror_Label = "BOOTH_HORROR_LABEL";
	public static readonly string Booth_Scifi_Label = "BOOTH_SCIFI_LABEL";
	public static readonly string Booth_Supers_Label = "BOOTH_SUPERS_LABEL";
	public static readonly string Booth_Toilet_Label = "BOOTH_TOILET_LABEL";
	public static readonly string Booth_Vip_Label = "BOOTH_VIP_LABEL";
	/// <summary>
	/// The expansion button and its confirmation text are two separate keys. Changing one leaves
	/// the other entry untouched.
	/// </summary>
	public static readonly string Build_Button_Expansion = "BUILD_BUTTON_EXPANSION";
	public static readonly string Build_Expansion_Confirmation_Text = "BUILD_EXPANSION_CONFIRMATION_TEXT";
	/// <summary>
	/// The keys ending in WHATS_NEW_POPUP_TEXT are spread through the list rather than grouped. A
	/// search for that suffix finds Buttons_Sale, Collectable_Update, Collectibles_Sale and
	/// Themed_Booth, while the generic title and bug-fix text use the UI_WHATS_NEW prefix near the
	/// end.
	/// </summary>
	public static readonly string Buttons_Sale_Whats_New_Popup_Text = "BUTTONS_SALE_WHATS_NEW_POPUP_TEXT";
	/// <summary>
	/// Although the name says symbol, the value is still a key. The character actually shown is
	/// whatever the table entry holds for the current language, not this string.
	/// </summary>
	public static readonly string Character_Bubble_Notification_Symbol = "CHARACTER_BUBBLE_NOTIFICATION_SYMBOL";
	/// <summary>
	/// Collectable_Update and Collectibles_Sale spell the word differently in both name and value.
	/// Each value has to stay as written, since only the exact string finds its entry.
	/// </summary>
	public static readonly string Collectable_Update_Whats_New_Popup_Text = "COLLECTABLE_UPDATE_WHATS_NEW_POPUP_TEXT";
	public static readonly string Collectibles_Sale_Whats_New_Popup_Text = "COLLECTIBLES_SALE_WHATS_NEW_POPUP_TEXT";
	/// <summary>
	/// Four condition keys follow, in alphabetical rather than any game order. A caller that maps a
	/// condition to a key should map by name, because nothing here ties a position to a condition.
	/// </summary>
	public static readonly string Collectible_Condition_Locked = "COLLECTIBLE_CONDITION_LOCKED";
	public static readonly string Collectible_Condition_Mint = "COLLECTIBLE_CONDITION_MINT";
	public static readonly string Collectible_Condition_Signed = "COLLECTIBLE_CONDITION_SIGNED";
	public static readonly string Collectible_Condition_Used = "COLLECTIBLE_CONDITION_USED";
	public static readonly string Collectible_Task_Complete = "COLLECTIBLE_TASK_COMPLETE";
	/// <summary>
	/// The three combat keys share one prefix, and their values keep the exact letters of the field
	/// names. A key typed by hand must copy them from here rather than from memory.
	/// </summary>
	public static readonly string Combat_Assignement_Choose_You_Team = "COMBAT_ASSIGNEMENT_CHOOSE_YOU_TEAM";
	public static readonly string Combat_Assignement_Enemies = "COMBAT_ASSIGNEMENT_ENEMIES";
	public static readonly string Combat_Assignement_Fight_Button = "COMBAT_ASSIGNEMENT_FIGHT_BUTTON";
	/// <summary>
	/// This value has a double underscore, as the field name does. It is kept as written so it
	/// still matches the table.
	/// </summary>
	public static readonly string Conmunity_Feed_Reply__Name = "CONMUNITY_FEED_REPLY__NAME";
	/// <summary>
	/// These two keys and the one with the double underscore above form the CONMUNITY group. Their
	/// shared prefix is part of each value, so a search of the tables for the group should use that
	/// exact prefix.
	/// </summary>
	public static readonly string Conmunity_Retweets = "CONMUNITY_RETWEETS";
	public static readonly string Conmunity_Title = "CONMUNITY_TITLE";
	/// <summary>
	/// CONVENTION_STATUS and CON_ are separate prefixes with separate entries. For example,
	/// Convention_Status_Max_Level and Ui_Max_Level look up two different strings, even though both
	/// names mention a maximum level.
	/// </summary>
	public static readonly string Convention_Status_Booth_Distribution = "CONVENTION_STATUS_BOOTH_DISTRIBUTION";
	public static readonly string Convention_Status_Max_Level = "CONVENTION_STATUS_MAX_LEVEL";
	public static readonly string Convention_Status_Next_Level = "CONVENTION_STATUS_NEXT_LEVEL";
	public static readonly string Convention_Status_Primary_Needs = "CONVENTION_STATUS_PRIMARY_NEEDS";
	public static readonly string Con_Booth_Ratio_Title = "CON_BOOTH_RATIO_TITLE";
	public static readonly string Con_Level_Rewards_Label = "CON_LEVEL_REWARDS_LABEL";
	public static readonly string Con_Problems_Title = "CON_PROBLEMS_TITLE";
	public static readonly string Con_Status_Screen_Paracon_Title = "CON_STATUS_SCREEN_PARACON_TITLE";
	public static readonly string Con_Title = "CON_TITLE";
	public static readonly string Con_Vip_Buffs_Title = "CON_VIP_BUFFS_TITLE";
	/// <summary>
	/// The credits keys are not contiguous. Two more sit after the cloud-save and coupon keys, so a
	/// change to every credits entry has to cover Credits_ZalroLix too.
	/// </summary>
	public static readonly string Credits_Developed_By = "CREDITS_DEVELOPED_BY";
	public static readonly string Credits_GarraRel = "CREDITS_GARRAREL";
	public static readonly string Credits_Monkey_Strength = "CREDITS_MONKEY_STRENGTH";
	public static readonly string Credits_Published_By = "CREDITS_PUBLISHED_BY";
	/// <summary>
	/// Cloud_Save_ keys here and the Ui_Cloud_Saving_Popup_ keys further down use different
	/// prefixes. Renaming one family does not touch the other.
	/// </summary>
	public static readonly string Cloud_Save_Last_Synced_Label = "CLOUD_SAVE_LAST_SYNCED_LABEL";
	public static readonly string Cloud_Save_Settings = "CLOUD_SAVE_SETTINGS";
	public static readonly string Coupon_Screen_Option_Button = "COUPON_SCREEN_OPTION_BUTTON";
	public static readonly string Coupon_Screen_Title = "COUPON_SCREEN_TITLE";
	public static readonly string Credits_ZalroLix = "CREDITS_ZALROLIX";
	/// <summary>
	/// The Game_Option_Menu keys are a separate family from the Options_ keys near the middle of
	/// the list. Options_Music and Game_Option_Menu_Music_Slider are two distinct entries, and a
	/// caller picks one by the field it names.
	/// </summary>
	public static readonly string Game_Option_HD_Label = "GAME_OPTION_HD_LABEL";
	public static readonly string Game_Option_Menu_Aspect_Ratio_Label = "GAME_OPTION_MENU_ASPECT_RATIO_LABEL";
	/// <summary>
	/// The language names are also looked up through the table. The label shown for English or
	/// French therefore comes from the entry for the language currently loaded, not from this
	/// value.
	/// </summary>
	public static readonly string Game_Option_Menu_English = "GAME_OPTION_MENU_ENGLISH";
	public static readonly string Game_Option_Menu_FX_Slider = "GAME_OPTION_MENU_FX_SLIDER";
	public static readonly string Game_Option_Menu_French = "GAME_OPTION_MENU_FRENCH";
	public static readonly string Game_Option_Menu_Language_Label = "GAME_OPTION_MENU_LANGUAGE_LABEL";
	public static readonly string Game_Option_Menu_Music_Slider = "GAME_OPTION_MENU_MUSIC_SLIDER";
	public static readonly string Game_Option_Menu_Notifications_Label = "GAME_OPTION_MENU_NOTIFICATIONS_LABEL";
	/// <summary>
	/// The daily-reward keys cover the collect button, the ready and not-ready texts, a title and
	/// two headers.
	/// </summary>
	public static readonly string Daily_Reward_Button_Collect = "DAILY_REWARD_BUTTON_COLLECT";
	public static readonly string Daily_Reward_Not_Ready_Text = "DAILY_REWARD_NOT_READY_TEXT";
	public static readonly string Daily_Reward_Ready_Text = "DAILY_REWARD_READY_TEXT";
	public static readonly string Daily_Reward_Title = "DAILY_REWARD_TITLE";
	/// <summary>
	/// Header numbers are not zero-padded, unlike the shop bundles. Building header 1 from a number
	/// gives DAILY_REWARD_HEADER1, while bundle 1 gives SHOP_BUNDLE_01.
	/// </summary>
	public static readonly string Daily_Reward_Header1 = "DAILY_REWARD_HEADER1";
	public static readonly string Daily_Reward_Header2 = "DAILY_REWARD_HEADER2";
	/// <summary>
	/// This is the shortest key in the list. GetString(Day) passes the string DAY through
	/// GetLocalizationId with the Ui section and returns the driver's text for that entry.
	/// </summary>
	public static readonly string Day = "DAY";
	/// <summary>
	/// Each confirmation has its own key, one for selling and one for each kind of speed-up:
	/// building, repair and fever mode.
	/// </summary>
	public static readonly string Floor_Object_Editor_Confirm_Sell = "FLOOR_OBJECT_EDITOR_CONFIRM_SELL";
	public static readonly string Floor_Object_Editor_Confirm_Speed_Up_Building = "FLOOR_OBJECT_EDITOR_CONFIRM_SPEED_UP_BUILDING";
	public static readonly string Floor_Object_Editor_Confirm_Speed_Up_Repair = "FLOOR_OBJECT_EDITOR_CONFIRM_SPEED_UP_REPAIR";
	/// <summary>
	/// A mixed-case word in a name is upper-cased without an added underscore, so FeverMode becomes
	/// FEVERMODE. A key derived from the name by hand must not split it into FEVER_MODE.
	/// </summary>
	public static readonly string Floor_Object_Editor_Confirm_Speed_Up_FeverMode = "FLOOR_OBJECT_EDITOR_CONFIRM_SPEED_UP_FEVERMODE";
	public static readonly string Game_Option_Menu_About = "GAME_OPTION_MENU_ABOUT";
	public static readonly string Game_Option_Menu_Credits = "GAME_OPTION_MENU_CREDITS";
	public static readonly string Game_Option_Menu_Help = "GAME_OPTION_MENU_HELP";
	/// <summary>
	/// The help keys come in pairs, a topic key and the same key with _NAME appended. All 23 topics
	/// from here to Wray_Fever_Mode have both halves, for example GAME_SETTINGS_HELP_FOOD and
	/// GAME_SETTINGS_HELP_FOOD_NAME.
	/// </summary>
	public static readonly string Game_Settings_Help_Aliens_In_Con = "GAME_SETTINGS_HELP_ALIENS_IN_CON";
	public static readonly string Game_Settings_Help_Aliens_In_Con_Name = "GAME_SETTINGS_HELP_ALIENS_IN_CON_NAME";
	public static readonly string Game_Settings_Help_Attendees = "GAME_SETTINGS_HELP_ATTENDEES";
	public static readonly string Game_Settings_Help_Attendees_Name = "GAME_SETTINGS_HELP_ATTENDEES_NAME";
	public static readonly string Game_Settings_Help_Battles = "GAME_SETTINGS_HELP_BATTLES";
	public static readonly string Game_Settings_Help_Battles_Name = "GAME_SETTINGS_HELP_BATTLES_NAME";
	public static readonly string Game_Settings_Help_Booths = "GAME_SETTINGS_HELP_BOOTHS";
	public static readonly string Game_Settings_Help_Booths_Name = "GAME_SETTINGS_HELP_BOOTHS_NAME";
	public static readonly string Game_Settings_Help_Conbags = "GAME_SETTINGS_HELP_CONBAGS";
	public static readonly string Game_Settings_Help_Conbags_Name = "GAME_SETTINGS_HELP_CONBAGS_NAME";
	public static readonly string Game_Settings_Help_Conmunity = "GAME_SETTINGS_HELP_CONMUNITY";
	public static readonly string Game_Settings_Help_Conmunity_Name = "GAME_SETTINGS_HELP_CONMUNITY_NAME";
	public static readonly string Game_Settings_Help_Currencies = "GAME_SETTINGS_HELP_CURRENCIES";
	public static readonly string Game_Settings_Help_Currencies_Name = "GAME_SETTINGS_HELP_CURRENCIES_NAME";
	public static readonly string Game_Settings_Help_Deco = "GAME_SETTINGS_HELP_DECO";
	public static readonly string Game_Settings_Help_Deco_Name = "GAME_SETTINGS_HELP_DECO_NAME";
	public static readonly string Game_Settings_Help_Events_And_Tasks = "GAME_SETTINGS_HELP_EVENTS_AND_TASKS";
	public static readonly string Game_Settings_Help_Events_And_Tasks_Name = "GAME_SETTINGS_HELP_EVENTS_AND_TASKS_NAME";
	public static readonly string Game_Settings_Help_Fans_And_Themes = "GAME_SETTINGS_HELP_FANS_AND_THEMES";
	public static readonly string Game_Settings_Help_Fans_And_Themes_Name = "GAME_SETTINGS_HELP_FANS_AND_THEMES_NAME";
	public static readonly string Game_Settings_Help_Floor_Expansion = "GAME_SETTINGS_HELP_FLOOR_EXPANSION";
	public static readonly string Game_Settings_Help_Floor_Expansion_Name = "GAME_SETTINGS_HELP_FLOOR_EXPANSION_NAME";
	public static readonly string Game_Settings_Help_Food = "GAME_SETTINGS_HELP_FOOD";
	public static readonly string Game_Settings_Help_Food_Name = "GAME_SETTINGS_HELP_FOOD_NAME";
	public static readonly string Game_Settings_Help_Garbage = "GAME_SETTINGS_HELP_GARBAGE";
	public static readonly string Game_Settings_Help_Garbage_Name = "GAME_SETTINGS_HELP_GARBAGE_NAME";
	public static readonly string Game_Settings_Help_Gifts = "GAME_SETTINGS_HELP_GIFTS";
	public static readonly string Game_Settings_Help_Gifts_Name = "GAME_SETTINGS_HELP_GIFTS_NAME";
	public static readonly string Game_Settings_Help_Hype = "GAME_SETTINGS_HELP_HYPE";
	public static readonly string Game_Settings_Help_Hype_Name = "GAME_SETTINGS_HELP_HYPE_NAME";
	public static readonly string Game_Settings_Help_Jerry_Missions = "GAME_SETTINGS_HELP_JERRY_MISSIONS";
	public static readonly string Game_Settings_Help_Jerry_Missions_Name = "GAME_SETTINGS_HELP_JERRY_MISSIONS_NAME";
	public static readonly string Game_Settings_Help_Karen = "GAME_SETTINGS_HELP_KAREN";
	public static readonly string Game_Settings_Help_Karen_Name = "GAME_SETTINGS_HELP_KAREN_NAME";
	public static readonly string Game_Settings_Help_Staff = "GAME_SETTINGS_HELP_STAFF";
	public static readonly string Game_Settings_Help_Staff_Name = "GAME_SETTINGS_HELP_STAFF_NAME";
	public static readonly string Game_Settings_Help_Status_Screen = "GAME_SETTINGS_HELP_STATUS_SCREEN";
	public static readonly string Game_Settings_Help_Status_Screen_Name = "GAME_SETTINGS_HELP_STATUS_SCREEN_NAME";
	public static readonly string Game_Settings_Help_Superfans = "GAME_SETTINGS_HELP_SUPERFANS";
	public static readonly string Game_Settings_Help_Superfans_Name = "GAME_SETTINGS_HELP_SUPERFANS_NAME";
	public static readonly string Game_Settings_Help_Toilets = "GAME_SETTINGS_HELP_TOILETS";
	public static readonly string Game_Settings_Help_Toilets_Name = "GAME_SETTINGS_HELP_TOILETS_NAME";
	public static readonly string Game_Settings_Help_Vip = "GAME_SETTINGS_HELP_VIP";
	public static readonly string Game_Settings_Help_Vip_Name = "GAME_SETTINGS_HELP_VIP_NAME";
	public static readonly string Game_Settings_Help_Wray_Fever_Mode = "GAME_SETTINGS_HELP_WRAY_FEVER_MODE";
	public static readonly string Game_Settings_Help_Wray_Fever_Mode_Name = "GAME_SETTINGS_HELP_WRAY_FEVER_MODE_NAME";
	/// <summary>
	/// These are the shared button keys. Any screen that shows Back, Cancel, Close, Find or Okay
	/// through these fields gets the same table entry, so editing one entry changes every such
	/// button.
	/// </summary>
	public static readonly string General_Button_Back = "GENERAL_BUTTON_BACK";
	public static readonly string General_Button_Cancel = "GENERAL_BUTTON_CANCEL";
	public static readonly string General_Button_Close = "GENERAL_BUTTON_CLOSE";
	public static readonly string General_Button_Find = "GENERAL_BUTTON_FIND";
	public static readonly string General_Button_Okay = "GENERAL_BUTTON_OKAY";
	/// <summary>
	/// The money, multiplier, percentage and unknown symbols are keys like any other. The character
	/// shown for each one comes from the current language's table.
	/// </summary>
	public static readonly string General_Money_Symbol = "GENERAL_MONEY_SYMBOL";
	public static readonly string General_Multiplier_Symbol = "GENERAL_MULTIPLIER_SYMBOL";
	public static readonly string General_Percentage_Symbol = "GENERAL_PERCENTAGE_SYMBOL";
	/// <summary>
	/// Hard and soft currency shortfalls use separate keys, while both popups share the one
	/// shop-button key below them.
	/// </summary>
	public static readonly string General_Popup_Bot_Enough_Vip_Booth = "GENERAL_POPUP_BOT_ENOUGH_VIP_BOOTH";
	public static readonly string General_Popup_Error_Oops_Title = "GENERAL_POPUP_ERROR_OOPS_TITLE";
	public static readonly string General_Popup_Not_Enough_Currency_Shop_Button = "GENERAL_POPUP_NOT_ENOUGH_CURRENCY_SHOP_BUTTON";
	public static readonly string General_Popup_Not_Enough_Hard_Currency = "GENERAL_POPUP_NOT_ENOUGH_HARD_CURRENCY";
	public static readonly string General_Popup_Not_Enough_Soft_Currency = "GENERAL_POPUP_NOT_ENOUGH_SOFT_CURRENCY";
	/// <summary>
	/// Long, Short and Very_Short are three independent keys. Nothing here picks between them, so
	/// the caller chooses which entry to use.
	/// </summary>
	public static readonly string General_Time_Long = "GENERAL_TIME_LONG";
	public static readonly string General_Time_Short = "GENERAL_TIME_SHORT";
	public static readonly string General_Time_Very_Short = "GENERAL_TIME_VERY_SHORT";
	public static readonly string General_Unknown_Symbol = "GENERAL_UNKNOWN_SYMBOL";
	public static readonly string General_Unlock_Requirement_Level_Label = "GENERAL_UNLOCK_REQUIREMENT_LEVEL_LABEL";
	public static readonly string Glenn_Smeary_Available_Popup_Text = "GLENN_SMEARY_AVAILABLE_POPUP_TEXT";
	public static readonly string Hud_Button_Stunt = "HUD_BUTTON_STUNT";
	public static readonly string Hud_Label_Hype = "HUD_LABEL_HYPE";
	/// <summary>
	/// Fields from here to Human_Resources_Vip_Title use the HUMAN_RESOURCES prefix, and the ones
	/// after them use HUMAN_RESSOURCES. These are different strings, so a key built by hand must
	/// use the prefix its own entry has.
	/// </summary>
	public static readonly string Human_Resources_Job_Available_Label = "HUMAN_RESOURCES_JOB_AVAILABLE_LABEL";
	public static readonly string Human_Resources_Staff_Subtitle = "HUMAN_RESOURCES_STAFF_SUBTITLE";
	public static readonly string Human_Resources_Staff_Title = "HUMAN_RESOURCES_STAFF_TITLE";
	public static readonly string Human_Resources_Superfans_Subtitle = "HUMAN_RESOURCES_SUPERFANS_SUBTITLE";
	public static readonly string Human_Resources_Superfans_Title = "HUMAN_RESOURCES_SUPERFANS_TITLE";
	public static readonly string Human_Resources_Vip_Subtitle = "HUMAN_RESOURCES_VIP_SUBTITLE";
	public static readonly string Human_Resources_Vip_Title = "HUMAN_RESOURCES_VIP_TITLE";
	/// <summary>
	/// This value holds a space before "_LEVEL", unlike the field name. Keep it exactly as written,
	/// because the lookup uses the value as is.
	/// </summary>
	public static readonly string Human_Ressources_Superfans_Buttons_To__Level = "HUMAN_RESSOURCES_SUPERFANS_BUTTONS_TO _LEVEL";
	/// <summary>
	/// This run of keys keeps the HUMAN_RESSOURCES prefix in every value. Superfan keys sit first,
	/// then VIP keys.
	/// </summary>
	public static readonly string Human_Ressources_Superfans_Convention_Stats = "HUMAN_RESSOURCES_SUPERFANS_CONVENTION_STATS";
	public static readonly string Human_Ressources_Superfans_Fighting_Stats = "HUMAN_RESSOURCES_SUPERFANS_FIGHTING_STATS";
	public static readonly string Human_Ressources_Superfans_Pictures_Taken = "HUMAN_RESSOURCES_SUPERFANS_PICTURES_TAKEN";
	public static readonly string Human_Ressources_Superfans_Preview = "HUMAN_RESSOURCES_SUPERFANS_PREVIEW";
	public static readonly string Human_Ressources_Vip_Go_To_Vip_Booth_Store = "HUMAN_RESSOURCES_VIP_GO_TO_VIP_BOOTH_STORE";
	public static readonly string Human_Ressources_Vip_Hire = "HUMAN_RESSOURCES_VIP_HIRE";
	public static readonly string Human_Ressources_Vip_Leaving = "HUMAN_RESSOURCES_VIP_LEAVING";
	public static readonly string Human_Ressources_Vip_Limit_Reached = "HUMAN_RESSOURCES_VIP_LIMIT_REACHED";
	public static readonly string Human_Ressources_Vip_Occupied_Vip_Booth = "HUMAN_RESSOURCES_VIP_OCCUPIED_VIP_BOOTH";
	public static readonly string Human_Ressources_Vip_Working = "HUMAN_RESSOURCES_VIP_WORKING";
	/// <summary>
	/// The purchase error popup has one text key and one title key, and the two entries are looked
	/// up separately.
	/// </summary>
	public static readonly string In_App_Purchase_Error_Popup_Text = "IN_APP_PURCHASE_ERROR_POPUP_TEXT";
	public static readonly string In_App_Purchase_Error_Popup_Title = "IN_APP_PURCHASE_ERROR_POPUP_TITLE";
	/// <summary>
	/// These popup HUD keys share one prefix. Only the cash-capacity value breaks the underscore
	/// pattern, as its own note says.
	/// </summary>
	public static readonly string Item_Description_Popup_Hud_Build_In = "ITEM_DESCRIPTION_POPUP_HUD_BUILD_IN";
	public static readonly string Item_Description_Popup_Hud_Capacity_Toilet = "ITEM_DESCRIPTION_POPUP_HUD_CAPACITY_TOILET";
	/// <summary>
	/// This value has a space between "CASH" and "CAPACITY" where the field name has an underscore.
	/// The value, not the name, is what must match the table.
	/// </summary>
	public static readonly string Item_Description_Popup_Hud_Cash_Capacity = "ITEM_DESCRIPTION_POPUP_HUD_CASH CAPACITY";
	public static readonly string Item_Description_Popup_Hud_Hp = "ITEM_DESCRIPTION_POPUP_HUD_HP";
	/// <summary>
	/// This limit key is separate from Human_Ressources_Vip_Limit_Reached. The two can hold
	/// different text, and changing one has no effect on the other.
	/// </summary>
	public static readonly string Level_Editor_Hr_Menu_Limit_Reached = "LEVEL_EDITOR_HR_MENU_LIMIT_REACHED";
	public static readonly string Level_Up_Popup_Text = "LEVEL_UP_POPUP_TEXT";
	public static readonly string Level_Up_Popup_Title = "LEVEL_UP_POPUP_TITLE";
	public static readonly string Loading_Screen_Text = "LOADING_SCREEN_TEXT";
	public static readonly string Lord_Of_The_Seth_Available_Popup_Text = "LORD_OF_THE_SETH_AVAILABLE_POPUP_TEXT";
	public static readonly string Lost_And_Found_Walsh = "LOST_AND_FOUND_WALSH";
	public static readonly string Missions_Complete = "MISSIONS_COMPLETE";
	public static readonly string Missions_Title = "MISSIONS_TITLE";
	/// <summary>
	/// The offline keys cover a button, an error description, a load failure and an update popup,
	/// which has its own button, content and title keys.
	/// </summary>
	public static readonly string Offline_Button = "OFFLINE_BUTTON";
	public static readonly string Offline_Error_Description = "OFFLINE_ERROR_DESCRIPTION";
	public static readonly string Offline_Failed_To_Load_Census = "OFFLINE_FAILED_TO_LOAD_CENSUS";
	public static readonly string Offline_Update_Is_Currently_Available_Popup_Button = "OFFLINE_UPDATE_IS_CURRENTLY_AVAILABLE_POPUP_BUTTON";
	public static readonly string Offline_Update_Is_Currently_Available_Popup_Content = "OFFLINE_UPDATE_IS_CURRENTLY_AVAILABLE_POPUP_CONTENT";
	public static readonly string Offline_Update_Is_Currently_Available_Popup_Title = "OFFLINE_UPDATE_IS_CURRENTLY_AVAILABLE_POPUP_TITLE";
	public static readonly string Options_Music = "OPTIONS_MUSIC";
	public static readonly string Options_Sfx = "OPTIONS_SFX";
	public static readonly string Options_Title = "OPTIONS_TITLE";
	public static readonly string Paracon_Level_Up_Popup_Title = "PARACON_LEVEL_UP_POPUP_TITLE";
	/// <summary>
	/// The no-connection popup and the timeout popup each have their own title key. A screen
	/// showing either popup has to name the matching pair of fields.
	/// </summary>
	public static readonly string Popup_No_Internet_Connection_Button = "POPUP_NO_INTERNET_CONNECTION_BUTTON";
	public static readonly string Popup_No_Internet_Connection_Description = "POPUP_NO_INTERNET_CONNECTION_DESCRIPTION";
	public static readonly string Popup_No_Internet_Connection_Title = "POPUP_NO_INTERNET_CONNECTION_TITLE";
	public static readonly string Popup_Time_Out_From_Client_Text = "POPUP_TIME_OUT_FROM_CLIENT_TEXT";
	public static readonly string Popup_Time_Out_From_Client_Title = "POPUP_TIME_OUT_FROM_CLIENT_TITLE";
	public static readonly string Principal_Lewis_Available_Popup_Text = "PRINCIPAL_LEWIS_AVAILABLE_POPUP_TEXT";
	public static readonly string Richard_Trimmings_Available_Popup_Text = "RICHARD_TRIMMINGS_AVAILABLE_POPUP_TEXT";
	public static readonly string Scary_Barrie_Available_Popup_Text = "SCARY_BARRIE_AVAILABLE_POPUP_TEXT";
	public static readonly string Sell_Confirmation_Text = "SELL_CONFIRMATION_TEXT";
	/// <summary>
	/// The bundle keys run 01 to 21 with two-digit zero padding. A caller that builds a key from a
	/// number has to pad the same way, for example 7 becomes "SHOP_BUNDLE_07".
	/// </summary>
	public static readonly string Shop_Bundle_01 = "SHOP_BUNDLE_01";
	public static readonly string Shop_Bundle_02 = "SHOP_BUNDLE_02";
	public static readonly string Shop_Bundle_03 = "SHOP_BUNDLE_03";
	public static readonly string Shop_Bundle_04 = "SHOP_BUNDLE_04";
	public static readonly string Shop_Bundle_05 = "SHOP_BUNDLE_05";
	public static readonly string Shop_Bundle_06 = "SHOP_BUNDLE_06";
	public static readonly string Shop_Bundle_07 = "SHOP_BUNDLE_07";
	public static readonly string Shop_Bundle_08 = "SHOP_BUNDLE_08";
	public static readonly string Shop_Bundle_09 = "SHOP_BUNDLE_09";
	public static readonly string Shop_Bundle_10 = "SHOP_BUNDLE_10";
	public static readonly string Shop_Bundle_11 = "SHOP_BUNDLE_11";
	public static readonly string Shop_Bundle_12 = "SHOP_BUNDLE_12";
	public static readonly string Shop_Bundle_13 = "SHOP_BUNDLE_13";
	public static readonly string Shop_Bundle_14 = "SHOP_BUNDLE_14";
	public static readonly string Shop_Bundle_15 = "SHOP_BUNDLE_15";
	public static readonly string Shop_Bundle_16 = "SHOP_BUNDLE_16";
	public static readonly string Shop_Bundle_17 = "SHOP_BUNDLE_17";
	public static readonly string Shop_Bundle_18 = "SHOP_BUNDLE_18";
	public static readonly string Shop_Bundle_19 = "SHOP_BUNDLE_19";
	public static readonly string Shop_Bundle_20 = "SHOP_BUNDLE_20";
	public static readonly string Shop_Bundle_21 = "SHOP_BUNDLE_21";
	/// <summary>
	/// The Shop_ title keys and the Store_ title keys further down are distinct entries.
	/// Shop_Conbags_Title and Store_Conbags_Title each reach their own string.
	/// </summary>
	public static readonly string Shop_Conbags_Subtitle = "SHOP_CONBAGS_SUBTITLE";
	public static readonly string Shop_Conbags_Title = "SHOP_CONBAGS_TITLE";
	public static readonly string Shop_Hard_Currency_Subtitle = "SHOP_HARD_CURRENCY_SUBTITLE";
	public static readonly string Shop_Hard_Currency_Title = "SHOP_HARD_CURRENCY_TITLE";
	public static readonly string Shop_Soft_Currency_Subtitle = "SHOP_SOFT_CURRENCY_SUBTITLE";
	public static readonly string Shop_Soft_Currency_Title = "SHOP_SOFT_CURRENCY_TITLE";
	public static readonly string Staff_Button_Hire = "STAFF_BUTTON_HIRE";
	public static readonly string Staff_Description_Hud_No_Task = "STAFF_DESCRIPTION_HUD_NO_TASK";
	/// <summary>
	/// Each of the three staff roles, Maintenance, Promo and Security, has four keys: Desc,
	/// Subtitle, Title and Unlock_Text. A new role would follow the same four-key pattern, for
	/// example STAFF_PROMO_TITLE.
	/// </summary>
	public static readonly string Staff_Maintenance_Desc = "STAFF_MAINTENANCE_DESC";
	public static readonly string Staff_Maintenance_Subtitle = "STAFF_MAINTENANCE_SUBTITLE";
	public static readonly string Staff_Maintenance_Title = "STAFF_MAINTENANCE_TITLE";
	public static readonly string Staff_Maintenance_Unlock_Text = "STAFF_MAINTENANCE_UNLOCK_TEXT";
	public static readonly string Staff_Promo_Desc = "STAFF_PROMO_DESC";
	public static readonly string Staff_Promo_Subtitle = "STAFF_PROMO_SUBTITLE";
	public static readonly string Staff_Promo_Title = "STAFF_PROMO_TITLE";
	public static readonly string Staff_Promo_Unlock_Text = "STAFF_PROMO_UNLOCK_TEXT";
	public static readonly string Staff_Security_Desc = "STAFF_SECURITY_DESC";
	public static readonly string Staff_Security_Subtitle = "STAFF_SECURITY_SUBTITLE";
	public static readonly string Staff_Security_Title = "STAFF_SECURITY_TITLE";
	public static readonly string Staff_Security_Unlock_Text = "STAFF_SECURITY_UNLOCK_TEXT";
	/// <summary>
	/// The task keys are grouped under STAFF_TASK, and the section keys add SECTION.
	/// Staff_Task_Section_No_Task and Staff_Description_Hud_No_Task are separate entries despite
	/// the similar names.
	/// </summary>
	public static readonly string Staff_Task_Assign = "STAFF_TASK_ASSIGN";
	public static readonly string Staff_Task_Section_No_Task = "STAFF_TASK_SECTION_NO_TASK";
	public static readonly string Staff_Task_Section_Tasks_Left = "STAFF_TASK_SECTION_TASKS_LEFT";
	public static readonly string Staff_Task_Section_Title = "STAFF_TASK_SECTION_TITLE";
	public static readonly string Start_Fever_Mode = "START_FEVER_MODE";
	/// <summary>
	/// The status-screen keys share the STATUS_SCREEN prefix, apart from the one just after them,
	/// which has its own note.
	/// </summary>
	public static readonly string Status_Screen_Attendance = "STATUS_SCREEN_ATTENDANCE";
	public static readonly string Status_Screen_Collectibles = "STATUS_SCREEN_COLLECTIBLES";
	public static readonly string Status_Screen_Deco_Active = "STATUS_SCREEN_DECO_ACTIVE";
	public static readonly string Status_Screen_Sales = "STATUS_SCREEN_SALES";
	/// <summary>
	/// This field and Status_Screen_Deco_Active above hold different values, so they look up two
	/// separate entries. Merging them changes which entry any caller gets.
	/// </summary>
	public static readonly string Staus_Screen_Deco_Active = "STAUS_SCREEN_DECO_ACTIVE";
	public static readonly string Store_Conbags_Title = "STORE_CONBAGS_TITLE";
	public static readonly string Store_Hard_Title = "STORE_HARD_TITLE";
	public static readonly string Store_Soft_Title = "STORE_SOFT_TITLE";
	public static readonly string Superfans_Details_Button_Get_Resource = "SUPERFANS_DETAILS_BUTTON_GET_RESOURCE";
	public static readonly string Superfans_Details_Power_Title = "SUPERFANS_DETAILS_POWER_TITLE";
	public static readonly string Superfans_Details_Title = "SUPERFANS_DETAILS_TITLE";
	public static readonly string Superfans_Details_Unlock_Text = "SUPERFANS_DETAILS_UNLOCK_TEXT";
	public static readonly string Superfans_Heal_Button = "SUPERFANS_HEAL_BUTTON";
	/// <summary>
	/// The three quality keys are declared in alphabetical order, which is not a ranking. A caller
	/// that turns a quality into a key should match on the name rather than on any index.
	/// </summary>
	public static readonly string Superfans_Quality_Common = "SUPERFANS_QUALITY_COMMON";
	public static readonly string Superfans_Quality_Legendary = "SUPERFANS_QUALITY_LEGENDARY";
	public static readonly string Superfans_Quality_Rare = "SUPERFANS_QUALITY_RARE";
	public static readonly string Task_Assignement_Menu_Hire_New = "TASK_ASSIGNEMENT_MENU_HIRE_NEW";
	public static readonly string Task_Assignement_Menu_Staff_Available = "TASK_ASSIGNEMENT_MENU_STAFF_AVAILABLE";
	public static readonly string Themed_Booth_Whats_New_Popup_Text = "THEMED_BOOTH_WHATS_NEW_POPUP_TEXT";
	public static readonly string Ui_About_Legal = "UI_ABOUT_LEGAL";
	/// <summary>
	/// These capacity levels end in HIGH, LOW and MEDIUM, while the healing-speed keys below end in
	/// HIGH, LOW and MED. Code that builds a key from a level name needs the suffix for each
	/// family: medium capacity gives UI_BUFF_CAPACITY_MEDIUM, but medium healing gives
	/// UI_DECO_SHORT_NAME_SUPERFAN_HEALING_SPEED_MED.
	/// </summary>
	public static readonly string Ui_Buff_Capacity_High = "UI_BUFF_CAPACITY_HIGH";
	public static readonly string Ui_Buff_Capacity_Low = "UI_BUFF_CAPACITY_LOW";
	public static readonly string Ui_Buff_Capacity_Medium = "UI_BUFF_CAPACITY_MEDIUM";
	public static readonly string Ui_Cloud_Saving_Popup_Download_Cloud_Save = "UI_CLOUD_SAVING_POPUP_DOWNLOAD_CLOUD_SAVE";
	public static readonly string Ui_Cloud_Saving_Popup_Overwrite_Cloud_Save = "UI_CLOUD_SAVING_POPUP_OVERWRITE_CLOUD_SAVE";
	public static readonly string Ui_Cloud_Saving_Popup_Text = "UI_CLOUD_SAVING_POPUP_TEXT";
	public static readonly string Ui_Cloud_Saving_Popup_Title = "UI_CLOUD_SAVING_POPUP_TITLE";
	public static readonly string Ui_Conmunity_Repost_Tag = "UI_CONMUNITY_REPOST_TAG";
	public static readonly string Ui_Convention_Level_Up_Level = "UI_CONVENTION_LEVEL_UP_LEVEL";
	public static readonly string Ui_Convention_Level_Up_Staff = "UI_CONVENTION_LEVEL_UP_STAFF";
	public static readonly string Ui_Convention_Level_Up_Unlock_Theme = "UI_CONVENTION_LEVEL_UP_UNLOCK_THEME";
	public static readonly string Ui_Convention_Level_Up_Vip_Booth = "UI_CONVENTION_LEVEL_UP_VIP_BOOTH";
	public static readonly string Ui_Convention_Level_Up_Your_Rewards = "UI_CONVENTION_LEVEL_UP_YOUR_REWARDS";
	/// <summary>
	/// SpecialOffer is upper-cased as one word, giving UI_CONVENTION_SPECIALOFFER_TITLE with no
	/// underscore between SPECIAL and OFFER.
	/// </summary>
	public static readonly string Ui_Convention_SpecialOffer_Title = "UI_CONVENTION_SPECIALOFFER_TITLE";
	public static readonly string Ui_Convention_SpecialOffer_Your_Offer = "UI_CONVENTION_SPECIALOFFER_YOUR_OFFER";
	public static readonly string Ui_Convention_Gift_Title = "UI_CONVENTION_GIFT_TITLE";
	public static readonly string Ui_Convention_Gift_You_Will_Receive = "UI_CONVENTION_GIFT_YOU_WILL_RECEIVE";
	/// <summary>
	/// Each short-name key covers one decoration effect, from exhibitor attraction to XP. The four
	/// fan-attraction keys end in the same theme words used in the booth labels above, with SUPER
	/// where the booth label has SUPERS.
	/// </summary>
	public static readonly string Ui_Deco_Short_Name_Attracts_Exhibitor = "UI_DECO_SHORT_NAME_ATTRACTS_EXHIBITOR";
	public static readonly string Ui_Deco_Short_Name_Attracts_Fans_Fantasy = "UI_DECO_SHORT_NAME_ATTRACTS_FANS_FANTASY";
	public static readonly string Ui_Deco_Short_Name_Attracts_Fans_Horror = "UI_DECO_SHORT_NAME_ATTRACTS_FANS_HORROR";
	public static readonly string Ui_Deco_Short_Name_Attracts_Fans_Scifi = "UI_DECO_SHORT_NAME_ATTRACTS_FANS_SCIFI";
	public static readonly string Ui_Deco_Short_Name_Attracts_Fans_Super = "UI_DECO_SHORT_NAME_ATTRACTS_FANS_SUPER";
	public static readonly string Ui_Deco_Short_Name_Booths_Repair_Speed = "UI_DECO_SHORT_NAME_BOOTHS_REPAIR_SPEED";
	public static readonly string Ui_Deco_Short_Name_Con_Cash = "UI_DECO_SHORT_NAME_CON_CASH";
	public static readonly string Ui_Deco_Short_Name_Extra = "UI_DECO_SHORT_NAME_EXTRA";
	public static readonly string Ui_Deco_Short_Name_Garbage_Capacity = "UI_DECO_SHORT_NAME_GARBAGE_CAPACITY";
	public static readonly string Ui_Deco_Short_Name_Garbage_Empty_Speed = "UI_DECO_SHORT_NAME_GARBAGE_EMPTY_SPEED";
	public static readonly string Ui_Deco_Short_Name_Hype = "UI_DECO_SHORT_NAME_HYPE";
	public static readonly string Ui_Deco_Short_Name_Superfan_Healing_Speed_High = "UI_DECO_SHORT_NAME_SUPERFAN_HEALING_SPEED_HIGH";
	public static readonly string Ui_Deco_Short_Name_Superfan_Healing_Speed_Low = "UI_DECO_SHORT_NAME_SUPERFAN_HEALING_SPEED_LOW";
	public static readonly string Ui_Deco_Short_Name_Superfan_Healing_Speed_Med = "UI_DECO_SHORT_NAME_SUPERFAN_HEALING_SPEED_MED";
	public static readonly string Ui_Deco_Short_Name_Toilets_Capacity = "UI_DECO_SHORT_NAME_TOILETS_CAPACITY";
	public static readonly string Ui_Deco_Short_Name_Toilets_Repair_Speed = "UI_DECO_SHORT_NAME_TOILETS_REPAIR_SPEED";
	public static readonly string Ui_Deco_Short_Name_Xp = "UI_DECO_SHORT_NAME_XP";
	/// <summary>
	/// These seven keys share the UI_EVERYPLAY prefix and cover recording, sharing and that
	/// screen's title. Each value must stay exactly as written for its lookup to succeed.
	/// </summary>
	public static readonly string Ui_Everyplay_Face_Cam = "UI_EVERYPLAY_FACE_CAM";
	public static readonly string Ui_Everyplay_Game_Feed = "UI_EVERYPLAY_GAME_FEED";
	public static readonly string Ui_Everyplay_No_Recording = "UI_EVERYPLAY_NO_RECORDING";
	public static readonly string Ui_Everyplay_Record = "UI_EVERYPLAY_RECORD";
	public static readonly string Ui_Everyplay_Screen_Title = "UI_EVERYPLAY_SCREEN_TITLE";
	public static readonly string Ui_Everyplay_Share = "UI_EVERYPLAY_SHARE";
	public static readonly string Ui_Everyplay_Stip_Recording = "UI_EVERYPLAY_STIP_RECORDING";
	public static readonly string Ui_Game_Settings_About_Mit_License = "UI_GAME_SETTINGS_ABOUT_MIT_LICENSE";
	public static readonly string Ui_Game_Settings_About_Mit_Text = "UI_GAME_SETTINGS_ABOUT_MIT_TEXT";
	public static readonly string Ui_Generic_Lv_Icon = "UI_GENERIC_LV_ICON";
	public static readonly string Ui_Generic_Oops = "UI_GENERIC_OOPS";
	public static readonly string Ui_Generic_Task_Speedup_For = "UI_GENERIC_TASK_SPEEDUP_FOR";
	public static readonly string Ui_Level_Up_Superfans_Text = "UI_LEVEL_UP_SUPERFANS_TEXT";
	public static readonly string Ui_Level_Up_Superfans_Title = "UI_LEVEL_UP_SUPERFANS_TITLE";
	public static readonly string Ui_Low_End_Device_Popup_Text = "UI_LOW_END_DEVICE_POPUP_TEXT";
	public static readonly string Ui_Low_End_Device_Popup_Title = "UI_LOW_END_DEVICE_POPUP_TITLE";
	public static readonly string Ui_Max_Level = "UI_MAX_LEVEL";
	public static readonly string Ui_Max_Level_Popup_Text = "UI_MAX_LEVEL_POPUP_TEXT";
	public static readonly string Ui_Max_Level_Popup_Title = "UI_MAX_LEVEL_POPUP_TITLE";
	/// <summary>
	/// The opt-in popup has an available and an unavailable key for both ads and freebies, four
	/// dialog keys in all, plus keys for the play button and the time left.
	/// </summary>
	public static readonly string Ui_Optin_Ad_Popup_Dialog_Ad_Available = "UI_OPTIN_AD_POPUP_DIALOG_AD_AVAILABLE";
	public static readonly string Ui_Optin_Ad_Popup_Dialog_Ad_Unavailable = "UI_OPTIN_AD_POPUP_DIALOG_AD_UNAVAILABLE";
	public static readonly string Ui_Optin_Ad_Popup_Dialog_Freebie_Available = "UI_OPTIN_AD_POPUP_DIALOG_FREEBIE_AVAILABLE";
	public static readonly string Ui_Optin_Ad_Popup_Dialog_Freebie_Unavailable = "UI_OPTIN_AD_POPUP_DIALOG_FREEBIE_UNAVAILABLE";
	public static readonly string Ui_Optin_Ad_Popup_Play_Button = "UI_OPTIN_AD_POPUP_PLAY_BUTTON";
	public static readonly string Ui_Optin_Ad_Popup_Time_Left = "UI_OPTIN_AD_POPUP_TIME_LEFT";
	public static readonly string Ui_Options_Notifications = "UI_OPTIONS_NOTIFICATIONS";
	public static readonly string Ui_Repair_Button = "UI_REPAIR_BUTTON";
	public static readonly string Ui_Sakura_Ai_Available_Popup_Text = "UI_SAKURA_AI_AVAILABLE_POPUP_TEXT";
	public static readonly string Ui_Sale_Theme_Booth_Conbag_Popup_Text = "UI_SALE_THEME_BOOTH_CONBAG_POPUP_TEXT";
	public static readonly string Ui_Shop_Best_Value = "UI_SHOP_BEST_VALUE";
	public static readonly string Ui_Shop_Confrimation = "UI_SHOP_CONFRIMATION";
	public static readonly string Ui_Shop_Gold_Conbag_Buttons_Guaranteed = "UI_SHOP_GOLD_CONBAG_BUTTONS_GUARANTEED";
	public static readonly string Ui_Shop_Limited_Banner_Special_Conbag = "UI_SHOP_LIMITED_BANNER_SPECIAL_CONBAG";
	public static readonly string Ui_Shop_Limited_Time_Text = "UI_SHOP_LIMITED_TIME_TEXT";
	public static readonly string Ui_Shop_Most_Popular = "UI_SHOP_MOST_POPULAR";
	public static readonly string Ui_Shop_Normal_Conbag_Chance_Of_Buttons = "UI_SHOP_NORMAL_CONBAG_CHANCE_OF_BUTTONS";
	public static readonly string Ui_Superfan_Max_Rank = "UI_SUPERFAN_MAX_RANK";
	public static readonly string Ui_Timer_Free_Comix = "UI_TIMER_FREE_COMIX";
	public static readonly string Ui_Unlock_Superfans_Text = "UI_UNLOCK_SUPERFANS_TEXT";
	public static readonly string Ui_Unlock_Superfans_Title = "UI_UNLOCK_SUPERFANS_TITLE";
	public static readonly string Ui_Unlock_Themed_Booths = "UI_UNLOCK_THEMED_BOOTHS";
	/// <summary>
	/// The bug-fix text and the generic title are separate entries. A what's-new popup that shows
	/// both needs both fields.
	/// </summary>
	public static readonly string Ui_Whats_New_Text_Bug_Fix = "UI_WHATS_NEW_TEXT_BUG_FIX";
	public static readonly string Ui_Whats_New_Title = "UI_WHATS_NEW_TITLE";
	public static readonly string Vip_Booth_Active_Text = "VIP_BOOTH_ACTIVE_TEXT";
	/// <summary>
	/// This value ends in "UNLOCK TEXT" with a space. Don't normalise it to an underscore unless
	/// the table key changes the same way.
	/// </summary>
	public static readonly string Vip_Booth_Unlock_Text = "VIP_BOOTH_UNLOCK TEXT";
	/// <summary>
	/// Vip_Buff_Label and Vip_Label are two entries, and Con_Vip_Buffs_Title near the top is a
	/// third. Changing one leaves the others as they are.
	/// </summary>
	public static readonly string Vip_Buff_Label = "VIP_BUFF_LABEL";
	public static readonly string Vip_Label = "VIP_LABEL";

	/// <summary>
	/// This wraps a raw key string in a LocalizationId whose section is always Ui. Any key,
	/// including one not declared above, is accepted and looked up in Ui only. A key from another
	/// section therefore won't be found through this method. The argument is stored unchecked, so
	/// null or empty input is passed on to the driver as is.
	/// </summary>
	public static LocalizationId GetLocalizationId(string aStringId)
	{
		// A new LocalizationId is built on every call and nothing is cached, so callers share no
		// instance.
		LocalizationId hgetLocalizationId = new LocalizationId();
		// The section is fixed to Ui whatever the key, so only the key itself varies between
		// calls.
		hgetLocalizationId.sectionName = ELocalizationSection.Ui;
		// The key is copied as given, so GetLocalizationId("SHOP_BUNDLE_07") yields an id with
		// section Ui and stringGuid SHOP_BUNDLE_07.
		hgetLocalizationId.stringGuid = aStringId;
		// The id comes back fully set. A caller can pass it straight to the driver, as GetString
		// does, without changing its fields.
		return hgetLocalizationId;
	}

	/// <summary>
	/// This is a shortcut for translating a Ui key through the shared LocalizationDriver instance.
	/// Each call goes back to the driver, so the text reflects whatever language and tables the
	/// driver currently holds. Callers that show the same text often may want to keep the result
	/// themselves.
	/// </summary>
	public static string GetString(string aStringId)
	{
		// For GetString(EUiStringId.Con_Title), the key CON_TITLE first becomes an id in the Ui
		// section, and that id goes to the driver. Whatever the driver returns for it is passed
		// back unchanged.
		return LocalizationDriver.Instance.GetString(GetLocalizationId(aStringId));
	}
}
