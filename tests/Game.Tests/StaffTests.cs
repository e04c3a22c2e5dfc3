using System;
using BelmeZa;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Staff, their tasks, VIPs and superfans in the running convention, through the game's screens and HUDs.</summary>
public class StaffTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    /// <summary>The screen of that type once shown (screens, popups and HUDs alike) and started.</summary>
    private static T Shown<T>(EScreen aScreen) where T : Component
    {
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(aScreen) != null, 200), aScreen + " is not shown.");
        GameRun.Until(() => false, 2);
        return ConManScreenManager.Instance.GetScreen(aScreen).GetComponent<T>();
    }

    /// <summary>The convention at level 10, where every staff slot is open (experience set through the inventory, as play would raise it).</summary>
    private static void StartAtTopLevel()
    {
        GameRun.StartConvention();
        InventoryModule.Instance.SetExperience(100000);
    }

    /// <summary>The HR hub's staff tab, then the card of that staff type: its detail screen.</summary>
    private static HumanRessourceStaffController OpenStaffDetails(Action<HumanRessourceStaffSelectionView> aOpenTab)
    {
        Shown<InventoryTrayHUDView>(EScreen.HudInventoryTray).ShowHumanRessourceScreenClicked();
        Shown<HumanRessourceView>(EScreen.HumanRessource).OnStaffTabButtonClicked();
        aOpenTab(Shown<HumanRessourceStaffSelectionView>(EScreen.HumanRessourceStaff));
        return Shown<HumanRessourceStaffController>(EScreen.HumanRessourceStaffDetails);
    }

    /// <summary>
    /// A promo member hired and sent on a survey from the staff detail screen: its timer is the
    /// template's 120 s halved by the work-speed buff, and the member is free when it ends; sent
    /// again once the buff is over, the task is rushed for hard currency (the rush of a minute or
    /// more costs 1) and ends at once.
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

        details.AssignTask(ETasks.ConductSurvey);
        Assert.Equal(ETasks.ConductSurvey, (ETasks)staff.TaskSystem.AssignedTask.referenceId);
        Assert.Equal(60f, staff.TaskSystem.SimpleTimer.InitialTime);
        Assert.True(GameRun.Until(() => staff.TaskSystem.AssignedTask == null, 2500));
        Assert.Empty(InventoryModule.Instance.ActiveTaskList);

        BuffModule.Instance.DeactivateBuff(EBuff.StaffWorkSpeed);
        details.AssignTask(ETasks.ConductSurvey);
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
}
