using System;
using System.Linq;
using BelmeZa;
using com.garrarel.conman.gameevent.specialization;
using allalor.conman.ai;
using allalor.conman.input;
using GameEnums;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The convention's event characters in the running convention (GameRun.StartConvention), each
/// spawned by its game event (launched through GameEventModule as the random draw and the cheat
/// console launch them) or its caller, up to its end state.
/// </summary>
public class NpcTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    private static CrowdComponent Crowd { get { return CrowdComponent.Instance; } }

    /// <summary>Once a few attendants are in the running convention, the event launched.</summary>
    private static T Launch<T>(EGameEvent aEvent) where T : AbstractGameEvent
    {
        Assert.True(GameRun.Until(() => Crowd.Attendees.Count >= 3, 900));
        T lEvent = Assert.IsType<T>(MonoSingleton<GameEventModule>.Instance.LaunchGameEvent(aEvent, false, true));
        // An event starts on its first frame.
        GameRun.Until(() => false, 1);
        return lEvent;
    }

    /// <summary>
    /// The sick guy spawned by his event vomits (puddles, up to the event's limit); attendants who
    /// see a puddle turn nauseous; when the event's time is up he leaves and the event completes.
    /// </summary>
    [Fact]
    public void TheSickGuyVomitsAttendantsTurnNauseousAndHeLeavesWhenTheEventEnds()
    {
        GameRun.StartConvention();
        // The event lasts 40 s instead of 90.
        TemplateManager.Instance.GetFirstTemplate<RegurgitatorGameEvent>().eventDuration = 40;
        GameEvent5 lEvent = Launch<GameEvent5>(EGameEvent.GameEvent5);
        bool lCompleted = false, lLeft = false;
        lEvent.Completed += aEvent => lCompleted = true;
        Assert.True(GameRun.Until(() => lEvent.SickGuyController != null, 60));
        SickGuyController lSickGuy = lEvent.SickGuyController;
        Assert.Contains(lSickGuy, Crowd.SickGuyList);
        lSickGuy.LeftConvention += () => lLeft = true;

        Assert.True(GameRun.Until(() => Object.FindObjectsOfType<VomitController>().Length > 0, 900));
        Assert.True(GameRun.Until(() => Crowd.Attendees.Any(attendant => attendant.StateSystem.HasStatus(EStatus.Nauseous)), 900));
        Assert.True(GameRun.Until(() => lLeft, 1500));
        Assert.True(lCompleted);
        Assert.InRange(Object.FindObjectsOfType<VomitController>().Length, 1, lEvent.Specialization.maximumVomitPuddles);
    }

    /// <summary>
    /// Sent home in the frame his vomit timeout runs out: he vomits first, and leaves after it
    /// rather than going back to targeting attendants.
    /// </summary>
    [Fact]
    public void TheSickGuySentHomeAsHeStartsVomitingStillLeaves()
    {
        GameRun.StartConvention();
        GameEvent5 lEvent = Launch<GameEvent5>(EGameEvent.GameEvent5);
        Assert.True(GameRun.Until(() => lEvent.SickGuyController != null && lEvent.SickGuyController.StateMachine.Graph != null, 60));
        SickGuyController lSickGuy = lEvent.SickGuyController;
        bool lLeft = false;
        lSickGuy.LeftConvention += () => lLeft = true;
        Assert.IsType<SickGuyTargetState>(lSickGuy.StateMachine.Graph.CurrentState);

        lSickGuy.IsVomiting = true;
        lSickGuy.GetKickedOutOfConvention();
        Assert.True(GameRun.Until(() => lSickGuy.StateMachine.Graph.CurrentState is SickGuyVomitState, 2));
        Assert.True(GameRun.Until(() => lLeft, 300));
    }

    /// <summary>
    /// His behaviour paused and resumed while he chases a guest: he takes up a chase again with a
    /// single guest targeted, the one he was chasing let go.
    /// </summary>
    [Fact]
    public void TheSickGuyPausedAndResumedChasesASingleGuest()
    {
        GameRun.StartConvention();
        // Every attendant on the floor is in his range, not only those within 3 units.
        TemplateManager.Instance.GetFirstTemplate<RegurgitatorGameEvent>().sickGuyTargetingRange = 100;
        GameEvent5 lEvent = Launch<GameEvent5>(EGameEvent.GameEvent5);
        Assert.True(GameRun.Until(() => lEvent.SickGuyController != null && lEvent.SickGuyController.TargettedAttendantList.Count > 0, 60));
        SickGuyController lSickGuy = lEvent.SickGuyController;
        Assert.IsType<SickGuyTargetState>(lSickGuy.StateMachine.Graph.CurrentState);
        Assert.Single(lSickGuy.TargettedAttendantList);

        lSickGuy.StateMachine.Pause();
        lSickGuy.StateMachine.Resume();
        Assert.Single(lSickGuy.TargettedAttendantList);
    }

    /// <summary>
    /// The troublemaker spawned by his event chases attendants and disturbs them: a disturbed one
    /// loses patience and walks out; when the event's time is up he is kicked out and the event
    /// completes.
    /// </summary>
    [Fact]
    public void TheTroublemakerDisturbsAttendantsWhoLeaveAndIsKickedOutAtTheEventsEnd()
    {
        GameRun.StartConvention();
        // The event lasts 30 s instead of 60.
        TemplateManager.Instance.GetFirstTemplate<TroublemakerGameEvent>().eventDuration = 30;
        GameEvent2 lEvent = Launch<GameEvent2>(EGameEvent.GameEvent2);
        bool lCompleted = false;
        lEvent.Completed += aEvent => lCompleted = true;
        TroubleMakerController lTroubleMaker = lEvent.TroubleMaker;
        Assert.Contains(lTroubleMaker, Crowd.TroubleMakerList);

        Assert.True(GameRun.Until(() => Crowd.Attendees.Any(attendant => attendant.StateMachine.Graph?.CurrentState is AttendantDisturbedState), 900));
        AttendantController lDisturbed = Crowd.Attendees.First(attendant => attendant.StateMachine.Graph?.CurrentState is AttendantDisturbedState);
        Assert.Same(lTroubleMaker, lDisturbed.troublemaker);
        Assert.True(GameRun.Until(() => lDisturbed == null || lDisturbed.IsLeavingConvention, 300));

        Assert.True(GameRun.Until(() => lCompleted, 900));
        Assert.True(lTroubleMaker.IsArrested);
        Assert.IsType<TroublemakerGetKickedOutState>(lTroubleMaker.StateMachine.Graph.CurrentState);
        Assert.True(GameRun.Until(() => !Crowd.TroubleMakerList.Contains(lTroubleMaker), 60));
    }

    /// <summary>The alert a character raises (its ConventionNotificationAlert), tapped as a player taps it.</summary>
    private static void TapAlertOn(GameObject aTarget)
    {
        ConventionNotificationManager.Instance.ActiveNotifications.First(alert => alert.Info.NotificationTarget == aTarget).m_NotificationButton.onClick.Invoke();
    }

    /// <summary>
    /// The fairy guy wanders and, with an ad to offer, raises its alert; tapped, it opens the ad
    /// popup (the convention paused) showing the ad's reward; the ad service has no ad, so the popup closes with no reward
    /// and the fairy guy keeps offering it.
    /// </summary>
    [Fact]
    public void TheFairyGuyOffersAnAdThatTheAdServiceCannotShow()
    {
        GameRun.StartConvention();
        FairyGuyController lFairyGuy = Crowd.FairyGuy;
        Assert.True(GameRun.Until(() => lFairyGuy.StateMachine.Graph?.CurrentState is FairyGuyAdState, 60));
        Vector3 lStart = lFairyGuy.transform.position;
        Assert.True(GameRun.Until(() => lFairyGuy.transform.position != lStart, 60));

        TapAlertOn(lFairyGuy.gameObject);
        Assert.True(GameRun.Until(() => Object.FindObjectOfType<FairyGuyPopupController>() != null && ConventionModule.Instance.IsConventionPaused, 120));
        // The popup shows the reward the ad would give.
        string lQuantity = "x " + Assert.Single(lFairyGuy.Data.NextRewardListToCollect).Quantity;
        Assert.True(GameRun.Until(() => Object.FindObjectOfType<FairyGuyRewardData>()?.m_Quantitiy.text == lQuantity, 60));
        Object.FindObjectOfType<FairyGuyPopupController>().OnPlayAdButtonClicked();
        Assert.True(GameRun.Until(() => Object.FindObjectOfType<FairyGuyPopupController>() == null, 120));

        Assert.False(ConventionModule.Instance.IsConventionPaused);
        Assert.False(lFairyGuy.RewardSystem.IsWaitingRewardCollection);
        Assert.Equal(0, lFairyGuy.Data.AdViewCountOnLastDate);
        Assert.IsType<FairyGuyAdState>(lFairyGuy.StateMachine.Graph.CurrentState);
    }

    /// <summary>
    /// Jerry comes onto the floor when the missions unlock (level 2); his hat party (its event)
    /// raises his alert; tapped, the party starts for every attendant (a tap on one now hands it a
    /// hat and throws its reward); when the party's time is up it ends for them and the event
    /// completes. The game loaded again has him on the floor from the start.
    /// </summary>
    [Fact]
    public void JerryArrivesWithTheMissionsAndThrowsHisHatParty()
    {
        GameRun.StartConvention();
        Assert.Null(Crowd.Jerry);
        // Experience as the game grants it, enough for level 2.
        MonoSingleton<InventoryModule>.Instance.AddExperience(TemplateManager.Instance.GetTemplateList<com.garrarel.conman.convention.level.ConventionLevel>().Find(level => level.level == 1).requiredExperienceForLevelUp);
        Assert.True(GameRun.Until(() => Crowd.Jerry != null, 10));
        JerryController lJerry = Crowd.Jerry;
        Vector3 lStart = lJerry.transform.position;
        Assert.True(GameRun.Until(() => lJerry.transform.position != lStart, 60));

        // The party lasts 10 s instead of 120.
        TemplateManager.Instance.GetFirstTemplate<JerryLansingsHatPartyGameEvent>().completionTimeLimit = 10;
        Assert.True(GameRun.Until(() => Crowd.Attendees.Count >= 2 && Crowd.Attendees.All(attendant => attendant.StateMachine.Graph != null), 900));
        GameEvent14 lEvent = Assert.IsType<GameEvent14>(MonoSingleton<GameEventModule>.Instance.LaunchGameEvent(EGameEvent.GameEvent14, false, true));
        bool lCompleted = false;
        lEvent.Completed += aEvent => lCompleted = true;
        Assert.True(GameRun.Until(() => ConventionNotificationManager.Instance.ActiveNotifications.Any(alert => alert.Info.NotificationTarget == lJerry.gameObject), 60));
        AttendantController lAttendant = Crowd.Attendees[0];
        EInputSelectionOrder lOrder = lAttendant.ClickDetector.SelectionOrder;
        TapAlertOn(lJerry.gameObject);
        Assert.True(lEvent.HatPartyIsActive);
        Assert.True(GameRun.Until(() => lAttendant.ClickDetector.SelectionOrder == EInputSelectionOrder.AttendantHatParty, 2));
        Assert.Empty(Object.FindObjectsOfType<Doober>());
        FloorTests.Tap(lAttendant.transform.position);
        Assert.NotEmpty(Object.FindObjectsOfType<Doober>());
        Assert.True(GameRun.Until(() => lCompleted, 600));
        Assert.False(lEvent.HatPartyIsActive);
        Assert.Equal(lOrder, lAttendant.ClickDetector.SelectionOrder);

        GameRun.Restart();
        Assert.NotNull(Crowd.Jerry);
    }

    /// <summary>
    /// Lost and found: Polo, the lost one, comes in first, Marco, who looks for him, after the
    /// event's delay with his alert up; not found in time, both walk out and the event completes.
    /// </summary>
    [Fact]
    public void MarcoAndPoloLeaveWhenPoloIsNotFoundInTime()
    {
        GameRun.StartConvention();
        // The search lasts 10 s instead of 60.
        TemplateManager.Instance.GetFirstTemplate<LostAndFoundGameEvent>().eventDuration = 10;
        GameEvent4 lEvent = Launch<GameEvent4>(EGameEvent.GameEvent4);
        bool lCompleted = false;
        lEvent.Completed += aEvent => lCompleted = true;
        Assert.True(GameRun.Until(() => Object.FindObjectOfType<MarcoPoloTarget>() != null, 10));
        MarcoPoloTarget lPolo = Object.FindObjectOfType<MarcoPoloTarget>();
        Assert.Null(Object.FindObjectOfType<MarcoPoloSearcher>());

        Assert.True(GameRun.Until(() => Object.FindObjectOfType<MarcoPoloSearcher>() != null, 600));
        MarcoPoloSearcher lMarco = Object.FindObjectOfType<MarcoPoloSearcher>();
        Assert.Contains(ConventionNotificationManager.Instance.ActiveNotifications, alert => alert.Info.NotificationTarget == lMarco.gameObject);

        Assert.True(GameRun.Until(() => lCompleted, 600));
        Assert.True(GameRun.Until(() => lMarco == null && lPolo == null, 600));
    }

    /// <summary>
    /// Karen's tip (its event) makes her stop and offer the tip's reward in her bubble.
    /// </summary>
    [Fact]
    public void KarensTipMakesHerOfferItsReward()
    {
        GameRun.StartConvention();
        KarenController lKaren = Crowd.Karen;
        int lTips = 0;
        lKaren.GivingTip += () => lTips++;
        Launch<GameEvent3>(EGameEvent.GameEvent3);

        Assert.Equal(1, lTips);
        Assert.True(GameRun.Until(() => lKaren.StateMachine.Graph.CurrentState is KarenGiveTipState, 3));
        Assert.True(lKaren.GetComponent<RewardSystem>().IsWaitingRewardCollection);
    }
}
