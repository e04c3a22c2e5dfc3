using System;
using System.Linq;
using BelmeZa;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// VIPs in the running convention: hired from the HR menu's VIP tab for a VIP booth bought from the
/// tray (level 4 allows one), selling at the booth during their contract and paying out when it ends.
/// </summary>
public class VipTests : IDisposable
{
    private const int VipBooth = 20;

    public void Dispose() { GameRun.Stop(); }

    /// <summary>The convention at level 10 with a VIP booth built at cell 8,8, and the HR menu's VIP tab open.</summary>
    internal static VipBoothController StartWithVipBooth(out HumanRessourceVipController aVipTab)
    {
        StaffTests.StartAtTopLevel();
        FloorTests.Frames(100);
        var booth = StaffTests.Build(EInventoryTrayTab.Vip, VipBooth, new Vector2(8, 8)).GetComponent<VipBoothController>();
        StaffTests.Shown<InventoryTrayHUDView>(EScreen.HudInventoryTray).ShowHumanRessourceScreenClicked();
        StaffTests.Shown<HumanRessourceView>(EScreen.HumanRessource).OnVIPsStaffTabButtonClicked();
        aVipTab = StaffTests.Shown<HumanRessourceVipController>(EScreen.HumanRessourceVip);
        return booth;
    }

    /// <summary>A soft currency doober of at least that amount lies on the floor (thrown out one after the other).</summary>
    private static bool PaidOut(int aAmount)
    {
        return Object.FindObjectsOfType<Doober>().Any(d => d.SaveData.Type == (byte)EDooberType.SoftCurrency && d.SaveData.Quantity >= aAmount);
    }

    /// <summary>
    /// A VIP hired from the VIP tab for its 5 hard currency sits at the free VIP booth, which sells
    /// at the VIP's price (20) to the attendants who come for an autograph; another VIP finds no
    /// free booth and is not hired. When the contract ends (made 8 s long) the VIP leaves and the
    /// booth pays out its sales.
    /// </summary>
    [Fact]
    public void HiredVipSellsAtItsBoothAndTheSalesArePaidOutWhenTheContractEnds()
    {
        VipBoothController booth = StartWithVipBooth(out HumanRessourceVipController vipTab);
        Currency hard = InventoryModule.Instance.HardCurrency;
        int money = hard.Quantity;
        // The contract (600 s of the server clock) made 8 s long.
        VipModule.Instance.GetVipTemplate(EVip.BrandaWhite).contractDuration = 8;

        vipTab.HireVip((int)EVip.BrandaWhite);
        Assert.True(GameRun.Until(() => booth.VIPSystem.AssignedVIP != null, 60));
        Assert.Equal(EVip.BrandaWhite, booth.VIPSystem.AssignedVIP.ReferenceIdentifier);
        Assert.Equal(money - 5, hard.Quantity);
        Assert.Equal(20, booth.Merchand.UnitPrice);
        vipTab.HireVip((int)EVip.TiffanyGiselle);
        Assert.Null(VipModule.Instance.GetVipController(EVip.TiffanyGiselle));
        Assert.Equal(money - 5, hard.Quantity);

        Assert.True(GameRun.Until(() => booth.SaveData.TotalSales > 0, 1500));
        int bank = 0;
        Assert.True(GameRun.Until(() => (bank = booth.VIPSystem.AssignedVIP != null ? booth.Merchand.Bank : bank) > 0 && booth.VIPSystem.AssignedVIP == null, 4000));
        Assert.Equal(0, VipModule.Instance.ActiveVipsCount);
        // Paid out at once: the bank (and the VIP's loot) as soft currency doobers at the booth.
        Assert.True(GameRun.Until(() => PaidOut(bank), 60));
        Assert.Equal(0, booth.Merchand.Bank);
    }

    /// <summary>
    /// A VIP whose contract ends while the game is closed: the next session, an hour later, the VIP
    /// is gone and its booth pays out the sales of the contract's time after the last save (one a
    /// minute at the VIP's price) with those it had.
    /// </summary>
    [Fact]
    public void VipContractEndedWhileTheGameWasClosedPaysItsOfflineSales()
    {
        VipBoothController booth = StartWithVipBooth(out HumanRessourceVipController vipTab);
        vipTab.HireVip((int)EVip.BrandaWhite);
        Assert.True(GameRun.Until(() => booth.VIPSystem.AssignedVIP != null, 60));
        SaveModule.Instance.SaveCurrentState(true);
        GenericSaveState save = SaveModule.Instance.ActiveSaveState;
        int sales = save.BoothList.Single(b => b.ReferenceIdentifier == VipBooth).TotalSales
            + (int)((save.ActiveVipList[0].ExpirationTimestamp - save.LastSaveTimestamp) / 1000) / 60;

        GameRun.Restart(aServer => aServer.ClockOffset = TimeSpan.FromHours(1));

        Assert.Equal(0, VipModule.Instance.ActiveVipsCount);
        Assert.Null(VipModule.Instance.GetVipController(EVip.BrandaWhite));
        booth = (VipBoothController)StaffTests.Crowd.ConventionComponent.Booths.Single(b => b.Template.referenceId == VipBooth);
        Assert.True(GameRun.Until(() => PaidOut(sales * 20), 60));
        Assert.Equal(0, booth.Merchand.Bank);
    }
}
