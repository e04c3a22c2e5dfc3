/*
 * Manages shop popups, Google Play Games sign-in, and achievement and leaderboard syncing through
 * Unity's Social API. ShopUtil counts open shop popups. It hides parts of the showdown HUD when a
 * shop opens over no other popup and turns them back on when the count returns to zero, raising
 * static events along the way. SocialModule.Authenticate activates Play Games and then waits for
 * the first of three outcomes: the sign-in callback, a cancel popup on Android, or a ten-second
 * timeout elsewhere. Only that first outcome raises UserAuthenticated or UserNotAuthenticated.
 * AchievementController and LeaderboardController cache the user's progress after sign-in and
 * report new values back.
 */
using BelmeZa;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
public static class ShopUtil
{
    /// <summary>
    /// These events start with an empty delegate, so they can be invoked without a null check even
    /// when nobody has subscribed.
    /// </summary>
    public static event Action ShopOpened = delegate { };
    public static event Action ShopClosed = delegate { };
    public static event Action InsufficientFundClosed = delegate { };
    public static event Action TransactionSuccessClosed = delegate { };
    /// <summary>
    /// These flags record whether the showdown HUD's convention status and hype gauge were visible,
    /// captured when a shop opens over no other popup and read when the last shop closes.
    /// </summary>
    private static bool isConventionButtonWasShown;
    private static bool isHypeGaugeWasShown;
    /// <summary>
    /// Counts shop popups that are shown and not yet closed; OpenShop increments it and
    /// RaiseShopClosed decrements it.
    /// </summary>
    private static int shopPopupCount;
    public static bool HasOpenShop { get { return shopPopupCount > 0; } }
    /// <summary>
    /// The callbacks are attached before the popup is shown, so ShopOpened fires once the screen
    /// loads and the counter drops when the popup closes.
    /// </summary>
    public static void OpenShop(int aShop)
    {
        var popupData = new ShopPopupData(aShop);
        popupData.ScreenLoadedCallback = OnShopPopupLoaded;
        popupData.PopupClosedCallback = OnShopPopupClosed;
        // HUD state is captured only when no popup of any kind is up, so a shop opened over
        // another popup keeps the flags from the earlier capture.
        if (MonoSingleton<PopupManager>.Instance.ActivePopupsCount == 0)
        {
            var component = MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>();
            isConventionButtonWasShown = component.IsConventionStatusShown;
            isHypeGaugeWasShown = component.IsHypeGaugeShown;
            component.ToggleConventionStatusButton(false);
            component.ToggleNavigationMenu(false);
        }
        // Counting before ShowPopup means HasOpenShop already reads true by the time the popup's
        // callbacks can run.
        shopPopupCount++;
        MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
    }
    private static void OnShopPopupLoaded(UIScreen aScreen)
    {
        ShopOpened();
    }
    private static void OnShopPopupClosed(PopupResponse aResponse)
    {
        RaiseShopClosed();
    }
    /// <summary>
    /// For example, two shops opened in a row bring the count to 2; the first close leaves 1 and
    /// the HUD stays as it is, and the second close reaches 0 and restores it.
    /// </summary>
    private static void RaiseShopClosed()
    {
        shopPopupCount--;
        if (shopPopupCount == 0)
        {
            if (!MonoSingleton<HUDManager>.IsInstantiated)
            {
                return;
            }
            var component = MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>();
            // The convention button comes back only if it was showing at capture, and the
            // navigation menu comes back only if the hype gauge was showing.
            if (isConventionButtonWasShown)
            {
                component.ToggleConventionStatusButton(true);
            }
            if (isHypeGaugeWasShown)
            {
                component.ToggleNavigationMenu(true);
            }
        }
        ShopClosed();
    }
    /// <summary>
    /// Looks up the shop bundle template named by the item's bundle field and shows a one-button
    /// confirmation containing that bundle's name; TransactionSuccessClosed fires when this popup
    /// closes.
    /// </summary>
    public static void MessageTransactionSuccess(com.garrarel.conman.shop.type.item.AbstractShopItem aItem)
    {
        var template = MonoSingleton<TemplateManager>.Instance.GetTemplate<com.garrarel.conman.shop.bundle.ShopBundle>(aItem.bundle);
        GenericMessagePopupData genericMessagePopupData = new GenericMessagePopupData();
        genericMessagePopupData.TitleText = "Transaction Successful";
        genericMessagePopupData.MessageText = string.Format("You successfully bought {0}!", template.Name);
        genericMessagePopupData.ButtonText = "Ok";
        genericMessagePopupData.PopupClosedCallback = OnTransactionSuccessPopupClosed;
        MonoSingleton<PopupManager>.Instance.ShowPopup(genericMessagePopupData);
    }
    private static void OnTransactionSuccessPopupClosed(PopupResponse aResponse)
    {
        RaiseTransactionSuccessClosed();
    }
    private static void RaiseTransactionSuccessClosed()
    {
        TransactionSuccessClosed();
    }
}
public class SocialModule : AbstractModule<SocialModule>
{
    /// <summary>
    /// Log and both controllers are assigned in OnModuleReady and stay null until then; the
    /// controllers come from components on the same object.
    /// </summary>
    public ConsoleLog Log { get; private set; }
    public LeaderboardController LeaderboardController { get; private set; }
    public AchievementController AchievementController { get; private set; }
    public event Action UserAuthenticated = delegate { };
    public event Action UserNotAuthenticated = delegate { };
    /// <summary>
    /// Holds the controller of the Android waiting popup: it is set when the popup's screen loads
    /// and cleared when it closes, so OnAuthenticationResponse can dismiss the popup.
    /// </summary>
    private GenericMessagePopupController mGooglePlaySyncPopupController;
    /// <summary>
    /// This flag is true from the start of a sign-in attempt until the first outcome is handled;
    /// any later outcome for the same attempt is ignored.
    /// </summary>
    private bool mIsAwaitingAuthResponse;
    protected override void Destroy()
    {
    }
    protected override void OnModuleReady()
    {
        Log = Logger.GetConsoleLog(ELogCategory.Social);
        LeaderboardController = GetComponent<LeaderboardController>();
        AchievementController = GetComponent<AchievementController>();
    }
    protected override void OnTemplateFilesUpdated()
    {
    }
    protected override void OnSaveStateUnloaded()
    {
    }
    /// <summary>
    /// Starts a sign-in attempt whose result arrives later through UserAuthenticated or
    /// UserNotAuthenticated.
    /// </summary>
    public void Authenticate()
    {
        // If Play Games setup throws, the exception is logged and the attempt continues through
        // Unity's Social API.
        try
        {
            var builder = new PlayGamesClientConfiguration.Builder();
            var client = builder.EnableSavedGames().Build();
            PlayGamesPlatform.InitializeInstance(client);
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
        // A user who is already signed in raises UserAuthenticated at once, without setting the
        // waiting flag and without showing a popup or starting a timeout.
        if (Social.localUser.authenticated)
        {
            RaiseUserAuthenticated();
            return;
        }
        Log.Log("Authenticating user...", ELogLevel.Debug);
        mIsAwaitingAuthResponse = true;
        // On Android the user waits behind a popup that has no close button and has no timeout;
        // other platforms get the ten-second timeout instead of a popup.
        if (Application.platform == RuntimePlatform.Android)
        {
            var genericMessagePopupData = new GenericMessagePopupData();
            genericMessagePopupData.TitleText = EAppStringId.GetString(EAppStringId.Cloud_Warning_Please_Wait);
            genericMessagePopupData.MessageText = EAppStringId.GetString(EAppStringId.Cloud_Warning_Cancel_Retrieve_Data);
            genericMessagePopupData.ButtonText = EAppStringId.GetString(EAppStringId.General_Button_Cancel);
            genericMessagePopupData.PopupClosedCallback = OnGooglePlaySyncingPopupClosed;
            genericMessagePopupData.ScreenLoadedCallback = OnGooglePlaySyncingPopupOpened;
            genericMessagePopupData.IsDuringLoading = true;
            genericMessagePopupData.IsCloseButtonHidden = true;
            var popupData = genericMessagePopupData;
            MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
        }
        else
        {
            StartCoroutine(MonitorAuthenticateTimeout());
        }
        // Authenticate is called last, after the flag and the popup or timeout are in place, so
        // even a response that arrives immediately is handled.
        Social.localUser.Authenticate(OnAuthenticationResponse);
    }
    private void OnGooglePlaySyncingPopupOpened(UIScreen aUiScreen)
    {
        mGooglePlaySyncPopupController = aUiScreen.GetComponent<GenericMessagePopupController>();
    }
    private void OnGooglePlaySyncingPopupClosed(PopupResponse aPopupResponse)
    {
        mGooglePlaySyncPopupController = null;
        // A close reported as Accept ends the wait as a failed sign-in; closes with any other
        // response, such as the None sent by OnAuthenticationResponse, only drop the controller
        // reference.
        if (aPopupResponse == EPopupResponse.Accept)
        {
            OnAuthenticationResponse(false);
        }
    }
    /// <summary>
    /// Accumulates Time.deltaTime, which is scaled frame time, so the ten seconds advance only
    /// while frames run at a nonzero time scale.
    /// </summary>
    private IEnumerator MonitorAuthenticateTimeout()
    {
        for (float elapsed = 0f; elapsed < 10f; elapsed += Time.deltaTime)
        {
            yield return null;
        }
        OnAuthenticationResponse(false);
    }
    /// <summary>
    /// This is the single exit point for all three outcomes. The flag lets it run once per attempt:
    /// a timeout that arrives after a real response returns immediately. It dismisses the waiting
    /// popup with None, and StopAllCoroutines ends the timeout along with any other coroutine on
    /// this component.
    /// </summary>
    private void OnAuthenticationResponse(bool aIsSuccess)
    {
        if (!mIsAwaitingAuthResponse)
        {
            return;
        }
        mIsAwaitingAuthResponse = false;
        if (mGooglePlaySyncPopupController != null)
        {
            mGooglePlaySyncPopupController.ClosePopup(EPopupResponse.None);
            mGooglePlaySyncPopupController = null;
        }
        StopAllCoroutines();
        if (aIsSuccess)
        {
            Log.Log("User authenticated: " + Social.localUser.userName + " (" + Social.localUser.id + ")", ELogLevel.Debug);
            RaiseUserAuthenticated();
        }
        else
        {
            Log.Log("User not authenticated...", ELogLevel.Debug);
            RaiseUserNotAuthenticated();
        }
    }
    private void RaiseUserAuthenticated()
    {
        UserAuthenticated();
    }
    private void RaiseUserNotAuthenticated()
    {
        UserNotAuthenticated();
    }
}
/// <summary>
/// Caches local progress for the level achievements and reports changes to the platform;
/// LoadAndCacheUserAchievements must run before ReportProgress can do anything.
/// </summary>
public class AchievementController : MonoBehaviour
{
    public bool IsEnabled = true;
    /// <summary>
    /// Holds one tracking entry per registered achievement id; ReportProgress and the progress
    /// loader ignore any id not in this map.
    /// </summary>
    private readonly Dictionary<string, AchievementTracking> mUserAchievements = new Dictionary<string, AchievementTracking>(16);
    /// <summary>
    /// aCallback runs on every path: immediately when disabled or signed out, otherwise after the
    /// platform returns the user's achievements.
    /// </summary>
    public void LoadAndCacheUserAchievements(Action aCallback)
    {
        if (!IsEnabled)
        {
            aCallback();
            return;
        }
        if (!Social.localUser.authenticated)
        {
            aCallback();
            return;
        }
        // The ids are registered before loading, so only these six receive the loaded progress; a
        // repeat call keeps the existing entries.
        CacheAchievement(EAchievement.ReachLevel5);
        CacheAchievement(EAchievement.ReachLevel10);
        CacheAchievement(EAchievement.ReachLevel15);
        CacheAchievement(EAchievement.ReachLevel20);
        CacheAchievement(EAchievement.ReachLevel25);
        CacheAchievement(EAchievement.ReachLevel30);
        Social.LoadAchievements(delegate (IAchievement[] achievements)
        {
            UpdateAchievementsProgress(achievements);
            aCallback();
        });
    }
    public AchievementTracking GetAchievement(string aAchievementId)
    {
        AchievementTracking result;
        // Returns null for an id that was never cached.
        return (!mUserAchievements.TryGetValue(aAchievementId, out result)) ? null : result;
    }
    /// <summary>
    /// aProgress is a percentage, and values at or above 100 count as unlocking the achievement.
    /// </summary>
    public void ReportProgress(string aAchievementId, double aProgress = 100.0)
    {
        if (!IsEnabled)
        {
            return;
        }
        var achievement = GetAchievement(aAchievementId);
        if (achievement == null)
        {
            return;
        }
        // Once local progress reaches 100, an achievement is never reported again, so the
        // analytics event below goes out at most once per cached achievement.
        if (achievement.IsCompleted)
        {
            return;
        }
        // On Android any partial value is sent as 0, so only unlocks carry real progress there;
        // the local tracking also stores that 0.
        if (Application.platform == RuntimePlatform.Android && aProgress < 100.0)
        {
            aProgress = 0.0;
        }
        if (aProgress >= 100.0)
        {
            var parameters = new Dictionary<string, object>
            {
                {
                    "Achievement",
                    aAchievementId
                }
            };
            MonoSingleton<FacebookModule>.Instance.TrackEvent("fb_mobile_achievement_unlocked", parameters);
        }
        // AchievementTracking clamps values above 100 locally, but the unclamped value is the one
        // passed to Social.ReportProgress.
        achievement.PercentCompleted = aProgress;
        Social.ReportProgress(aAchievementId, aProgress, OnProgressReported);
    }
    public void ReportProgress(string aAchievementId, int aCompletedSteps, int aStepsToComplete)
    {
        // For example, 3 of 4 steps gives 3 / 4.0 * 100 = 75; the cast to double keeps integer
        // division from truncating the result to 0.
        var aProgress = aCompletedSteps / (double)aStepsToComplete * 100.0;
        ReportProgress(aAchievementId, aProgress);
    }
    private static void OnProgressReported(bool aIsSuccess)
    {
        MonoSingleton<SocialModule>.Instance.Log.Log("Report Achievement completed. Success: " + aIsSuccess, ELogLevel.Debug);
    }
    public void ShowAchievement()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }
        PlayGamesPlatform.Instance.ShowAchievementsUI();
    }
    /// <summary>
    /// For example, at level 12 the reports are 240, 120, 80, 60, 48 and 40 percent, so ReachLevel5
    /// and ReachLevel10 unlock while the rest stay partial (0 on Android).
    /// </summary>
    public void ReportAchievementProgressForLevels()
    {
        byte level = MonoSingleton<InventoryModule>.Instance.UserLevel;
        ReportProgress(EAchievement.ReachLevel5, level / 5.0 * 100.0);
        ReportProgress(EAchievement.ReachLevel10, level / 10.0 * 100.0);
        ReportProgress(EAchievement.ReachLevel15, level / 15.0 * 100.0);
        ReportProgress(EAchievement.ReachLevel20, level / 20.0 * 100.0);
        ReportProgress(EAchievement.ReachLevel25, level / 25.0 * 100.0);
        ReportProgress(EAchievement.ReachLevel30, level / 30.0 * 100.0);
    }
    private void CacheAchievement(string aAchievementId)
    {
        if (mUserAchievements.ContainsKey(aAchievementId))
        {
            return;
        }
        mUserAchievements.Add(aAchievementId, new AchievementTracking());
    }
    private void UpdateAchievementsProgress(IList<IAchievement> aAchievementList)
    {
        // i holds the count, and j walks the list; entries for ids that are not cached are
        // skipped.
        for (int i = aAchievementList.Count, j = 0; j < i; j++)
        {
            IAchievement achievement = aAchievementList[j];
            AchievementTracking achievementTracking;
            if (!mUserAchievements.TryGetValue(achievement.id, out achievementTracking))
            {
                continue;
            }
            achievementTracking.PercentCompleted = achievement.percentCompleted;
        }
    }
}
/// <summary>
/// Local view of one achievement's progress, kept within 0 to 100.
/// </summary>
public class AchievementTracking
{
    public static readonly AchievementTracking Dummy = new AchievementTracking();
    private double mPercentCompleted;
    public double PercentCompleted
    {
        get
        {
            return mPercentCompleted;
        }
        // Clamps the value and derives IsCompleted from it: 150 stores 100 and completes the
        // achievement, while -5 stores 0.
        set
        {
            mPercentCompleted = value;
            if (mPercentCompleted < 0.0)
            {
                mPercentCompleted = 0.0;
            }
            if (mPercentCompleted > 100.0)
            {
                mPercentCompleted = 100.0;
            }
            IsCompleted = (mPercentCompleted >= 100.0);
        }
    }
    public bool IsCompleted { get; private set; }
}
public static class EAchievement
{
    public static readonly string ReachLevel5 = "ACHIEVEMENT_ID_REACH_LEVEL_5";
    public static readonly string ReachLevel10 = "ACHIEVEMENT_ID_REACH_LEVEL_10";
    public static readonly string ReachLevel15 = "ACHIEVEMENT_ID_REACH_LEVEL_15";
    public static readonly string ReachLevel20 = "ACHIEVEMENT_ID_REACH_LEVEL_20";
    public static readonly string ReachLevel25 = "ACHIEVEMENT_ID_REACH_LEVEL_25";
    public static readonly string ReachLevel30 = "ACHIEVEMENT_ID_REACH_LEVEL_30";
}
public class ELeaderboard
{
    public static readonly string Visitors = "LEADERBOARD_ID_VISITORS";
    public static readonly string FeverModes = "LEADERBOARD_ID_FEVER_MODES";
}
/// <summary>
/// Reads the user's own score from each requested leaderboard once and keeps those scores for later
/// lookups; it also submits new scores and opens the Play Games leaderboard screens.
/// </summary>
public class LeaderboardController : MonoBehaviour
{
    public bool IsEnabled = true;
    /// <summary>
    /// Maps a leaderboard id to the local user's score, filled by LoadUserScores.
    /// </summary>
    private readonly Dictionary<string, long> mUserScoresMap = new Dictionary<string, long>(4);
    /// <summary>
    /// aCallback runs on every path: immediately when disabled or signed out, otherwise after every
    /// requested board has loaded.
    /// </summary>
    public void LoadAndCacheUserScores(string[] aLeaderboardIds, Action aCallback)
    {
        if (!IsEnabled)
        {
            aCallback();
            return;
        }
        if (!Social.localUser.authenticated)
        {
            aCallback();
            return;
        }
        StartCoroutine(LoadUserScores(aLeaderboardIds, aCallback));
    }
    public long GetLeaderboardScore(string aLeaderboardId)
    {
        long result;
        // A leaderboard with no cached score reads as 0.
        return (!mUserScoresMap.TryGetValue(aLeaderboardId, out result)) ? 0L : result;
    }
    public void ShowLeaderboard()
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }
        PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }
    public void ShowLeaderboard(string aLeaderboardId, TimeScope aTimeScope)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }
        LeaderboardTimeSpan aPlayGamesTimeScope = default(LeaderboardTimeSpan);
        // Any scope other than the three listed leaves aPlayGamesTimeScope at its default value.
        TimeScope timeScope = aTimeScope;
        switch (timeScope)
        {
            case TimeScope.Today:
                aPlayGamesTimeScope = LeaderboardTimeSpan.Daily;
                break;
            case TimeScope.Week:
                aPlayGamesTimeScope = LeaderboardTimeSpan.Weekly;
                break;
            case TimeScope.AllTime:
                aPlayGamesTimeScope = LeaderboardTimeSpan.AllTime;
                break;
        }
        PlayGamesPlatform.Instance.ShowLeaderboardUI(aLeaderboardId, aPlayGamesTimeScope, null);
    }
    public void ReportScore(string aLeaderboardId, long aProgress)
    {
        if (!Social.localUser.authenticated)
        {
            return;
        }
        MonoSingleton<SocialModule>.Instance.Log.Log(string.Format("Report Leaderboard '{0}' progress: {1}", aLeaderboardId, aProgress), ELogLevel.Debug);
        Social.ReportScore(aProgress, aLeaderboardId, OnReportScoreComplete);
    }
    private void OnReportScoreComplete(bool aIsSuccess)
    {
        MonoSingleton<SocialModule>.Instance.Log.Log("Report Score completed. Success: " + aIsSuccess, ELogLevel.Debug);
    }
    /// <summary>
    /// Loads the boards one at a time, starting the next only after the previous load reports back.
    /// </summary>
    private IEnumerator LoadUserScores(string[] aLeaderboardIds, Action aCallback)
    {
        int length = aLeaderboardIds.Length;
        int i = 0;
        while (i < length)
        {
            bool isSuccess = false;
            ILeaderboard leaderboard = Social.CreateLeaderboard();
            leaderboard.id = aLeaderboardIds[i];
            // Requesting only rank 1 keeps the download small, while localUserScore is still
            // filled in for the signed-in user.
            leaderboard.range = new UnityEngine.SocialPlatforms.Range(1, 1);
            // The flag is set when loading finishes, whether or not it succeeded; the loop yields
            // one frame at a time until then.
            leaderboard.LoadScores(delegate (bool b)
            {
                isSuccess = true;
            });
            while (!isSuccess)
            {
                yield return null;
            }
            // Only boards that return a score for the local user are cached. Dictionary.Add throws
            // if the id is already in the map.
            if (leaderboard.localUserScore != null)
            {
                mUserScoresMap.Add(leaderboard.id, leaderboard.localUserScore.value);
            }
            i++;
        }
        aCallback();
    }
}
