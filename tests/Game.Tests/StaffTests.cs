using System;
using System.Linq;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Staff, their tasks, VIPs and superfans in the running convention, through the game's screens and HUDs.</summary>
public class StaffTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    /// <summary>The screen of that type once shown (screens, popups and HUDs alike) and started.</summary>
    internal static T Shown<T>(EScreen aScreen) where T : Component
    {
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(aScreen) != null, 200), aScreen + " is not shown.");
        GameRun.Until(() => false, 2);
        return ConManScreenManager.Instance.GetScreen(aScreen).GetComponent<T>();
    }

    /// <summary>
    /// The convention at level 10, where every staff slot is open (experience set through the
    /// inventory, as play would raise it), the level-up popups and the special offer that level
    /// brings closed.
    /// </summary>
    internal static void StartAtTopLevel()
    {
        GameRun.StartConvention();
        InventoryModule.Instance.SetExperience(100000);
        BasePopupController popup = null;
        while (GameRun.Until(() => (popup = (BasePopupController)Object.FindObjectOfType<LevelUpPopupController>() ?? Object.FindObjectOfType<SpecialOfferPopupController>()) != null, 200))
        {
            if (popup is LevelUpPopupController levelUp) levelUp.OnCloseButtonClicked();
            else ((SpecialOfferPopupController)popup).OnCloseButtonClicked();
            GameRun.Until(() => popup == null, 60);
        }
    }

    internal static CrowdComponent Crowd { get { return CrowdComponent.Instance; } }

    /// <summary>A booth bought from the tray's tab on a cell, its construction rushed: built.</summary>
    internal static ConventionFloorObject Build(EInventoryTrayTab aTab, int aReferenceId, Vector2 aCell)
    {
        ConventionFloorObject booth = FloorTests.BuildStand(aCell, aReferenceId, aTab);
        Assert.True(GameRun.Until(() => booth.IsBuilt, 30));
        return booth;
    }

    /// <summary>A tap on a task target: the task assignment menu it opens.</summary>
    private static TaskAssigmentMenuHUDController TaskMenuOf(Vector3 aTarget)
    {
        FloorTests.Tap(aTarget);
        return TaskMenu();
    }

    private static TaskAssigmentMenuHUDController TaskMenu()
    {
        Assert.True(GameRun.Until(() => HUDManager.Instance.GetHudScreen(EScreen.HudAssigmentTaskMenu) != null, 30));
        FloorTests.Frames(3);
        return (TaskAssigmentMenuHUDController)HUDManager.Instance.GetHudScreen(EScreen.HudAssigmentTaskMenu);
    }

    /// <summary>
    /// Taps a character once it walks out on the floor (the entrance's safe zone takes the touches
    /// there).
    /// </summary>
    internal static void TapOnTheFloor(GameObject aCharacter)
    {
        Assert.True(GameRun.Until(() => Physics.Raycast(Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(aCharacter.transform.position)), out RaycastHit hit)
            && hit.collider.gameObject == aCharacter, 1500));
        FloorTests.Tap(aCharacter.transform.position);
    }

    /// <summary>Presses the member's button in the menu's list.</summary>
    private static void Pick(TaskAssigmentMenuHUDController aMenu, AbstractStaffController aStaff)
    {
        TaskAssigmentMenuButton button = aMenu.View.m_TaskAssigmentMenuScrollList.GetMetaDataList()
            .Select(m => ((TaskAssigmentMenuItem)m.Target).m_Button).Single(b => b.StaffData == aStaff);
        button.GetComponent<ButtonIgloo>().onClick.Invoke();
        FloorTests.Frames(3);
    }

    private static ETasks TaskOf(AbstractStaffController aStaff)
    {
        return (ETasks)aStaff.TaskSystem.AssignedTask.referenceId;
    }

    /// <summary>The HR hub's staff tab, then the card of that staff type: its detail screen.</summary>
    private static HumanRessourceStaffController OpenStaffDetails(Action<HumanRessourceStaffSelectionView> aOpenTab)
    {
        Shown<InventoryTrayHUDView>(EScreen.HudInventoryTray).ShowHumanRessourceScreenClicked();
        Shown<HumanRessourceView>(EScreen.HumanRessource).OnStaffTabButtonClicked();
        aOpenTab(Shown<HumanRessourceStaffSelectionView>(EScreen.HumanRessourceStaff));
        return Shown<HumanRessourceStaffController>(EScreen.HumanRessourceStaffDetails);
    }

    /// <summary>The staff details' task button labelled with the task's name (the selected member's), clicked.</summary>
    private static void ClickTask(HumanRessourceStaffController aDetails, string aTaskName)
    {
        Button button = null;
        Assert.True(GameRun.Until(() => (button = aDetails.View.m_NotTaskingPanel.GetComponentsInChildren<Button>()
            .SingleOrDefault(b => b.GetComponentInChildren<Text>().text == aTaskName)) != null, 10));
        button.onClick.Invoke();
    }

    /// <summary>
    /// A promo member hired and sent on a survey by its task button on the staff detail screen: the
    /// screen shows its on-task panel, whose time left follows the timer, the template's 120 s halved
    /// by the work-speed buff; the member is free when it ends, and the screen offers its tasks
    /// again; sent again once the buff is over, the task is rushed for hard currency (the rush of a
    /// minute or more costs 1) and ends at once.
    /// </summary>
    [Fact]
    public void TaskRunsOnItsTimerScaledByTheWorkSpeedBuffAndCanBeRushed()
    {
        StartAtTopLevel();
        // The buff a VIP or a collectible grants.
        BuffModule.Instance.ActivateBuff(EBuff.StaffWorkSpeed);
        HumanRessourceStaffController details = OpenStaffDetails(aTabs => aTabs.OnPromoTabClicked());
        details.GetComponent<HumanRessourceStaffView>().OnHireButtonClicked();
        AbstractStaffController staff = Assert.Single(CrowdComponent.Instance.GetPromoStaffList());

        ClickTask(details, "staff_task_01_name");
        Assert.Equal(ETasks.ConductSurvey, (ETasks)staff.TaskSystem.AssignedTask.referenceId);
        Assert.Equal(60f, staff.TaskSystem.SimpleTimer.InitialTime);
        HumanRessourceStaffView view = details.View;
        Assert.True(view.m_OnTaskPanel.activeSelf);
        Assert.False(view.m_NotTaskingPanel.activeSelf);
        string timeLeft = view.m_TaskTimeLeftText.text;
        FloorTests.Frames(300);
        Assert.NotEqual(timeLeft, view.m_TaskTimeLeftText.text);
        Assert.InRange(view.m_TaskTimeLeftGauge.fillAmount, 0.01f, 0.99f);
        Assert.True(GameRun.Until(() => staff.TaskSystem.AssignedTask == null, 2500));
        Assert.Empty(InventoryModule.Instance.ActiveTaskList);
        FloorTests.Frames(1);
        Assert.False(view.m_OnTaskPanel.activeSelf);
        Assert.True(view.m_NotTaskingPanel.activeSelf);

        BuffModule.Instance.DeactivateBuff(EBuff.StaffWorkSpeed);
        ClickTask(details, "staff_task_01_name");
        Assert.Equal(120f, staff.TaskSystem.SimpleTimer.InitialTime);
        int hard = InventoryModule.Instance.HardCurrency.Quantity;
        details.RushTask();
        Assert.Null(staff.TaskSystem.AssignedTask);
        Assert.Equal(hard - 1, InventoryModule.Instance.HardCurrency.Quantity);
    }

    /// <summary>
    /// A task that ends while the game is closed: the next session, an hour later, spawns the
    /// member free and its task done.
    /// </summary>
    [Fact]
    public void TaskEndedWhileTheGameWasClosedCompletesOnTheNextSession()
    {
        StartAtTopLevel();
        int staffId = InventoryModule.Instance.AddPromoStaff();
        CrowdComponent.Instance.GetStaffById(staffId).TryToAssignTask(ETasks.ConductSurvey, null);
        SaveModule.Instance.SaveCurrentState(true);

        GameRun.Restart(aServer => aServer.ClockOffset = TimeSpan.FromHours(1));

        AbstractStaffController staff = Assert.Single(CrowdComponent.Instance.GetPromoStaffList());
        Assert.Equal(staffId, staff.Properties.Id);
        Assert.Null(staff.TaskSystem.AssignedTask);
        Assert.Empty(InventoryModule.Instance.ActiveTaskList);
    }

    /// <summary>
    /// The inventory tray's HR button, the staff tab, the maintenance card, then the hire button: the
    /// member costs 100 and walks on the floor; the type's one slot is then full, and a hire of
    /// another type with too little money shows the missing amount.
    /// </summary>
    [Fact]
    public void HiringFromTheHrScreensChargesAndSpawnsTheMemberOnTheFloor()
    {
        StartAtTopLevel();
        Currency soft = InventoryModule.Instance.SoftCurrency;
        int money = soft.Quantity;

        HumanRessourceStaffView details = OpenStaffDetails(aTabs => aTabs.OnMaintenanceTabClicked()).GetComponent<HumanRessourceStaffView>();
        Assert.True(details.m_HireButton.activeSelf);
        details.OnHireButtonClicked();

        AbstractStaffController staff = Assert.Single(CrowdComponent.Instance.GetMaintenanceStaffList());
        Assert.Same(CrowdComponent.Instance.StaffContainer.transform, staff.transform.parent);
        Assert.Equal(money - 100, soft.Quantity);
        GameRun.Until(() => false, 5);
        Assert.False(details.m_HireButton.activeSelf);
        details.OnHireButtonClicked();
        Assert.Single(CrowdComponent.Instance.GetMaintenanceStaffList());

        details.GetComponent<HumanRessourceStaffController>().NavigateStaffTabs(1);
        soft.SetQuantity(30);
        details.OnHireButtonClicked();
        Assert.Empty(CrowdComponent.Instance.GetSecurityStaffList());
        Assert.Equal(1, PopupManager.Instance.ActivePopupsCount);
    }

    /// <summary>
    /// A garbage bin and toilets bought from the tray. The full bin tapped opens the task menu, whose
    /// hire button hires a maintenance member straight onto emptying it: emptied when the task ends.
    /// The overflowing toilets tapped list that member, picked to unclog them; tapped again while he
    /// runs there, they show the rush (free under a minute), which ends the task at once. Haunted (the
    /// haunted toilets event), they are exorcised by the member picked again.
    /// </summary>
    [Fact]
    public void MaintenanceTasksFromTheTaskMenuEmptyTheBinAndUnclogAndExorciseTheToilets()
    {
        StartAtTopLevel();
        FloorTests.Frames(100);
        ConventionFloorObject bin = Build(EInventoryTrayTab.Trashcans, 10, new Vector2(8, 8));
        ConventionFloorObject toiletsBooth = Build(EInventoryTrayTab.Toilets, 11, new Vector2(8, 14));
        // Attendees fill the bin with their garbage; the test fills it at once.
        GarbageBin garbageBin = bin.GetComponent<GarbageBin>();
        garbageBin.SetLitterQuantity(garbageBin.LitterCapacity);

        TaskMenuOf(FloorTests.Floor(bin.GridPosition)).View.OnHireButtonClicked();
        AbstractStaffController staff = Assert.Single(Crowd.GetMaintenanceStaffList());
        Assert.Equal(ETasks.EmptyGarbageBinLevel1, TaskOf(staff));
        Assert.True(GameRun.Until(() => staff.TaskSystem.AssignedTask == null, 1200));
        Assert.Equal(0, garbageBin.LitterQuantity);
        Assert.False(garbageBin.RequireMaintenance);

        // Visits overflow the toilets by chance; the test overflows them at once.
        ToiletController toilets = toiletsBooth.GetComponent<ToiletController>();
        toilets.OverFlow();
        Pick(TaskMenuOf(FloorTests.Floor(toiletsBooth.GridPosition)), staff);
        Assert.Equal(ETasks.CleaningToiletLevel1, TaskOf(staff));
        FloorTests.Tap(FloorTests.Floor(toiletsBooth.GridPosition));
        TaskTargetInteractionHUDView rush = Shown<TaskTargetInteractionHUDView>(EScreen.HudStaffInteraction);
        rush.RushTaskButton.onClick.Invoke();
        rush.ConfirmationRushTaskButton.onClick.Invoke();
        Assert.Null(staff.TaskSystem.AssignedTask);
        Assert.False(toilets.IsToiletOverflowing);

        GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent6, false, true);
        Assert.True(GameRun.Until(() => toilets.IsFlushtergeistIn, 10));
        Pick(TaskMenuOf(FloorTests.Floor(toiletsBooth.GridPosition)), staff);
        Assert.Equal(ETasks.ExorciseFlushtergeist, TaskOf(staff));
        Assert.True(GameRun.Until(() => !toilets.IsFlushtergeistIn, 1200));
    }

    /// <summary>
    /// The sick guy's vomit and a troublemaker, each tapped for the task menu (the vomit's first tap plays
    /// the sick guy's start dialog, which puts his medicine out): the maintenance member picked cleans the
    /// puddle, which goes; the security member picked chases the troublemaker, who is arrested and leaves
    /// the convention.
    /// </summary>
    [Fact]
    public void VomitAndTroublemakerAreClearedByTheMembersPickedInTheTaskMenu()
    {
        StartAtTopLevel();
        AbstractStaffController janitor = Crowd.GetStaffById(InventoryModule.Instance.AddMaintenanceStaff());
        AbstractStaffController guard = Crowd.GetStaffById(InventoryModule.Instance.AddSecurityStaff());
        var sickGuy = (GameEvent5)GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent5, false, true);
        Assert.True(GameRun.Until(() => Object.FindObjectOfType<VomitController>() != null, 900));
        VomitController vomit = Object.FindObjectOfType<VomitController>();
        FloorTests.Tap(vomit.transform.position);
        Assert.True(DialogModule.Instance.IsDialogActive);
        TutorialTests.TapDialog();
        TutorialTests.TapDialog();
        Assert.True(sickGuy.IsSpawningMedicine);
        Pick(TaskMenuOf(vomit.transform.position), janitor);
        Assert.Equal(ETasks.CleaningVomit, TaskOf(janitor));
        Assert.True(GameRun.Until(() => vomit == null, 900));
        Assert.Null(janitor.TaskSystem.AssignedTask);

        var troubleMakerEvent = (GameEvent2)GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent2, false, true);
        Assert.True(GameRun.Until(() => troubleMakerEvent.TroubleMaker != null, 10));
        TroubleMakerController troubleMaker = troubleMakerEvent.TroubleMaker;
        TapOnTheFloor(troubleMaker.gameObject);
        Pick(TaskMenu(), guard);
        Assert.Equal(ETasks.ChaseAttendant, TaskOf(guard));
        Assert.True(GameRun.Until(() => guard.TaskSystem.AssignedTask == null, 900));
        Assert.True(troubleMaker.IsArrested);
        Assert.True(GameRun.Until(() => !Crowd.TroubleMakerList.Contains(troubleMaker), 900));
    }

    /// <summary>
    /// A promo member sent on the sci-fi fan bus by its task button on the staff screen: when the
    /// task ends the bus sets off, and its passengers arrive as sci-fi fans.
    /// </summary>
    [Fact]
    public void FanBusBringsFansOfItsThemeWhenTheTaskEnds()
    {
        StartAtTopLevel();
        HumanRessourceStaffController details = OpenStaffDetails(aTabs => aTabs.OnPromoTabClicked());
        details.GetComponent<HumanRessourceStaffView>().OnHireButtonClicked();
        AbstractStaffController staff = Assert.Single(Crowd.GetPromoStaffList());
        int fans = 0;
        Crowd.FanAppeared += () => fans++;

        ClickTask(details, "staff_task_05_name");
        Assert.Equal(ETasks.FanBusScifi, TaskOf(staff));
        Assert.True(GameRun.Until(() => fans == 5, 2100));
        Assert.Null(staff.TaskSystem.AssignedTask);
        Assert.Equal(5, Crowd.Attendees.Count(a => a.m_ForcedFan && a.m_ForcedThemeFan == EBoothTheme.SciFi));
    }

    /// <summary>
    /// The HR hub's badges count what waits: the open staff jobs (one of each type at level 10, one
    /// filled: 2), the built VIP booths without a VIP (1) and the superfan news (one unlocked: 1).
    /// Opening the hub clears the news: opened again, it shows no superfan badge.
    /// </summary>
    [Fact]
    public void HrHubBadgesCountOpenJobsFreeVipBoothsAndSuperfanNews()
    {
        StartAtTopLevel();
        FloorTests.Frames(100);
        Build(EInventoryTrayTab.Vip, 20, new Vector2(8, 8));
        // A member hired earlier (as the hiring test does through the screens), tokens from a con bag.
        InventoryModule.Instance.AddMaintenanceStaff();
        SuperfanModule.Instance.AddToken(ESuperfan.LordOfTheSeth, 2);
        Shown<SuperfanUnlockController>(EScreen.PopupSuperfanUnlock).OnCloseButtonClicked();

        Shown<InventoryTrayHUDView>(EScreen.HudInventoryTray).ShowHumanRessourceScreenClicked();
        HumanRessourceView hub = Shown<HumanRessourceView>(EScreen.HumanRessource);
        Assert.Equal("2", hub.m_StaffAvailableText.text);
        Assert.True(hub.m_VipNotifContainer.activeSelf);
        Assert.Equal("1", hub.m_VipAvailableText.text);
        Assert.True(hub.m_SuperfanNotifContainer.activeSelf);
        Assert.Equal("1", hub.m_SuperfanAvailableText.text);

        hub.OnBackButtonClicked();
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.HumanRessource) == null, 100));
        Shown<InventoryTrayHUDView>(EScreen.HudInventoryTray).ShowHumanRessourceScreenClicked();
        hub = Shown<HumanRessourceView>(EScreen.HumanRessource);
        Assert.True(hub.m_StaffNotifContainer.activeSelf);
        Assert.False(hub.m_SuperfanNotifContainer.activeSelf);
    }
}
