/*
 * Schedules Android local notifications when the application pauses or quits, and cancels them
 * when it resumes or when the first save state loads. Schedule checks the user level and the
 * notifications setting, then asks four helpers to queue reminders for the next daily reward bag,
 * fever mode, being away, and the soonest booth construction. Every reminder goes through the
 * DateTime overload of ScheduleNotification. That overload localizes the alert, passes the fire
 * time through DelayNightTimeToMorning, adds the language to the sound name and fills the one
 * shared static builder. Each kind of reminder uses its own fixed id, from 1 to 6.
 */
using System;
using System.Collections.Generic;
using Area730.Notifications;
using BelmeZa;

public class LocalNotificationModule : AbstractModule<LocalNotificationModule>
{
    /// <summary>
    /// Base sound name first, language second; see FormatSoundName.
    /// </summary>
    private const string SOUND_NAME_FORMAT                  = "{0}_{1}";
    private const string NORMAL_CON_BAG_SOUND_NAME          = "GiftNormalConBagReady";
    private const string GOLDEN_CON_BAG_SOUND_NAME          = "GiftGoldenConBagReady";
    private const string FEVER_MODE_SOUND_NAME              = "FeverModeReady";
    private const string AWAY_24_HOURS_SOUND_NAME           = "Away24Hours";
    private const string AWAY_7_DAYS_SOUND_NAME             = "Away7Days";
    private const string BOOTH_FINISHED_BUILDING_SOUND_NAME = "BoothFinishedBuilding";

    /// <summary>
    /// One builder is shared by every call, so each call sets every field again before build().
    /// </summary>
    private static readonly NotificationBuilder mNotificationBuilder = new NotificationBuilder(0, string.Empty, string.Empty);

    /// <summary>
    /// The flag is kept in the active save state, so it carries over between sessions;
    /// RequestAuthorization only sets it.
    /// </summary>
    public bool AuthorizationRequested
    {
        get { return MonoSingleton<SaveModule>.Instance.ActiveSaveState.LocalNotificationRequested; }
        private set { MonoSingleton<SaveModule>.Instance.ActiveSaveState.LocalNotificationRequested = value; }
    }

    protected override void OnTemplateFilesUpdated()
    {
    }

    protected override void OnModuleReady()
    {
        // The save-state handler unsubscribes itself, so Clear runs on the first load only; pause
        // and resume stay subscribed until Destroy.
        MonoSingleton<SaveModule>.Instance.SaveStateLoaded      += OnSaveStateLoaded;
        MonoSingleton<ApplicationManager>.Instance.ApplicationPaused  += Schedule;
        MonoSingleton<ApplicationManager>.Instance.ApplicationResumed += Clear;
    }

    private static void OnSaveStateLoaded(GenericSaveState aSaveState)
    {
        MonoSingleton<SaveModule>.Instance.SaveStateLoaded -= OnSaveStateLoaded;
        Clear();
    }

    private void OnApplicationQuit()
    {
        Schedule();
    }

    protected override void Destroy()
    {
        // Each singleton is checked with IsInstantiated before its Instance is used; if
        // ApplicationManager is gone, only the save handler is removed.
        if (MonoSingleton<SaveModule>.IsInstantiated)
        {
            MonoSingleton<SaveModule>.Instance.SaveStateLoaded -= OnSaveStateLoaded;
        }

        if (!MonoSingleton<ApplicationManager>.IsInstantiated)
        {
            return;
        }

        MonoSingleton<ApplicationManager>.Instance.ApplicationPaused  -= Schedule;
        MonoSingleton<ApplicationManager>.Instance.ApplicationResumed -= Clear;
    }

    public void RequestAuthorization()
    {
        AuthorizationRequested = true;
    }

    private static void Schedule()
    {
        // Users below level 4 get no notifications at all; fever mode also needs level 5.
        if (MonoSingleton<InventoryModule>.Instance.UserLevel < 4)
        {
            return;
        }

        if (!MonoSingleton<SaveModule>.Instance.UserSettings.SavedData.IsNotifications)
        {
            return;
        }

        ScheduleConBagNotification();
        ScheduleFeverModeNotification();
        ScheduleAwayNotification();
        ScheduleBoothBuiltNotification();
    }

    private static void ScheduleConBagNotification()
    {
        RewardModule rewardModule = MonoSingleton<RewardModule>.Instance;
        // If the reward can already be claimed, there is no upcoming bag to announce.
        if (rewardModule.IsDailyRewardAvailable)
        {
            return;
        }

        int rewardIndex = rewardModule.ContinuousDaysPlayed;
        // Clamps the day count to the last reward; for example, 10 days played with
        // LastRewardIndex 6 reads DailyRewards[6].
        if (rewardIndex >= rewardModule.Configuration.LastRewardIndex)
        {
            rewardIndex = rewardModule.Configuration.LastRewardIndex;
        }

        // A reward of type 6 selects the golden text, sound and id 2; any other type selects the
        // normal bag with id 1.
        bool isNormalConBag = rewardModule.Configuration.DailyRewards[rewardIndex].type != 6;

        string   alertStringId = isNormalConBag ? EAppStringId.Local_Notification_Gift_Normal_Conbag_Ready01 : EAppStringId.Local_Notification_Gift__Golden_Conbag_Ready01;
        // Both values are milliseconds since the Unix epoch; their sum is the time the next reward
        // becomes claimable, converted to local time.
        DateTime fireDate      = TimeModule.UnixEpoch.AddMilliseconds(rewardModule.LastDailyRewardTimestamp + rewardModule.TimeBetweenDailyRewards).ToLocalTime();
        string   soundName     = isNormalConBag ? NORMAL_CON_BAG_SOUND_NAME : GOLDEN_CON_BAG_SOUND_NAME;

        ScheduleNotification(alertStringId, fireDate, soundName, isNormalConBag ? 1 : 2);
    }

    private static void ScheduleFeverModeNotification()
    {
        if (MonoSingleton<InventoryModule>.Instance.UserLevel < 5)
        {
            return;
        }

        List<BoothController> booths = ConventionComponent.Instance.Booths;
        WrayBoothController wrayBooth = (WrayBoothController)booths.Find(booth => booth is WrayBoothController);
        // Schedules only while fever mode is not yet available; the activator's duration is read
        // as seconds.
        if (!wrayBooth.IsFeverModeAvailable)
        {
            ScheduleNotification(EAppStringId.Local_Notification_Fever_Mode_Ready, TimeSpan.FromSeconds(wrayBooth.FeverModeActivator.GetDurationBeforeNextFeverMode()), FEVER_MODE_SOUND_NAME, 3);
        }
    }

    private static void ScheduleAwayNotification()
    {
        ScheduleNotification(EAppStringId.Local_Notification_Away_24_Hours, TimeSpan.FromDays(1), AWAY_24_HOURS_SOUND_NAME, 4);
        ScheduleNotification(EAppStringId.Local_Notification_Away_7_Days, TimeSpan.FromDays(7), AWAY_7_DAYS_SOUND_NAME, 5);
    }

    private static void ScheduleBoothBuiltNotification()
    {
        ConventionFloorObject targetFloorObject = null;
        // Picks the unbuilt floor object, other than the Wray booth, with the least RemainingTime;
        // for example, with 5000 and 3000 ms left it takes the 3000 one, and a tie keeps the
        // earlier one because the check is a strict less-than.
        MonoSingleton<ConventionEditorModule>.Instance.ConventionFloorObjectList.ForEach(floorObject =>
        {
            if (floorObject.IsBuilt || floorObject.Template.referenceId == BoothController.WrayBoothReferenceId)
            {
                return;
            }

            if (targetFloorObject == null || floorObject.ConstructionAndRepair.RemainingTime < targetFloorObject.ConstructionAndRepair.RemainingTime)
            {
                targetFloorObject = floorObject;
            }
        });

        if (targetFloorObject != null)
        {
            ScheduleNotification(EAppStringId.Local_Notification_Booth__Finished_Building, TimeSpan.FromMilliseconds(targetFloorObject.ConstructionAndRepair.RemainingTime), BOOTH_FINISHED_BUILDING_SOUND_NAME, 6);
        }
    }

    private static void ScheduleNotification(string aAlertStringId, TimeSpan aFireDateFromNow, string aSoundName, int aId = 0)
    {
        // Turns the relative delay into a local time, so both overloads share the night adjustment
        // below.
        ScheduleNotification(aAlertStringId, DateTime.Now.Add(aFireDateFromNow), aSoundName, aId);
    }

    private static void ScheduleNotification(string aAlertStringId, DateTime aFireDate, string aSoundName, int aId = 0)
    {
        string alert = EAppStringId.GetString(aAlertStringId);

        DateTime fireDate = aFireDate.DelayNightTimeToMorning();
        string   soundName = FormatSoundName(aSoundName);

        // setDelay turns the adjusted time back into a delay from now.
        mNotificationBuilder.setId(aId)
            .setTitle(alert)
            .setBody(alert)
            .setTicker(alert)
            .setSmallIcon("icon_notification_small")
            .setLargeIcon("icon_notification_big")
            .setDefaults(0)
            .setSound(soundName.ToLower())
            .setVibrate(new[] { 1000L })
            .setDelay(fireDate - DateTime.Now)
            .setAlertOnlyOnce(true)
            .setAutoCancel(true);

        AndroidNotifications.scheduleNotification(mNotificationBuilder.build());
    }

    private static string FormatSoundName(string aSoundName)
    {
        // For example, "FeverModeReady" with a Language that formats as "en" becomes
        // "FeverModeReady_en", which the caller lowercases to "fevermodeready_en".
        return string.Format(SOUND_NAME_FORMAT, aSoundName, MonoSingleton<LocalizationDriver>.Instance.Language);
    }

    public static void Clear()
    {
        // Calls both cancelAll and clearAll, so a resume or the first load starts without
        // notifications from this module.
        AndroidNotifications.cancelAll();
        AndroidNotifications.clearAll();
    }
}
