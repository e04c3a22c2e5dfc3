using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using com.garrarel.conman.gameevent.group;
using UnityEngine;
using Xunit;

/// <summary>
/// Game events in the running convention (GameEventModule and the events of the templates). The
/// engine's frames are half a second long here, so the events' timers run in a few hundred frames.
/// </summary>
public class GameEventTests : IDisposable
{
    private readonly List<AbstractGameEvent> mEnded = new List<AbstractGameEvent>();

    public GameEventTests()
    {
        RewardTests.Play();
        EngineLoop.FrameDeltaTime = 0.5f;
        GameEventModule.Instance.GameEventEnded += mEnded.Add;
    }

    public void Dispose()
    {
        EngineLoop.FrameDeltaTime = 1f / 30f;
        GameRun.Stop();
    }

    /// <summary>Launches the event through the module, as its timer launches a random one, and runs its first frame.</summary>
    private static T Launch<T>(EGameEvent aId) where T : AbstractGameEvent
    {
        T lEvent = (T)GameEventModule.Instance.LaunchGameEvent(aId);
        Assert.NotNull(lEvent);
        GameRun.Until(() => false, 1);
        return lEvent;
    }

    private bool Ends(AbstractGameEvent aEvent, int aMaxFrames = 600)
    {
        return GameRun.Until(() => mEnded.Contains(aEvent), aMaxFrames) && !GameEventModule.Instance.IsEventActive(aEvent.GameEventId);
    }

    /// <summary>
    /// Every 120 s of convention time the module launches one of the active group's events: none
    /// before, one after.
    /// </summary>
    [Fact]
    public void ARandomGameEventIsLaunchedEveryDelayOfConventionTime()
    {
        var lStarted = new List<AbstractGameEvent>();
        GameEventModule.Instance.GameEventStarted += lStarted.Add;
        GameRun.Until(() => lStarted.Count > 0, 200);
        Assert.Empty(lStarted);
        // The alien invasion, drawn first, needs a superfan; the next draw is another event.
        Assert.True(GameRun.Until(() => lStarted.Count > 0, 600));
    }

    /// <summary>A troublemaker on the floor is saved with the game and comes back, the same one, after a restart.</summary>
    [Fact]
    public void ATroublemakerIsResumedFromTheSave()
    {
        GameEvent2 lEvent = Launch<GameEvent2>(EGameEvent.GameEvent2);
        int lTroublemaker = lEvent.TroubleMakerUniqueId;
        SaveModule.Instance.SaveCurrentState(true);

        GameRun.Restart();
        GameRun.Until(() => false, 5);
        GameEvent2 lResumed = GameEventModule.Instance.GetFirstGameEvent<GameEvent2>();
        Assert.Equal(lTroublemaker, lResumed.TroubleMakerUniqueId);
        Assert.Equal(lTroublemaker, lResumed.TroubleMaker.UniqueId);
    }

    /// <summary>Uncaught, the troublemaker is kicked out when the event's time is over, and the event ends.</summary>
    [Fact]
    public void ATroublemakerIsKickedOutAtTheEndOfItsTime()
    {
        GameEvent2 lEvent = Launch<GameEvent2>(EGameEvent.GameEvent2);
        Assert.True(Ends(lEvent));
        Assert.True(lEvent.IsTroubleMakerCaught);
    }

    /// <summary>
    /// Karen shows her tip's reward bubble and its banner; the bubble tapped on the floor, or the banner
    /// tapped at her next tip, collects the bubble's reward and gives her tip, and the event ends.
    /// </summary>
    [Fact]
    public void KarenTipsEndOnceTheTipIsCollected()
    {
        RewardSystem lRewards = CrowdComponent.Instance.Karen.GetComponent<RewardSystem>();
        GameEvent3 lEvent = Launch<GameEvent3>(EGameEvent.GameEvent3);
        Assert.True(GameRun.Until(() => lRewards.ActiveNotificationBubble != null, 300));
        FloorTests.Tap(lRewards.ActiveNotificationBubble.transform.position);
        Assert.True(Ends(lEvent, 10));
        TutorialTests.TapDialog();
        TutorialTests.TapDialog();

        lEvent = Launch<GameEvent3>(EGameEvent.GameEvent3);
        ConventionNotificationScreenController lNotifications = ConventionNotificationManager.Instance.NotificationScreen;
        string lTipBanner = LocalizationDriver.Instance.GetStringOrElse(EBannerStringId.GetLocalizationId(EBannerStringId.Banner_Start_Tip_Of_The_Day));
        Assert.True(GameRun.Until(() => lRewards.ActiveNotificationBubble != null && lNotifications.NotificationBannerText.text == lTipBanner, 300));
        Assert.False(mEnded.Contains(lEvent));
        lNotifications.BannerButtonTrigger.onClick.Invoke();
        Assert.True(Ends(lEvent, 10));
    }

    /// <summary>Lost and found: the lost visitor and the one looking for him, not brought together in time, go and the event ends.</summary>
    [Fact]
    public void LostAndFoundEndsWhenItsTimeIsOver()
    {
        Assert.True(Ends(Launch<GameEvent4>(EGameEvent.GameEvent4)));
    }

    /// <summary>The sick guy, not given his medication, leaves at the end of the event's time.</summary>
    [Fact]
    public void TheSickGuyLeavesAtTheEndOfItsTime()
    {
        Assert.True(Ends(Launch<GameEvent5>(EGameEvent.GameEvent5)));
    }

    /// <summary>The surprise VIP, not escorted, leaves at the end of the visit.</summary>
    [Fact]
    public void TheSurpriseVipLeavesAtTheEndOfTheVisit()
    {
        Assert.True(Ends(Launch<GameEvent7>(EGameEvent.GameEvent7)));
    }

    /// <summary>Critters out of a garbage bin (as its spawner launches them), unsquashed, die of old age and the event ends.</summary>
    [Fact]
    public void CrittersDieOfOldAge()
    {
        GameEvent10 lEvent = (GameEvent10)GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent10, false, true);
        lEvent.OriginGarbageBinTransform = CameraUtil.CameraTarget.transform;
        Assert.True(Ends(lEvent));
        Assert.True(lEvent.AnyCritterDiedOfOldAge);
    }

    /// <summary>Jerry's hat party (Jerry comes at level 2): not started by talking to him in its time, it ends missed.</summary>
    [Fact]
    public void TheHatPartyEndsMissedWhenJerryIsNotTalkedTo()
    {
        InventoryModule.Instance.AddExperience(InventoryModule.Instance.ExperienceTable.GetLevelLowerLimit(2));
        ((LevelUpPopupController)RewardTests.Shown(EScreen.PopupLevelUp)).OnCloseButtonClicked();
        GameEvent14 lEvent = Launch<GameEvent14>(EGameEvent.GameEvent14);
        Assert.True(Ends(lEvent));
        Assert.False(lEvent.HatPartyIsActive);
    }

    /// <summary>
    /// At level 1 Jerry is not on the floor yet (he comes with the missions), so the draw, however it
    /// weighs his hat party, launches another event, which ends.
    /// </summary>
    [Fact]
    public void TheHatPartyIsNotDrawnBeforeJerryComes()
    {
        TemplateManager.Instance.GetFirstTemplate<GameEventGroup>().gameEventList.Find(p => p.gameEventId == "GameEvent14").weight = 100;
        var lStarted = new List<AbstractGameEvent>();
        GameEventModule.Instance.GameEventStarted += lStarted.Add;
        Assert.True(GameRun.Until(() => lStarted.Count > 0, 600));
        Assert.Null(CrowdComponent.Instance.Jerry);
        Assert.IsNotType<GameEvent14>(lStarted[0]);
        Assert.True(Ends(lStarted[0]));
    }

    /// <summary>
    /// The game loaded again from its slot (as the title loads it) while an event runs: the running events
    /// go with the game unloaded, and the module's difficulty is that of the events resumed from the save.
    /// </summary>
    [Fact]
    public void ALoadedGameCountsOnlyTheDifficultyOfItsEvents()
    {
        Launch<GameEvent2>(EGameEvent.GameEvent2);
        Assert.NotEqual(0, GameEventModule.Instance.CurrentDifficulty);
        SaveModule.Instance.SelectSaveState(0);
        SaveModule.Instance.LoadSaveState(0);
        Assert.Equal(GameEventModule.Instance.GetGameEventList<AbstractGameEvent>().Sum(e => e.Difficulty), GameEventModule.Instance.CurrentDifficulty);
    }

    /// <summary>
    /// An event that ends as it starts (haunted toilets with no toilet on the floor) leaves the
    /// module: no longer active, its difficulty given back.
    /// </summary>
    [Fact]
    public void AnEventEndingAsItStartsIsNoLongerActive()
    {
        int lDifficulty = GameEventModule.Instance.CurrentDifficulty;
        GameEvent6 lEvent = Launch<GameEvent6>(EGameEvent.GameEvent6);
        Assert.Contains(lEvent, mEnded);
        Assert.False(GameEventModule.Instance.IsEventActive(EGameEvent.GameEvent6));
        Assert.Equal(lDifficulty, GameEventModule.Instance.CurrentDifficulty);
    }
}
