using System;
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>
/// Superfans in the running convention: their tokens, their description HUD on the floor, their
/// health and the HR menu's superfan tab.
/// </summary>
public class SuperfanTests : IDisposable
{
    public void Dispose() { GameRun.Stop(); }

    /// <summary>Superfan tokens (a con bag's reward) for the first superfan.</summary>
    private static void AddTokens(int aCount)
    {
        SuperfanModule.Instance.AddToken(ESuperfan.LordOfTheSeth, aCount);
    }

    /// <summary>
    /// Two tokens unlock the first superfan through its unlock popup; three more rank it up through
    /// the rank-up popup, to the rank's 150 health.
    /// </summary>
    [Fact]
    public void TokensUnlockASuperfanAndRankItUpThroughTheirPopups()
    {
        StaffTests.StartAtTopLevel();
        Superfan superfan = SuperfanModule.Instance.GetSuperfan(ESuperfan.LordOfTheSeth);

        AddTokens(2);
        StaffTests.Shown<SuperfanUnlockController>(EScreen.PopupSuperfanUnlock).OnCloseButtonClicked();
        Assert.True(GameRun.Until(() => superfan.Progression.IsUnlocked, 50));
        Assert.True(GameRun.Until(() => SuperfanModule.Instance.GetSuperfanController(superfan) != null, 100));
        AddTokens(3);
        StaffTests.Shown<SuperfanRankUpController>(EScreen.PopupSuperfanRankUp).OnCloseButtonClicked();
        Assert.True(GameRun.Until(() => superfan.Progression.Rank == 1, 50));
        Assert.Equal(150, superfan.Health.MaxHealth);
    }

    /// <summary>
    /// The unlocked superfan tapped on the floor shows its description HUD. Knocked down to 1
    /// health (as a lost combat leaves it), it is healed from the HUD for the hard currency its
    /// regeneration time costs; short of it, the heal shows the missing amount and heals nothing.
    /// The HUD's details button opens the HR menu's superfan tab on that superfan.
    /// </summary>
    [Fact]
    public void SuperfanOnTheFloorIsHealedFromItsDescriptionHudAndShownInTheHrTab()
    {
        StaffTests.StartAtTopLevel();
        Superfan superfan = SuperfanModule.Instance.GetSuperfan(ESuperfan.LordOfTheSeth);
        AddTokens(2);
        StaffTests.Shown<SuperfanUnlockController>(EScreen.PopupSuperfanUnlock).OnCloseButtonClicked();
        Assert.True(GameRun.Until(() => SuperfanModule.Instance.GetSuperfanController(superfan) != null, 150));

        StaffTests.TapOnTheFloor(SuperfanModule.Instance.GetSuperfanController(superfan).gameObject);
        var description = StaffTests.Shown<SuperfanDescriptionController>(EScreen.HudSuperfanDescription);
        var view = description.GetComponent<SuperfanDescriptionView>();
        Assert.Equal("1", view.m_RankText.text);
        superfan.Health.RequestReduceHealthToMinimum();
        Assert.Equal("1/100", view.m_HealthText.text);

        Currency hard = InventoryModule.Instance.HardCurrency;
        int price = superfan.Health.FullHealPrice;
        Assert.True(price > 0);
        hard.SetQuantity(price - 1);
        description.OnHealButtonClick();
        description.OnHealConfirmButtonClick();
        Assert.Equal(1, superfan.Health.Health);
        Assert.Equal(1, PopupManager.Instance.ActivePopupsCount);
        hard.SetQuantity(price);
        description.OnHealButtonClick();
        Assert.True(view.m_HealConfirmContainer.activeSelf);
        description.OnHealConfirmButtonClick();
        Assert.Equal(100, superfan.Health.Health);
        Assert.Equal(0, hard.Quantity);

        description.OnDetailsButtonClicked();
        SuperfanInfoPanel panel = StaffTests.Shown<HumanRessourceSuperfanView>(EScreen.HumanRessourceSuperfan).m_SuperfanInfoPanel;
        Assert.Same(superfan, panel.Superfan);
        Assert.Equal("1", panel.m_RankText.text);
        Assert.True(GameRun.Until(() => HUDManager.Instance.GetHudScreen(EScreen.HudSuperfanDescription) == null, 10));
    }

    /// <summary>
    /// The tray's HR button, then the hub's superfan tab: it shows the first superfan, still locked
    /// (rank 0), over the convention without the HUD background; its close hides it and brings the
    /// background back.
    /// </summary>
    [Fact]
    public void HrHubSuperfanTabShowsTheFirstSuperfanAndClosesBackToTheConvention()
    {
        GameRun.StartConvention();
        StaffTests.Shown<InventoryTrayHUDView>(EScreen.HudInventoryTray).ShowHumanRessourceScreenClicked();
        StaffTests.Shown<HumanRessourceView>(EScreen.HumanRessource).OnSuperfansTabButtonClicked();
        var tab = StaffTests.Shown<HumanRessourceSuperfanView>(EScreen.HumanRessourceSuperfan);
        Assert.Same(SuperfanModule.Instance.GetSuperfan(ESuperfan.LordOfTheSeth), tab.m_SuperfanInfoPanel.Superfan);
        Assert.Equal("0", tab.m_SuperfanInfoPanel.m_RankText.text);
        GameObject background = HUDManager.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>().Background;
        Assert.False(background.activeSelf);

        tab.transform.Find("CloseButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(GameRun.Until(() => ConManScreenManager.Instance.GetScreen(EScreen.HumanRessourceSuperfan) == null, 100));
        Assert.True(background.activeSelf);
    }
}
