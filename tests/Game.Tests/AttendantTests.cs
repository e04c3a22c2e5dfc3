using System;
using System.Collections.Generic;
using System.Linq;
using allalor.conman.ai;
using com.garrarel.conman.convention.attendee;
using Snowstorm.Serialization.Json;
using BelmeZa;
using GameEnums;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Attendants in the running convention (GameRun.StartConvention): their behaviour graph, the
/// crowd that lets them in, their visits and needs.
/// </summary>
public class AttendantTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    private static CrowdComponent Crowd { get { return CrowdComponent.Instance; } }

    private static State StateOf(AttendantController aAttendant)
    {
        return aAttendant.StateMachine.Graph?.CurrentState;
    }

    /// <summary>The first attendant the flow lets in (one every few seconds at the new game's hype).</summary>
    private static AttendantController FirstAttendant()
    {
        Assert.True(GameRun.Until(() => Crowd.Attendees.Count > 0 && Crowd.Attendees[0].StateMachine.Graph != null, 600));
        return Crowd.Attendees[0];
    }

    /// <summary>
    /// An attendant starts in the enter state, walking to the entrance door; arrived, it leaves that
    /// state for looking around, and breaks off for food as soon as it is hungry.
    /// </summary>
    [Fact]
    public void AnAttendantWalksInThenLooksAroundAndBreaksOffWhenHungry()
    {
        GameRun.StartConvention();
        AttendantController lAttendant = FirstAttendant();

        Assert.IsType<AttendeeEnterConventionState>(StateOf(lAttendant));
        Assert.NotNull(lAttendant.Properties.Character);
        Assert.True(GameRun.Until(() => StateOf(lAttendant) is AttendantFindInterestState, 900));
        Assert.True(lAttendant.StateSystem.HasStatus(EStatus.ArrivedAtConvention));
        Assert.True(Vector3.Distance(lAttendant.transform.position, ConventionEditorModule.Instance.EntranceDoorPosition) < 2f);

        // The tutorial's own hook makes it hungry at once.
        lAttendant.BodyMonitor.ForceHungry();
        Assert.True(GameRun.Until(() => StateOf(lAttendant) is AttendantFindFoodState, 3));
    }

    /// <summary>AND, OR, NOT and XOR over two status conditions of a running attendant.</summary>
    [Fact]
    public void CompositeDependenciesCombineTheirConditions()
    {
        GameRun.StartConvention();
        AttendantController lAttendant = FirstAttendant();
        var lHungry = new AttendantHasStatusDependency(EStatus.Hungry);
        var lBroke = new AttendantHasStatusDependency(EStatus.Broke);
        var lAnd = new ST_AND_Dependency(lHungry, lBroke);
        var lOr = new ST_OR_Dependency(new List<StateTransitionDependency> { lHungry, lBroke });
        var lNot = new ST_NOT_Dependency(lHungry);
        var lXor = new ST_XOR_Dependency { Dependency1 = lHungry, Dependency2 = lBroke };
        foreach (StateTransitionDependency lDependency in new StateTransitionDependency[] { lAnd, lOr, lNot, lXor })
            lDependency.Initialize(lAttendant.StateMachine.Graph);

        Assert.Equal(new[] { false, false, true, false }, new[] { lAnd.Verify(), lOr.Verify(), lNot.Verify(), lXor.Verify() });
        lAttendant.StateSystem.AddStatus(EStatus.Hungry);
        Assert.Equal(new[] { false, true, false, true }, new[] { lAnd.Verify(), lOr.Verify(), lNot.Verify(), lXor.Verify() });
        lAttendant.StateSystem.AddStatus(EStatus.Broke);
        Assert.Equal(new[] { true, true, false, false }, new[] { lAnd.Verify(), lOr.Verify(), lNot.Verify(), lXor.Verify() });
    }

    /// <summary>
    /// The flow lets attendants in every spawnInterval seconds of its hype tier (6 s under 50 hype,
    /// 3 s from 150).
    /// </summary>
    [Fact]
    public void TheFlowLetsAttendantsInAtTheHypeTiersInterval()
    {
        GameRun.StartConvention();
        ConventionModule lConvention = ConventionModule.Instance;
        List<AttendeesFlow> lTiers = lConvention.Configuration.attendeesFlowList;
        lTiers.ForEach(tier => tier.groupSpawnPercentage = 0);

        Assert.Equal(6f, SecondsBetweenTwoArrivals(10), 1);
        Assert.Equal(3f, SecondsBetweenTwoArrivals(lConvention.MaximumHype - 1), 1);
    }

    private static float SecondsBetweenTwoArrivals(float aHype)
    {
        ConventionModule.Instance.Hype = aHype;
        int lCount = Crowd.Attendees.Count;
        Assert.True(GameRun.Until(() => Crowd.Attendees.Count > lCount, 400));
        float lStart = Time.time;
        Assert.True(GameRun.Until(() => Crowd.Attendees.Count > lCount + 1, 400));
        return Time.time - lStart;
    }

    /// <summary>
    /// A group comes in with a leader; each new destination the leader takes while wandering is
    /// handed to its free followers, who walk to their spot around it.
    /// </summary>
    [Fact]
    public void AGroupsFollowersWalkWhereItsLeaderGoes()
    {
        GameRun.StartConvention();
        ConventionModule.Instance.Configuration.attendeesFlowList.ForEach(tier => { tier.groupSpawnPercentage = 100; tier.minimumGroupMembers = 3; tier.maximumGroupMembers = 3; });
        Assert.True(GameRun.Until(() => Crowd.Attendees.Count >= 3, 600));
        AttendantGroup lGroup = Crowd.Attendees[0].GetComponent<GroupMember>().Group as AttendantGroup;
        Assert.Equal(3, lGroup.MemberList.Count);
        AttendantController lLeader = lGroup.MemberList.Single(member => member.IsLeader).GetComponent<AttendantController>();
        AttendantController[] lFollowers = lGroup.MemberList.Where(member => !member.IsLeader).Select(member => member.GetComponent<AttendantController>()).ToArray();

        Assert.True(GameRun.Until(() => lGroup.MemberList.All(member => member.GetComponent<AttendantController>().StateMachine.Graph != null), 3));
        Assert.True(GameRun.Until(() => StateOf(lLeader) is AttendantFindInterestState && lFollowers.All(f => StateOf(f) is AttendantFindInterestState), 900));
        Vector3 lLeaderDestination = lLeader.ConventionMover.TargetDestination;
        Assert.True(GameRun.Until(() => lLeader.ConventionMover.TargetDestination != lLeaderDestination, 900));
        GameRun.Until(() => false, 2);
        foreach (AttendantController lFollower in lFollowers.Where(f => StateOf(f) is AttendantFindInterestState))
            Assert.True(Vector3.Distance(lFollower.ConventionMover.TargetDestination, lLeader.ConventionMover.TargetDestination) <= lFollower.GetComponent<GroupMember>().FollowerSpreadRadius + 0.01f);
    }

    /// <summary>
    /// A level-2 game's crowd grows up to its maximum, the configuration's initial 10 and the level's
    /// addition of 5, and no further; full (at 90 percent of it), the convention's account tweets so.
    /// </summary>
    [Fact]
    public void TheCrowdStopsAtTheLevelsMaximumAndTheFullConventionIsTweeted()
    {
        RestartWithSave(aState => aState.UserLevel = 2);
        int lMost = 0;
        GameRun.Until(() => (lMost = Math.Max(lMost, Crowd.Attendees.Count)) < 0, 3000);

        Assert.Equal(15, lMost);
        Assert.Equal("tweet_08_message", Assert.Single(TweetModule.Instance.CurrentTweetList).Message);
    }

    /// <summary>
    /// A saved game of a level-2 player (booths sell from level 2, UnlockConfiguration) with a booth of
    /// the templates built on the floor beside the starter booth: the
    /// running game's slot with the booth added, written back (SaveModule.InjectSaveState) and loaded
    /// by a restart, as a player's saved game is; returns the booth as the convention set it up.
    /// </summary>
    internal static BoothController RestartWithBooth(int aReferenceId, int aGridX, int aGridZ)
    {
        return RestartWithBooths((aReferenceId, aGridX, aGridZ))[0];
    }

    /// <summary>RestartWithBooth for several booths, returned in the order given.</summary>
    internal static BoothController[] RestartWithBooths(params (int ReferenceId, int GridX, int GridZ)[] aBooths)
    {
        RestartWithSave(aState =>
        {
            aState.UserLevel = 2;
            foreach (var lBooth in aBooths)
                aState.BoothList.Add(new BoothData { UniqueId = SaveUtil.GetUniqueId(), ReferenceIdentifier = lBooth.ReferenceId, GridX = (byte)lBooth.GridX, GridZ = (byte)lBooth.GridZ, IsBuilt = true, NormalizedHealth = 1 });
        });
        return aBooths.Select(booth => Crowd.ConventionComponent.Booths.Single(b => b.Template.referenceId == booth.ReferenceId)).ToArray();
    }

    /// <summary>
    /// A player's saved game: the running game's slot changed by aChange, written back
    /// (SaveModule.InjectSaveState) and loaded by a restart.
    /// </summary>
    internal static void RestartWithSave(Action<GenericSaveState> aChange)
    {
        GameRun.StartConvention();
        SaveModule lSave = MonoSingleton<SaveModule>.Instance;
        lSave.SaveCurrentState(true);
        GenericSaveState lState = lSave.ActiveSaveState;
        aChange(lState);
        lSave.InjectSaveState(0, Json.ToJson(lState, false, true));
        GameRun.Restart();
    }

    private const int ComicStand = 1, HotDogStand = 2, GarbageBinBooth = 10, Toilets = 11, PottedPlant = 30;

    /// <summary>
    /// An attendant with money for one purchase (the wallet formulas set to the comic stand's
    /// price; needs held off) picks the stand of its interest (exhibitors), walks to it, buys (its
    /// wallet pays, the booth counts the sale), and broke, walks out of the convention.
    /// </summary>
    [Fact]
    public void AnAttendantBuysAtTheBoothOfItsInterestThenLeavesBroke()
    {
        BoothController lStand = RestartWithBooth(ComicStand, 10, 10);
        var lConfiguration = ConventionModule.Instance.AttendeesConfiguration;
        lConfiguration.walletMinimumFormula = lConfiguration.walletMaximumFormula = lStand.Merchand.UnitPrice.ToString();
        lConfiguration.hungerIncreasePerSecond = lConfiguration.bladderIncreasePerSecond = 0;
        AttendantController lAttendant = FirstAttendant();
        bool lLeft = false;
        lAttendant.AttendantLeftConvention += aAttendant => lLeft = true;

        Assert.True(GameRun.Until(() => lAttendant.Visitor.VisitingBooth == lStand, 1500));
        Assert.Contains(lAttendant.Properties.FanThemeList, theme => theme.Theme == lStand.BoothTheme);
        int lSales = lStand.SaveData.TotalSales;
        Assert.True(GameRun.Until(() => lAttendant.Wallet.m_Currency == 0, 900));
        // Its sale, and maybe another attendant's in the same frame.
        Assert.True(lStand.SaveData.TotalSales > lSales);
        Assert.True(GameRun.Until(() => lAttendant.StateSystem.HasStatus(EStatus.Broke), 3));
        Assert.True(GameRun.Until(() => lLeft, 1500));
        Assert.True(lAttendant == null);
    }

    /// <summary>
    /// Hungry, an attendant goes to the food stand and eats there (hunger reset, a meal sold);
    /// needing the toilet, it goes to the toilets and comes out relieved (the toilets count the visit).
    /// </summary>
    [Fact]
    public void HungerAndBladderLeadToTheFoodStandAndTheToilets()
    {
        BoothController[] lBooths = RestartWithBooths((HotDogStand, 10, 10), (Toilets, 20, 10));
        BoothController lFood = lBooths[0];
        ToiletController lToilets = (ToiletController)lBooths[1];
        AttendantController lAttendant = FirstAttendant();
        Assert.True(GameRun.Until(() => StateOf(lAttendant) is AttendantFindInterestState, 900));

        // The tutorial's own hooks raise its needs at once.
        lAttendant.BodyMonitor.ForceHungry();
        Assert.True(GameRun.Until(() => StateOf(lAttendant) is AttendantSatisfyHungerState, 10));
        Assert.Same(lFood, lAttendant.Visitor.VisitingBooth);
        int lSales = lFood.SaveData.TotalSales;
        Assert.True(GameRun.Until(() => StateOf(lAttendant) is AttendantFindInterestState, 900));
        Assert.Equal(1, lAttendant.Visitor.mEatenMealCount);
        Assert.True(lFood.SaveData.TotalSales > lSales);
        Assert.False(lAttendant.BodyMonitor.IsHungry);

        lAttendant.BodyMonitor.ForceBladderCritical();
        Assert.True(GameRun.Until(() => StateOf(lAttendant) is AttendantEmptyBladderState, 10));
        Assert.Same(lToilets, lAttendant.Visitor.VisitingBooth);
        double lVisits = lToilets.CurrentVisitCount;
        Assert.True(GameRun.Until(() => StateOf(lAttendant) is AttendantFindInterestState, 900));
        Assert.False(lAttendant.BodyMonitor.IsBladderCritical);
        Assert.True(lToilets.CurrentVisitCount > lVisits);
    }

    /// <summary>
    /// Attendants looking around never head for a decoration (it sells nothing and takes no visitor), and
    /// six attendants needing the toilets at once are sent there as places free up: none is turned away at
    /// the door with its visit cleared.
    /// </summary>
    [Fact]
    public void AttendantsAreSentNeitherToADecorationNorToAFullToilet()
    {
        BoothController[] lBooths = RestartWithBooths((Toilets, 20, 10), (PottedPlant, 14, 16));
        bool lAtPlant = false, lTurnedAway = false;
        Assert.True(GameRun.Until(() =>
        {
            lAtPlant |= Crowd.Attendees.Any(attendant => attendant.Visitor.VisitingBooth == lBooths[1]);
            return Crowd.Attendees.Count(attendant => StateOf(attendant) is AttendantFindInterestState) >= 6;
        }, 3000));

        Crowd.Attendees.ForEach(attendant => attendant.BodyMonitor.ForceBladderCritical());
        GameRun.Until(() => lTurnedAway |= Crowd.Attendees.Any(attendant => StateOf(attendant) is AttendantEmptyBladderState && attendant.Visitor.VisitingBooth == null), 300);
        Assert.False(lAtPlant);
        Assert.False(lTurnedAway);
    }

    /// <summary>
    /// The attendants' litter fills the garbage bin beside the stand they visit (its maintenance is
    /// called for); near the full bin they smell its odour and leave annoyed, and the critters that
    /// crawl out of it make them panic.
    /// </summary>
    [Fact]
    public void LitterFillsTheBinWhoseOdourAndCrittersDriveAttendantsOut()
    {
        GarbageBin lBin = (GarbageBin)RestartWithBooths((ComicStand, 10, 10), (GarbageBinBooth, 14, 10))[1];
        // Attendants litter every second instead of every ten.
        ConventionModule.Instance.AttendeesConfiguration.litterIncreaseInterval = 1;

        Assert.True(GameRun.Until(() => lBin.IsFull, 1800));
        Assert.True(lBin.RequireMaintenance);
        Assert.True(GameRun.Until(() => Crowd.Attendees.Any(attendant => attendant.StateSystem.HasStatus(EStatus.Annoyed) && attendant.IsLeavingConvention), 1800));

        // The tutorial's hook lets the critters out without their two-minute wait.
        lBin.ForceSpawnCritters();
        Assert.True(GameRun.Until(() => Object.FindObjectsOfType<CritterController>().Length > 0, 60));
        // Critters live 30 s, wandering at random; those gone before an attendant comes by are let
        // out again.
        Assert.True(GameRun.Until(() =>
        {
            if (Object.FindObjectsOfType<CritterController>().Length == 0) lBin.ForceSpawnCritters();
            return Crowd.Attendees.Any(attendant => attendant.StateSystem.HasStatus(EStatus.Panic) && attendant.IsLeavingConvention);
        }, 5400));
    }

    /// <summary>
    /// Fever mode (started as the starter booth's fever button does) draws the attendants around
    /// the starter booth to cheer near it; when it ends they go back to looking around.
    /// </summary>
    [Fact]
    public void FeverModeDrawsTheAttendantsNearTheStarterBoothUntilItEnds()
    {
        BoothController lStand = RestartWithBooth(ComicStand, 14, 17);
        WrayBoothController lStarter = ConventionEditorModule.Instance.WrayBooth;
        Assert.True(GameRun.Until(() => Crowd.Attendees.Any(attendant => attendant.Visitor.VisitingBooth == lStand
            && Vector3.Distance(attendant.transform.position, lStarter.transform.position) < lStarter.InterestRadius), 1800));

        FeverModeActivator lActivator = MonoSingleton<BuffModule>.Instance.WrayBoothFeverModeActivator;
        lActivator.SetReady();
        lActivator.ActivateFeverMode();
        Assert.True(MonoSingleton<BuffModule>.Instance.FeverModeController.IsFeverModeActive);
        Assert.True(GameRun.Until(() => Crowd.Attendees.Any(attendant => StateOf(attendant) is AttendantFeverModeState), 10));
        AttendantController lFan = Crowd.Attendees.First(attendant => StateOf(attendant) is AttendantFeverModeState);
        Assert.True(lFan.StateSystem.HasStatus(EStatus.Fever));
        Assert.True(GameRun.Until(() => Vector3.Distance(lFan.transform.position, lStarter.transform.position) <= 7f, 300));

        Assert.True(GameRun.Until(() => !MonoSingleton<BuffModule>.Instance.FeverModeController.IsFeverModeActive, 1200));
        // The fever's rewards may level the player up: the player closes the level-up popup, which pauses the convention.
        if (Object.FindObjectOfType<LevelUpPopupController>() is LevelUpPopupController lLevelUp) lLevelUp.OnCloseButtonClicked();
        Assert.True(GameRun.Until(() => !(StateOf(lFan) is AttendantFeverModeState), 300));
        Assert.False(lFan.StateSystem.HasStatus(EStatus.Fever));
    }

    /// <summary>
    /// An attendant visiting a stand near the starter booth is drawn off by fever mode: the stand is
    /// told once that it left.
    /// </summary>
    [Fact]
    public void AnAttendantDrawnOffAVisitByFeverModeLeavesTheStandOnce()
    {
        BoothController lStand = RestartWithBooth(ComicStand, 14, 17);
        WrayBoothController lStarter = ConventionEditorModule.Instance.WrayBooth;
        AttendantController lFan = null;
        Assert.True(GameRun.Until(() => (lFan = Crowd.Attendees.FirstOrDefault(attendant => StateOf(attendant) is AttendantVisitingPointOfInterestState && attendant.Visitor.VisitingBooth == lStand
            && Vector3.Distance(attendant.transform.position, lStarter.transform.position) < lStarter.InterestRadius)) != null, 1800));
        int lLeft = 0;
        lStand.VisitorsSystem.VisitorRemoved += aVisitor => lLeft += aVisitor == lFan.Visitor ? 1 : 0;

        FeverModeActivator lActivator = MonoSingleton<BuffModule>.Instance.WrayBoothFeverModeActivator;
        lActivator.SetReady();
        lActivator.ActivateFeverMode();
        Assert.True(GameRun.Until(() => StateOf(lFan) is AttendantFeverModeState, 10));
        Assert.Equal(1, lLeft);
    }

    /// <summary>
    /// The surprise guest (his event launched as the random draw and the cheat console launch it)
    /// pulses around him: attendants nearby stop to take his picture, which the event counts, once
    /// each, then go back to looking around.
    /// </summary>
    [Fact]
    public void AttendantsNearTheSurpriseGuestTakeHisPictureOnceThenGoOn()
    {
        GameRun.StartConvention();
        Assert.True(GameRun.Until(() => Crowd.Attendees.Count >= 3, 900));
        GameEvent7 lEvent = (GameEvent7)MonoSingleton<GameEventModule>.Instance.LaunchGameEvent(EGameEvent.GameEvent7, false, true);

        Assert.True(GameRun.Until(() => Crowd.Attendees.Any(attendant => attendant.StateSystem.HasStatus(EStatus.TakenPictureOfSurpriseVip)), 1800));
        AttendantController lFan = Crowd.Attendees.First(attendant => attendant.StateSystem.HasStatus(EStatus.TakenPictureOfSurpriseVip));
        Assert.True(((SurpriseVipData)lEvent.ToSaveData()).PictureTaken > 0);
        Assert.True(GameRun.Until(() => StateOf(lFan) is AttendantFindInterestState, 300));
        lFan.HandleSurpriseVipPulse(lEvent.SurpriseVip);
        Assert.IsType<AttendantFindInterestState>(StateOf(lFan));
    }

    /// <summary>
    /// Attendants who come for the VIP's autograph line up at the VIP booth's queue spots, front to
    /// back; the one at the head, once standing at its spot, is let into the booth and buys.
    /// </summary>
    [Fact]
    public void AttendantsQueueAtTheVipBoothAndTheHeadIsLetInToBuy()
    {
        VipBoothController booth = VipTests.StartWithVipBooth(out HumanRessourceVipController vipTab);
        vipTab.HireVip((int)EVip.BrandaWhite);
        QueueSpot[] spots = booth.QueueController.QueueSpotArray;
        Visitor head = null;
        Assert.True(GameRun.Until(() => (head = spots[0].Visitor) != null, 1500));
        Assert.Equal(spots[0].transform, head.QueuePosition);
        int sales = booth.SaveData.TotalSales;

        Assert.True(GameRun.Until(() => booth.VisitorsSystem.VisitorList.Contains(head), 600));
        Assert.NotSame(head, spots[0].Visitor);
        Assert.False(head.IsInQueue);
        Assert.True(GameRun.Until(() => booth.SaveData.TotalSales > sales, 600));
    }
}
