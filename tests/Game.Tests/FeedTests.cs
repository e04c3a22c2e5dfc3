using System;
using System.Linq;
using Area730.Notifications;
using BelmeZa;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The running convention's feed: tweets, What's New, notification alerts and the device's notifications.</summary>
public class FeedTests : IDisposable
{
    public void Dispose()
    {
        EngineLoop.FrameDeltaTime = 1f / 30f;
        GameRun.Stop();
    }

    private static ButtonIgloo FeedButton(ShowdownHUDView aHud)
    {
        return (ButtonIgloo)typeof(ShowdownHUDView).GetField("m_TweeterFeedButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(aHud);
    }

    /// <summary>
    /// The hype stays at nothing past the configured time: the convention's account tweets about it (badge on
    /// the HUD's feed button). When it falls again after a rise, the exclusive tweet is retweeted instead of
    /// posted twice. The feed popup lists it with its retweet count, and closing the feed reads it.
    /// </summary>
    [Fact]
    public void LowHypeIsTweetedByTheConventionRetweetedWhenItFallsAgainAndShownInTheFeed()
    {
        GameRun.StartConvention();
        ConventionModule convention = ConventionModule.Instance;
        TweetModule tweets = TweetModule.Instance;
        ShowdownHUDView hud = HUDManager.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>();
        int retweets = 0;
        tweets.TweetRetweeted += aTweet => retweets++;
        // Half a second of convention time a frame: the low-hype wait is two minutes.
        EngineLoop.FrameDeltaTime = 0.5f;
        // Meanwhile the crowd fills the convention, which never counts as full here (its tweet is the crowd's test).
        convention.Configuration.fullConventionThreshold = 1000;
        // No attendant starves meanwhile (no food stand is built): the convention's tweet is the feed's only one.
        convention.AttendeesConfiguration.hungerIncreasePerSecond = 0;

        // The attendees' disappointments bring the hype down to nothing (set through the convention's own call).
        convention.AffectHype(-convention.Hype);
        Assert.False(GameRun.Until(() => tweets.CurrentTweetList.Count > 0, 60));
        Assert.True(GameRun.Until(() => tweets.CurrentTweetList.Count > 0, 300));
        Tweet tweet = Assert.Single(tweets.CurrentTweetList);
        Assert.Equal("tweet_01_message", tweet.Message);
        Assert.Equal(EUiStringId.Conmunity_Feed_Reply__Name, tweet.AuthorName);
        Assert.True(GameRun.Until(() => hud.TweetNotificationIcon.activeSelf, 5));
        Assert.Equal("1", hud.TweetNotificationLabel.text);

        convention.AffectHype(10);
        convention.AffectHype(-10);
        Assert.True(GameRun.Until(() => retweets == 1, 300));
        Assert.Same(tweet, Assert.Single(tweets.CurrentTweetList));
        Assert.Equal(1, tweet.RetweetCount);
        Assert.Equal(new[] { tweet.Data }, SaveModule.Instance.ActiveSaveState.TweetList);

        EngineLoop.FrameDeltaTime = 1f / 30f;
        GameScreens.Tap(FeedButton(hud));
        OriginalTweeterFeedScrollItem item = null;
        Assert.True(GameRun.Until(() => (item = Object.FindObjectOfType<OriginalTweeterFeedScrollItem>()) != null, 60));
        Assert.Equal("tweet_01_message", item.m_Message.text);
        Assert.True(item.m_NotificationIcon.activeSelf);
        Assert.True(convention.IsConventionPaused);

        GameRun.Until(() => false, 10); // past the buttons' shared cooldown
        GameScreens.Tap(Object.FindObjectOfType<TweeterFeedPopupView>().m_CloseButton);
        Assert.True(GameRun.Until(() => !hud.TweetNotificationIcon.activeSelf, 30));
        Assert.Empty(tweets.TweetNotificationList);
        Assert.False(convention.IsConventionPaused);
    }

    /// <summary>
    /// A hungry attendant finds no food stand and, starving, tweets about it; once the player builds a hot dog
    /// stand, the convention's account answers that tweet, and the feed shows the reply under it.
    /// </summary>
    [Fact]
    public void AStarvingAttendantsTweetIsAnsweredWhenAFoodStandIsBuilt()
    {
        GameRun.StartConvention();
        TweetModule tweets = TweetModule.Instance;
        // The convention never counts as full here (its tweet is the crowd's test).
        ConventionModule.Instance.Configuration.fullConventionThreshold = 1000;
        // Its template of positive hype: the attendant's tweet (no author name of its own) comes from the feed account.
        tweets.GetTweetTemplate(2).hypeValue = 1;
        Assert.True(GameRun.Until(() => CrowdComponent.Instance.Attendees.Count > 0 && CrowdComponent.Instance.Attendees[0].StateMachine.Graph != null, 600));
        CrowdComponent.Instance.Attendees[0].BodyMonitor.ForceHungry();
        // A second of convention time a frame: starving comes 30 s after hunger.
        EngineLoop.FrameDeltaTime = 1;
        Assert.True(GameRun.Until(() => tweets.CurrentTweetList.Count > 0, 120));
        EngineLoop.FrameDeltaTime = 1f / 30f;
        Tweet hunger = Assert.Single(tweets.CurrentTweetList);
        Assert.Equal("tweet_02_message", hunger.Message);
        Assert.Equal(EUiStringId.Conmunity_Feed_Reply__Name, hunger.AuthorName);

        FloorTests.BuildStand(new Vector2(8, 14), 2, EInventoryTrayTab.Food);
        Tweet reply = Assert.Single(tweets.CurrentTweetList, aTweet => aTweet.ParentTweet == hunger);
        Assert.Equal("tweet_03_message", reply.Message);
        GameScreens.Tap(FeedButton(HUDManager.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>()));
        ReplyTweeterFeedScrollItem item = null;
        Assert.True(GameRun.Until(() => (item = Object.FindObjectOfType<ReplyTweeterFeedScrollItem>()) != null, 60));
        Assert.Equal("tweet_03_message", item.m_Message.text);
        Assert.Equal("tweet_02_message", item.m_ParentTweetMessage.text);
    }

    /// <summary>
    /// A returning player of level 4 whose device remembers What's New entry 1 as seen: the popup shows entry 2
    /// only (entry 3's dates are over), and once closed, entry 2 is remembered and nothing shows at the next start.
    /// </summary>
    [Fact]
    public void WhatsNewShowsOnlyUnseenEntriesAndRemembersTheLastSeen()
    {
        // Level 4, set through the inventory and saved as a level-up is.
        GameRun.StartConvention();
        InventoryModule.Instance.SetExperience(InventoryModule.Instance.ExperienceTable.GetLevelLowerLimit(4));
        SaveModule.Instance.SaveCurrentState(true);
        GameRun.Restart(aIsIntoConvention: false);
        // The device's settings as an earlier version of the game left them, before the news is read.
        GameRun.Until(() => MonoSingleton<SaveModule>.IsInstantiated, 1000);
        SaveModule.Instance.UserSettings.SavedData.LatestWhatsNewEntryVersion = 1;

        // The day's reward comes first for a returning player: closed.
        DailyRewardPopupView daily = null;
        Assert.True(GameRun.Until(() => (daily = Object.FindObjectOfType<DailyRewardPopupView>()) != null, 3000));
        GameRun.Until(() => false, 10); // past the buttons' shared cooldown
        GameScreens.Tap((ButtonIgloo)typeof(DailyRewardPopupView).GetField("m_CloseButton", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(daily));
        WhatsNewPopupView popup = null;
        Assert.True(GameRun.Until(() => (popup = Object.FindObjectOfType<WhatsNewPopupView>()) != null && popup.MessageLabel.text != "", 100));
        Assert.Equal("whats_new_02_message", popup.MessageLabel.text);
        Assert.Equal("whats_new_title", popup.TitleLabel.text);
        Assert.False(popup.NextButton.gameObject.activeSelf);
        Assert.Equal(new[] { true, false, false, false, false }, popup.NavigationDots.Select(d => d.activeSelf));
        GameRun.Until(() => false, 10); // past the buttons' shared cooldown
        GameScreens.Tap(popup.CloseButton);
        Assert.True(GameRun.Until(() => Object.FindObjectOfType<WhatsNewPopupView>() == null, 30));
        Assert.Equal(2, SaveModule.Instance.UserSettings.SavedData.LatestWhatsNewEntryVersion);

        GameRun.Restart();
        Assert.Equal(2, SaveModule.Instance.UserSettings.SavedData.LatestWhatsNewEntryVersion);
        Assert.False(NewsModule.Instance.IsWhatsNewPopupDisplayedToUser);
        Assert.False(GameRun.Until(() => Object.FindObjectOfType<WhatsNewPopupView>() != null, 60));
    }

    /// <summary>
    /// A booth given by a reward raises the inventory tray's new-items badge (once per booth, kept in the
    /// save) and a level that opens a staff slot raises its staff badge (kept too): both are back after a restart.
    /// The new booth's item pressed in the tray's building panel (to build it) clears its badge, also after the
    /// next restart.
    /// </summary>
    [Fact]
    public void NewBoothsAndStaffSlotsRaiseTheTrayBadgesKeptInTheSaveUntilSeen()
    {
        GameRun.StartConvention();
        InventoryTrayHUDView tray = HUDManager.Instance.GetHudScreen(EScreen.HudInventoryTray).GetComponent<InventoryTrayHUDView>();
        Assert.False(tray.FloorObjectNotification.activeSelf);
        Assert.False(tray.HumanResourceNotification.activeSelf);

        // The comic book stand (booth 1) twice, as con bags give it.
        RewardModule.Instance.GiveReward(new RewardData { Type = ERewardType.ThemeBooth, SpecificId = 1, Quantity = 1 });
        RewardModule.Instance.GiveReward(new RewardData { Type = ERewardType.ThemeBooth, SpecificId = 1, Quantity = 1 });
        Assert.True(GameRun.Until(() => tray.FloorObjectNotification.activeSelf, 5));
        Assert.Equal("1", tray.FloorObjectNotification.GetComponentInChildren<UnityEngine.UI.Text>().text);
        Assert.Equal(1, Assert.Single(SaveModule.Instance.ActiveSaveState.NotificationDataList.OfType<FloorObjectNotificationData>()).ReferenceIdentifier);
        // Level 3 opens the first maintenance staff slot (the experience set through the inventory).
        InventoryModule.Instance.SetExperience(InventoryModule.Instance.ExperienceTable.GetLevelLowerLimit(3));
        Assert.True(tray.HumanResourceNotification.activeSelf);
        SaveModule.Instance.SaveCurrentState(true);

        GameRun.Restart();
        tray = HUDManager.Instance.GetHudScreen(EScreen.HudInventoryTray).GetComponent<InventoryTrayHUDView>();
        Assert.True(GameRun.Until(() => tray.FloorObjectNotification.activeSelf && tray.HumanResourceNotification.activeSelf, 10));

        // The new booth's item pressed in the tray and the booth bought on the floor (which the game saves).
        FloorTests.BuildStand(new Vector2(8, 8));
        Assert.False(tray.FloorObjectNotification.activeSelf);
        Assert.Empty(SaveModule.Instance.ActiveSaveState.NotificationDataList.OfType<FloorObjectNotificationData>());

        GameRun.Restart();
        tray = HUDManager.Instance.GetHudScreen(EScreen.HudInventoryTray).GetComponent<InventoryTrayHUDView>();
        Assert.False(GameRun.Until(() => tray.FloorObjectNotification.activeSelf, 10));
    }

    /// <summary>
    /// The device's reminders: from level 4 (and while the player keeps notifications on), leaving the game
    /// schedules the away reminders of one and seven days; coming back cancels them; quitting schedules them again.
    /// </summary>
    [Fact]
    public void RemindersAreScheduledOnPauseAndQuitAndClearedOnResume()
    {
        GameRun.StartConvention();
        AndroidNotifications.Scheduled.Clear();

        EngineLoop.SendApplicationPause(true);
        Assert.Empty(AndroidNotifications.Scheduled);
        EngineLoop.SendApplicationPause(false);

        // Level 4 (the experience set through the inventory).
        InventoryModule.Instance.SetExperience(InventoryModule.Instance.ExperienceTable.GetLevelLowerLimit(4));
        EngineLoop.SendApplicationPause(true);
        Assert.Equal(new[] { 4, 5 }, AndroidNotifications.Scheduled.Select(n => n.Id));
        Assert.Equal(EAppStringId.Local_Notification_Away_24_Hours, AndroidNotifications.Scheduled[0].Title);
        Assert.InRange(AndroidNotifications.Scheduled[1].Delay.TotalDays, 6.99, 7.5);
        EngineLoop.SendApplicationPause(false);
        Assert.Empty(AndroidNotifications.Scheduled);

        // The player turned notifications off (the options' setting).
        SaveModule.Instance.UserSettings.SavedData.IsNotifications = false;
        EngineLoop.SendApplicationPause(true);
        Assert.Empty(AndroidNotifications.Scheduled);
        EngineLoop.SendApplicationPause(false);

        SaveModule.Instance.UserSettings.SavedData.IsNotifications = true;
        Application.Quit();
        Assert.Equal(new[] { 4, 5 }, AndroidNotifications.Scheduled.Select(n => n.Id));
    }
}
