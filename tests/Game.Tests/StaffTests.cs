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

        Shown<InventoryTrayHUDView>(EScreen.HudInventoryTray).ShowHumanRessourceScreenClicked();
        Shown<HumanRessourceView>(EScreen.HumanRessource).OnStaffTabButtonClicked();
        Shown<HumanRessourceStaffSelectionView>(EScreen.HumanRessourceStaff).OnMaintenanceTabClicked();
        HumanRessourceStaffView details = Shown<HumanRessourceStaffView>(EScreen.HumanRessourceStaffDetails);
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
