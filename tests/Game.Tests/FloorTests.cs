using System;
using System.Linq;
using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The convention floor in the running game (a new game: the starter booth at cell 17,17): building from
/// the inventory tray, editing placed booths, construction, health, sales, buffs, hype and expansion,
/// driven through the tray, the edit menu's buttons and touches on the floor.
/// </summary>
public class FloorTests : IDisposable
{
    private const int ComicStand = 1;
    private const int HotDogStand = 2;
    private const int GarbageBinBooth = 10;
    private const int Toilets = 11;
    private const int VipBooth = 20;
    private const int PottedPlant = 30;

    public void Dispose() { GameRun.Stop(); }

    #region Driving the game
    private static ConventionEditorModule Editor { get { return ConventionEditorModule.Instance; } }

    private static FloorObjectEditionMenuView Menu { get { return Object.FindObjectOfType<FloorObjectEditionMenuView>(); } }

    private static InventoryTrayHUDController Tray { get { return (InventoryTrayHUDController)HUDManager.Instance.GetHudScreen(EScreen.HudInventoryTray); } }

    /// <summary>Into the convention, and on until the camera has come to rest over the floor.</summary>
    private static void StartConvention()
    {
        GameRun.StartConvention();
        GameRun.Until(() => false, 100);
    }

    internal static void Frames(int aCount) { GameRun.Until(() => false, aCount); }

    /// <summary>
    /// The point of the floor a finger aims at for a cell (the cell is the one it rounds up to); on a booth
    /// standing there, the finger is on the booth.
    /// </summary>
    internal static Vector3 Floor(Vector2 aCell) { return new Vector3(aCell.x - 0.5f, 0, aCell.y - 0.5f); }

    private static void Touch(Vector3 aWorld, TouchPhase aPhase, float aUp = 0)
    {
        Input.SetTouches(new Touch { position = Camera.main.WorldToScreenPoint(aWorld) + new Vector3(0, aUp, 0), phase = aPhase });
        Frames(1);
    }

    /// <summary>A press and a release on a point.</summary>
    internal static void Tap(Vector3 aWorld)
    {
        Touch(aWorld, TouchPhase.Began);
        Touch(aWorld, TouchPhase.Ended);
        Input.SetTouches();
        Frames(3);
    }

    /// <summary>A press on a point dragged to another, then released there (and what follows it settles).</summary>
    private static void Drag(Vector3 aFrom, Vector3 aTo)
    {
        Touch(aFrom, TouchPhase.Began);
        Touch(aTo, TouchPhase.Moved);
        Touch(aTo, TouchPhase.Ended);
        Input.SetTouches();
        Frames(15);
    }

    /// <summary>The selected booth pressed and dragged to a cell.</summary>
    private static void MoveBooth(ConventionFloorObject aBooth, Vector2 aCell)
    {
        Drag(Floor(aBooth.GridPosition), Floor(aCell));
    }

    /// <summary>A click on a button, and the quarter of a second the buttons then wait before taking the next.</summary>
    private static void Click(Button aButton)
    {
        aButton.OnPointerClick(new PointerEventData(EventSystem.current));
        Frames(8);
    }

    /// <summary>
    /// Opens the tray's building panel and presses the item of that booth, then drags from the tray up onto
    /// the floor and on to aCell, where the finger is lifted: the new booth, shown with the edit menu.
    /// </summary>
    private static ConventionFloorObject DragFromTray(int aReferenceId, Vector2 aCell, EInventoryTrayTab aTab = EInventoryTrayTab.Booth)
    {
        InventoryTrayHUDView tray = Tray.GetComponent<InventoryTrayHUDView>();
        if (!Tray.IsBuildingPanelOpened()) tray.ShowCustomizationMenuClicked();
        Frames(5);
        if (tray.m_CurrentTab != aTab)
        {
            // The tab's icon on the radial menu: the menu turns to it and opens it.
            tray.m_InventoryRadialMenu.RadialMenuItemIconList.First(i => i.m_Owner.GetComponent<InventoryRadialButtonTabValue>().m_TabToOpenWhenClicked == aTab)
                .OnPointerClick(new PointerEventData(EventSystem.current));
            GameRun.Until(() => tray.m_CurrentTab == aTab, 100);
            Frames(5);
        }
        InventoryTrayItemView item = Tray.m_ItemScrollList.GetMetaDataList()
            .Where(m => ((InventoryTrayEntry)m.Entry).EntryData.AbstractBoothTemplate.referenceId == aReferenceId)
            .Select(m => (InventoryTrayItemView)m.Target).Single();
        item.OnPointerDown(new PointerEventData(EventSystem.current));
        int count = Editor.ConventionFloorObjectList.Count;
        // The drag leaves the tray upward: the booth appears under the finger once it moves over the
        // floor (away from the cell), and follows it to the cell.
        Vector3 front = Floor(new Vector2(aCell.x, aCell.y >= 8 ? aCell.y - 8 : aCell.y + 8));
        Touch(front, TouchPhase.Began);
        Touch(front, TouchPhase.Moved, 3);
        Touch(front, TouchPhase.Moved, 6);
        GameRun.Until(() => Editor.ConventionFloorObjectList.Count > count, 30);
        Touch(Floor(aCell), TouchPhase.Moved);
        Touch(Floor(aCell), TouchPhase.Ended);
        Input.SetTouches();
        Frames(3);
        return Editor.ConventionFloorObjectList.Last();
    }

    /// <summary>A booth (a comic stand) bought on a cell and rushed (free under a minute): built, and let go.</summary>
    internal static ConventionFloorObject BuildStand(Vector2 aCell, int aReferenceId = ComicStand, EInventoryTrayTab aTab = EInventoryTrayTab.Booth)
    {
        ConventionFloorObject stand = DragFromTray(aReferenceId, aCell, aTab);
        Frames(30);
        Click(Menu.m_BuyButton);
        Click(Menu.m_SpeedUpBuildingButton);
        Click(Menu.m_ConfirmationAcceptButton);
        return stand;
    }

    /// <summary>Frames of a second each, for time to pass (until the condition holds, when one is given).</summary>
    private static bool Seconds(int aCount, Func<bool> aUntil = null)
    {
        EngineLoop.FrameDeltaTime = 1;
        try { return GameRun.Until(aUntil ?? (() => false), aCount); }
        finally { EngineLoop.FrameDeltaTime = 1f / 30f; }
    }

    /// <summary>
    /// The player's experience raised to a level (as playing would), and each level's popup closed with
    /// its close button.
    /// </summary>
    private static void ReachLevel(int aLevel)
    {
        while (InventoryModule.Instance.UserLevel < aLevel) InventoryModule.Instance.AddExperience(100);
        LevelUpPopupController popup = null;
        while (GameRun.Until(() => (popup = Object.FindObjectOfType<LevelUpPopupController>()) != null, 60))
        {
            Frames(2);
            popup.OnCloseButtonClicked();
            GameRun.Until(() => popup == null, 60);
        }
    }

    private static BoothData Saved(ConventionFloorObject aObject)
    {
        return SaveModule.Instance.ActiveSaveState.BoothList.Single(b => b.UniqueId == aObject.UniqueId);
    }
    #endregion

    /// <summary>
    /// A comic stand bought from the tray: dropped over the starter booth its buy button is off (the cell is
    /// taken); moved to a free cell it is bought for its soft currency price and starts its construction
    /// there, in the save too. Without the money the buy button stays off and cancel takes the booth away.
    /// </summary>
    [Fact]
    public void BoothIsBoughtFromTheTrayOnAFreeCellOnly()
    {
        StartConvention();

        ConventionFloorObject booth = DragFromTray(ComicStand, new Vector2(14, 14));
        Assert.Equal(EditModeState.Buy, Editor.CurrentEditorState);
        Assert.True(booth.IsCollidingWithOtherObject);
        Assert.False(Menu.m_BuyButton.interactable);
        Click(Menu.m_BuyButton);
        Assert.Equal(1000, InventoryModule.Instance.SoftCurrency.Quantity);

        MoveBooth(booth, new Vector2(8, 8));
        Assert.Equal(new Vector2(8, 8), booth.GridPosition);
        Assert.True(Menu.m_BuyButton.interactable);
        Click(Menu.m_BuyButton);
        Assert.Equal(850, InventoryModule.Instance.SoftCurrency.Quantity);
        Assert.Equal(EditModeState.Building, Editor.CurrentEditorState);
        Assert.False(booth.IsBuilt);
        Assert.True(booth.RemainingConstructionTime > 0);
        Assert.Equal(8, Saved(booth).GridX);

        // The player spends the rest on other things.
        Tap(Floor(new Vector2(3, 3)));
        InventoryModule.Instance.SoftCurrency.Substract(800);
        ConventionFloorObject poor = DragFromTray(ComicStand, new Vector2(8, 14));
        Assert.False(poor.IsCollidingWithOtherObject);
        Assert.False(Menu.m_BuyButton.interactable);
        Click(Menu.m_CancelButton);
        Assert.Equal(2, Editor.ConventionFloorObjectList.Count);
        Assert.Equal(50, InventoryModule.Instance.SoftCurrency.Quantity);
    }

    /// <summary>
    /// The starter booth tapped, dragged to another cell and turned with the rotate button, then let go with
    /// a tap on the floor: it stays there and the save has it. Dragged onto a booth and let go, it goes back
    /// to where its edit began. After a restart it stands where it was left.
    /// </summary>
    [Fact]
    public void PlacedBoothIsMovedAndTurnedOrPutBack()
    {
        StartConvention();
        ConventionFloorObject starter = Editor.ConventionFloorObjectList[0];
        ConventionFloorObject stand = DragFromTray(ComicStand, new Vector2(5, 14));
        Click(Menu.m_BuyButton);
        Tap(Floor(new Vector2(3, 3)));

        Tap(Floor(starter.GridPosition));
        Assert.Equal(starter, Editor.SelectedObject);
        Assert.Equal(EditModeState.Selected, Editor.CurrentEditorState);
        MoveBooth(starter, new Vector2(10, 8));
        Click(Menu.m_RotateButton);
        Tap(Floor(new Vector2(3, 3)));
        Assert.Null(Editor.SelectedObject);
        Assert.Equal(new Vector2(10, 8), starter.GridPosition);
        Assert.Equal(1, starter.Rotation);
        Assert.Equal(new Vector3(10, 0, 8), starter.transform.position);
        Assert.Equal(10, Saved(starter).GridX);
        Assert.Equal(1, Saved(starter).Rotation);

        Tap(Floor(starter.GridPosition));
        MoveBooth(starter, stand.GridPosition);
        Assert.True(starter.IsCollidingWithOtherObject);
        Tap(Floor(new Vector2(3, 3)));
        Assert.Equal(new Vector2(10, 8), starter.GridPosition);
        Assert.Equal(new Vector3(10, 0, 8), starter.transform.position);

        GameRun.Restart();
        starter = Editor.ConventionFloorObjectList.Single(o => o.ReferenceIdentifier == 42);
        Assert.Equal(new Vector2(10, 8), starter.GridPosition);
        Assert.Equal(1, starter.Rotation);
        Assert.Equal(new Vector2(5, 14), Editor.ConventionFloorObjectList.Single(o => o.ReferenceIdentifier == ComicStand).GridPosition);
    }

    /// <summary>
    /// A comic stand stays under construction, with its rush offered free under a minute, until its 30 s
    /// are over; then it is open (a booth of the convention). A hot dog stand (2 min) rushed from the edit
    /// menu costs 1 hard currency and opens at once.
    /// </summary>
    [Fact]
    public void BoothIsBuiltWhenItsTimerEndsOrWhenRushed()
    {
        StartConvention();
        ConventionFloorObject stand = DragFromTray(ComicStand, new Vector2(8, 8));
        Click(Menu.m_BuyButton);
        Assert.True(Menu.m_SpeedUpBuildingButton.gameObject.activeSelf);
        Assert.Equal(EconomyModule.Instance.FreeText, Menu.m_SpeedUpBuildingButtonPriceText.text);
        Frames(30);
        Assert.False(stand.IsBuilt);
        Assert.DoesNotContain(stand.BoothController, ConventionComponent.Instance.Booths);

        Seconds(30);
        Assert.True(stand.IsBuilt);
        Assert.Contains(stand.BoothController, ConventionComponent.Instance.Booths);
        Assert.Equal(EditModeState.Selected, Editor.CurrentEditorState);
        Tap(Floor(new Vector2(3, 3)));

        ConventionFloorObject food = DragFromTray(HotDogStand, new Vector2(8, 14), EInventoryTrayTab.Food);
        Click(Menu.m_BuyButton);
        Assert.Equal("1", Menu.m_SpeedUpBuildingButtonPriceText.text);
        Click(Menu.m_SpeedUpBuildingButton);
        Assert.Equal(EditModeState.ConfirmSpeedBuilding, Editor.CurrentEditorState);
        Click(Menu.m_ConfirmationAcceptButton);
        Assert.True(food.IsBuilt);
        Assert.Equal(19, InventoryModule.Instance.HardCurrency.Quantity);
        Assert.Equal(650, InventoryModule.Instance.SoftCurrency.Quantity);
        Assert.True(Saved(food).IsBuilt);
    }

    /// <summary>
    /// A built stand hit for 30 of its 100 health (as an alien's attack hits it) goes into repair: its
    /// health climbs back 10 every 5 s, the save holding the repair's 15 s. The rest of the repair, free
    /// under a minute, is rushed from the edit menu.
    /// </summary>
    [Fact]
    public void DamagedBoothRegainsItsHealthOverTheRepairOrWhenRushed()
    {
        StartConvention();
        ConventionFloorObject stand = BuildStand(new Vector2(8, 8));
        Assert.True(stand.IsBuilt);
        Tap(Floor(new Vector2(3, 3)));

        stand.BoothController.ReceiveDamages(30);
        Assert.Equal(70, stand.BoothController.Health.CurrentHealth, 0);
        Assert.True(stand.IsInRepair);
        Assert.Equal(15000, Saved(stand).RepairEndTimestamp - Saved(stand).RepairStartTimestamp);
        Assert.Equal(0.7f, Saved(stand).NormalizedHealth);
        Seconds(5);
        Assert.InRange(stand.BoothController.Health.CurrentHealth, 78, 82);

        Tap(Floor(stand.GridPosition));
        Assert.Equal(EditModeState.SpeedRepair, Editor.CurrentEditorState);
        Assert.Equal(EconomyModule.Instance.FreeText, Menu.m_SpeedUpRepairButtonPriceText.text);
        Click(Menu.m_SpeedUpRepairButton);
        Click(Menu.m_ConfirmationAcceptButton);
        Assert.False(stand.IsInRepair);
        Assert.Equal(100, stand.BoothController.Health.CurrentHealth);
        Assert.Equal(EditModeState.Selected, Editor.CurrentEditorState);
        Assert.Equal(20, InventoryModule.Instance.HardCurrency.Quantity);
    }

    /// <summary>
    /// At level 2 a built stand sells to attendants (as their visits buy): 5 a sale into its bank, which
    /// stops at 20 sales. A tap on the stand collects the bank with its reward. After 10.5 minutes away
    /// (a restart with the clock ahead) the bank holds the 10 sales made meanwhile.
    /// </summary>
    [Fact]
    public void BoothSellsIntoACappedBankCollectedWithATapAndSellsWhileAway()
    {
        StartConvention();
        ReachLevel(2);
        ConventionFloorObject stand = BuildStand(new Vector2(8, 8));
        Tap(Floor(new Vector2(3, 3)));
        // Enough attendants come in with money for more than 20 sales; each buys till its wallet is empty.
        Seconds(300, () => CrowdComponent.Instance.Attendees.Sum(a => a.Wallet.m_Currency) > 150);

        Merchand merchand = stand.BoothController.Merchand;
        foreach (AttendantController attendant in CrowdComponent.Instance.Attendees.ToList())
            while (attendant.Wallet.m_Currency >= 5) attendant.BuyMerchandise(stand.BoothController);
        Assert.Equal(100, merchand.Bank);
        Assert.Equal(20, stand.BoothController.SaveData.TotalSales);
        Assert.True(stand.BoothController.RewardSystem.IsWaitingRewardCollection);

        int soft = InventoryModule.Instance.SoftCurrency.Quantity;
        Tap(Floor(stand.GridPosition));
        Assert.Equal(0, merchand.Bank);
        Assert.Null(Editor.SelectedObject);
        // The bank and the stand's reward come as pickups, collected by themselves after 8 s.
        Assert.True(Seconds(20, () => InventoryModule.Instance.SoftCurrency.Quantity >= soft + 100));
        Assert.Equal(0, Saved(stand).TotalSales);

        GameRun.Restart(aServer => aServer.ClockOffset = TimeSpan.FromSeconds(630));
        stand = Editor.ConventionFloorObjectList.Single(o => o.ReferenceIdentifier == ComicStand);
        Assert.Equal(10, stand.BoothController.SaveData.TotalSales);
        Assert.Equal(50, stand.BoothController.Merchand.Bank);
    }

    /// <summary>
    /// A potted plant (a level 4 decoration the player got as a reward) placed 4 cells from a comic stand
    /// and a toilet buffs them once built: the stand earns 10% more and repairs 50% faster, attracts one
    /// more attendant (its exhibitor theme), the toilet takes one more visitor, and the hype rises 1 every
    /// 10 s. Moved out of reach, the stand loses its buffs.
    /// </summary>
    [Fact]
    public void DecorationBuffsTheBoothsAroundIt()
    {
        StartConvention();
        ReachLevel(4);
        ConventionFloorObject stand = BuildStand(new Vector2(8, 8));
        ConventionFloorObject toilet = BuildStand(new Vector2(14, 12), Toilets, EInventoryTrayTab.Toilets);
        RewardModule.Instance.GiveReward(new RewardData { Type = ERewardType.Decoration, Quantity = 1, SpecificId = PottedPlant }, false);
        ConventionFloorObject plant = BuildStand(new Vector2(10, 12), PottedPlant, EInventoryTrayTab.Decoration);
        Assert.True(plant.IsBuilt);
        Assert.Equal(0, InventoryModule.Instance.GetQuantityForInventoryItemId(PottedPlant));

        BoothController booth = stand.BoothController;
        Assert.Equal(new[] { EDecorationBuff.ExtraConCash, EDecorationBuff.RepairSpeed, EDecorationBuff.AttractAttendee },
            booth.GetActiveBuffDescriptionList().Select(d => d.Type).OrderBy(t => t));
        Assert.Equal(1.5f, stand.ConstructionAndRepair.ProgressBuff);
        Assert.Equal(1, booth.InterestBuff);
        Assert.Equal(1, toilet.BoothController.VisitorsSystem.CapacityBuff);
        // Only the decoration moves the hype here: no attendant comes in or buys meanwhile.
        ConventionModule.Instance.Configuration.attendeesFlowList.ForEach(aFlow => aFlow.spawnInterval = double.MaxValue);
        CrowdComponent.Instance.Attendees.ForEach(aAttendant => Object.Destroy(aAttendant.gameObject));
        float hype = ConventionModule.Instance.Hype;
        Seconds(20);
        Assert.Equal(hype + 2, ConventionModule.Instance.Hype, 1);

        Tap(Floor(stand.GridPosition));
        MoveBooth(stand, new Vector2(4, 4));
        Tap(Floor(new Vector2(3, 14)));
        Assert.Empty(booth.GetActiveBuffDescriptionList());
        Assert.Equal(1f, stand.ConstructionAndRepair.ProgressBuff);
    }

    /// <summary>
    /// The starter booth's fever mode button starts the fever mode; it ends after its 30 s and then cools
    /// down for an hour, when the button offers a rush for 25 hard currency that makes it ready again.
    /// </summary>
    [Fact]
    public void FeverModeStartsFromTheStarterBoothEndsAndIsRushed()
    {
        StartConvention();
        ConventionFloorObject starter = Editor.ConventionFloorObjectList[0];
        FeverModeController fever = BuffModule.Instance.FeverModeController;
        FeverModeActivator activator = BuffModule.Instance.WrayBoothFeverModeActivator;

        Tap(Floor(starter.GridPosition));
        Assert.True(Menu.m_FeverModeButton.gameObject.activeSelf);
        Click(Menu.m_FeverModeButton);
        Assert.True(fever.IsFeverModeActive);
        Assert.Equal(1, fever.TotalFeverModes);
        Assert.Null(Editor.SelectedObject);
        Seconds(31);
        Assert.False(fever.IsFeverModeActive);
        Assert.False(activator.IsFeverModeAvailable);
        Assert.InRange(activator.GetDurationBeforeNextFeverMode(), 3500, 3630);

        // The player buys hard currency (the fever mode's pickups may have brought some too).
        InventoryModule.Instance.HardCurrency.Add(10);
        int hard = InventoryModule.Instance.HardCurrency.Quantity;
        Tap(Floor(starter.GridPosition));
        Assert.Equal("25", Menu.m_SpeedUpFeverModeButtonPriceText.text);
        Click(Menu.m_FeverModeButton);
        Assert.Equal(EditModeState.ConfirmSpeedFeverMode, Editor.CurrentEditorState);
        Click(Menu.m_ConfirmationAcceptButton);
        Assert.True(activator.IsFeverModeAvailable);
        Assert.Equal(hard - 25, InventoryModule.Instance.HardCurrency.Quantity);
        SaveModule.Instance.SaveCurrentState(true);
        Assert.Equal(activator.FeverModeLastTimestamp, SaveModule.Instance.ActiveSaveState.FeverModeData.FeverModeLastTimestamp);
    }

    /// <summary>
    /// Wray's starter booth: its edit menu's info button shows its description, and from the level of
    /// the booths' sales (2) the attendants buy there while the convention runs.
    /// </summary>
    [Fact]
    public void StarterBoothShowsItsInfoAndSellsToTheAttendants()
    {
        StartConvention();
        ReachLevel(2);
        ConventionFloorObject starter = Editor.ConventionFloorObjectList.Single(o => o.ReferenceIdentifier == 42);
        Tap(Floor(starter.GridPosition));
        Click(Menu.m_InfoButton);
        ItemDescriptionPopupHUDController description = HUDManager.Instance.GetHudScreen(EScreen.HudItemDescriptionPopup).GetComponent<ItemDescriptionPopupHUDController>();
        Assert.True(description.gameObject.activeSelf);
        Assert.Equal(starter, description.ConventionFloorObject);
        Click(Menu.m_CancelButton);
        Tap(Floor(new Vector2(3, 3)));

        Assert.True(GameRun.Until(() => starter.BoothController.SaveData.TotalSales > 0, 3600));
    }

    /// <summary>
    /// Each sale to an attendant raises the hype by 1 (the attendees configuration), up to its maximum;
    /// the showdown HUD's gauge shows it as a part of the maximum, and the save keeps that part.
    /// </summary>
    [Fact]
    public void HypeRisesWithSalesAndTheHudShowsIt()
    {
        StartConvention();
        ReachLevel(2);
        ConventionFloorObject stand = BuildStand(new Vector2(8, 8));
        Tap(Floor(new Vector2(3, 3)));
        Seconds(300, () => CrowdComponent.Instance.Attendees.Sum(a => a.Wallet.m_Currency) > 60);
        ShowdownHUDView hud = HUDManager.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDView>();
        ConventionModule convention = ConventionModule.Instance;
        float hype = convention.Hype;

        AttendantController attendant = CrowdComponent.Instance.Attendees.OrderByDescending(a => a.Wallet.m_Currency).First();
        int sales = attendant.Wallet.m_Currency / 5;
        while (attendant.Wallet.m_Currency >= 5) attendant.BuyMerchandise(stand.BoothController);
        Assert.Equal(hype + sales, convention.Hype, 3);
        Frames(3);
        Assert.Equal((hype + sales) / convention.MaximumHype, hud.HypeGaugeValue, 3);

        convention.AffectHype(convention.MaximumHype);
        Assert.Equal(convention.MaximumHype, convention.Hype);
        SaveModule.Instance.SaveCurrentState(true);
        Assert.Equal(1f, SaveModule.Instance.ActiveSaveState.HypeNormalized);
    }

    /// <summary>
    /// An alien invasion's aliens knock out the booth they target (Wray's, the nearest) and destroy
    /// it: the hype falls by the invasion's hype per booth destroyed.
    /// </summary>
    [Fact]
    public void HypeFallsWhenAliensDestroyABooth()
    {
        StartConvention();
        ConventionModule convention = ConventionModule.Instance;
        convention.AffectHype(50);
        float hype = convention.Hype, fall = 0;
        convention.HypeModified += () => { fall = Math.Max(fall, hype - convention.Hype); hype = convention.Hype; };

        // An invasion comes once a superfan is there to fight it.
        SuperfanModule.Instance.AddToken((ESuperfan)101, 1);
        GameEventModule.Instance.LaunchGameEvent(EGameEvent.GameEvent1);
        Assert.True(GameRun.Until(() => fall > 0, 3000));
        Assert.Equal(5, fall, 1);
        Assert.Contains(CrowdComponent.Instance.ConventionComponent.Booths, booth => booth.IsKO);
    }

    /// <summary>
    /// A garbage bin bought and left under construction when the game restarts is, once built, the
    /// convention's only bin: one booth of the convention, and its edit menu offers no sell.
    /// </summary>
    [Fact]
    public void BinBuiltAfterARestartIsTheOnlyBinAndCannotBeSold()
    {
        StartConvention();
        DragFromTray(GarbageBinBooth, new Vector2(8, 8), EInventoryTrayTab.Trashcans);
        Click(Menu.m_BuyButton);
        Tap(Floor(new Vector2(3, 3)));

        GameRun.Restart();
        ConventionFloorObject bin = Editor.ConventionFloorObjectList.Single(o => o.ReferenceIdentifier == GarbageBinBooth);
        Assert.False(bin.IsBuilt);
        Assert.True(Seconds(40, () => bin.IsBuilt));
        Assert.Single(ConventionComponent.Instance.Booths, b => b == bin.BoothController);
        Tap(Floor(bin.GridPosition));
        Assert.Equal(bin, Editor.SelectedObject);
        Assert.False(Menu.m_SellButton.gameObject.activeSelf);
    }

    /// <summary>
    /// The booths a level unlocks are announced on the phone when it is reached, by the first
    /// level-up of a session too: level 4 (reached after a restart at level 3) announces the VIP booth.
    /// </summary>
    [Fact]
    public void BoothUnlockedByTheFirstLevelUpOfASessionIsAnnounced()
    {
        StartConvention();
        ReachLevel(3);
        GameRun.Restart();
        ReachLevel(4);
        Assert.Contains(SaveModule.Instance.ActiveSaveState.NotificationDataList, d => (d as FloorObjectNotificationData)?.ReferenceIdentifier == VipBooth);
    }

    /// <summary>
    /// From level 3 the floor's expansion buttons offer 2 more cells for 2500 soft and 25 hard currency.
    /// Without the money the button asks for the missing currency; with it, the expansion popup's yes
    /// grows the floor, takes the price, raises the next one and the save keeps the expansion.
    /// </summary>
    [Fact]
    public void FloorExpansionIsPaidAndApplied()
    {
        StartConvention();
        ReachLevel(3);
        LevelEditorGrid grid = Editor.LevelEditorGridInstance;
        Assert.True(grid.LeftWallExpandButton.gameObject.activeSelf);
        Assert.Equal(2500, grid.LeftWallExpandButton.SoftPrice);
        Assert.Equal(25, grid.LeftWallExpandButton.HardPrice);

        grid.LeftWallExpandButton.OnClicked();
        Frames(10);
        GenericQuestionPopupView question = Object.FindObjectOfType<GenericQuestionPopupView>();
        Assert.NotNull(question);
        Assert.Null(Object.FindObjectOfType<FloorExpansionPopupView>());
        Click(question.CancelButton);
        Frames(10);

        // The player buys currency.
        InventoryModule.Instance.SoftCurrency.Add(1000);
        InventoryModule.Instance.HardCurrency.Add(10);
        int soft = InventoryModule.Instance.SoftCurrency.Quantity;
        grid.LeftWallExpandButton.OnClicked();
        Frames(10);
        Assert.True(grid.IsExpanding);
        Click(Object.FindObjectOfType<FloorExpansionPopupView>().m_YesButton);
        Frames(10);
        Assert.False(grid.IsExpanding);
        Assert.Equal(22, Editor.CurrentGridSize);
        Assert.Equal(soft - 2500, InventoryModule.Instance.SoftCurrency.Quantity);
        Assert.Equal(5, InventoryModule.Instance.HardCurrency.Quantity);
        Assert.Equal(3000, grid.LeftWallExpandButton.SoftPrice);
        Assert.Null(Object.FindObjectOfType<FloorExpansionPopupView>());
        SaveModule.Instance.SaveCurrentState(true);
        Assert.Equal(1, SaveModule.Instance.ActiveSaveState.FloorExpansions);
    }

    /// <summary>
    /// The economy's rules on the shipped configuration: a rush costs 1 hard currency per started 5
    /// minutes (at least 1) and nothing under a minute, a repair or a superfan's healing 1 per started 10
    /// minutes; prices and earnings follow the configuration's multipliers (as a template update sets them).
    /// </summary>
    [Fact]
    public void EconomyPricesRushesRepairsAndHealingsAndAppliesItsMultipliers()
    {
        GameRun.Start();
        Assert.True(GameRun.Until(() => MonoSingleton<EconomyModule>.IsInstantiated && EconomyModule.Instance.Configuration != null, 3000));
        EconomyModule economy = EconomyModule.Instance;

        Assert.Equal(0, economy.GetRushCostForRemainingTime(59999d));
        Assert.Equal(1, economy.GetRushCostForRemainingTime(60000d));
        Assert.Equal(3, economy.GetRushCostForRemainingTime(900));
        Assert.Equal(4, economy.GetRushCostForRemainingTime(901));
        Assert.Equal(0, economy.GetRepairCostForRemainingTime(59));
        Assert.Equal(1, economy.GetRepairCostForRemainingTime(600));
        Assert.Equal(2, economy.GetRepairCostForRemainingTime(601d * 1000));
        Assert.Equal(2, economy.GetHealingCostForRemainingTime(1200));
        Assert.Equal(0, economy.GetHealingCostForRemainingTime(30000d));

        var configuration = economy.Configuration;
        try
        {
            configuration.hardCurrencyCostMultiplier = 2;
            configuration.softCurrencyCostMultiplier = 0.5;
            configuration.softCurrencyReceivedMultiplier = 1.5;
            configuration.hardCurrencyReceivedMultiplier = 0.5;
            Assert.Equal(8, economy.GetRushCostForRemainingTime(901));
            Assert.Equal(75, economy.GetSoftCurrencyCost(150));
            Assert.Equal(150, economy.GetSoftCurrencyReceived(100));
            Assert.Equal(12, economy.GetHardCurrencyReceived(25));
        }
        finally
        {
            // The templates are shared by the tests of this process.
            configuration.hardCurrencyCostMultiplier = configuration.softCurrencyCostMultiplier = 1;
            configuration.softCurrencyReceivedMultiplier = configuration.hardCurrencyReceivedMultiplier = 1;
        }
    }

    /// <summary>
    /// Released in the tray, the comic stand's item shows its catalog description (cash capacity 100, 100
    /// HP, 30 s to build). For a damaged placed stand the edit menu's info button shows its live health,
    /// and its cancel button goes back to the menu; shown again, the stand is repaired from it (free under a
    /// minute), and it is hidden with the stand let go.
    /// </summary>
    [Fact]
    public void ItemDescriptionShowsACatalogItemAndAPlacedBooth()
    {
        StartConvention();
        Tray.GetComponent<InventoryTrayHUDView>().ShowCustomizationMenuClicked();
        Frames(5);
        ItemDescriptionPopupHUDController description = HUDManager.Instance.GetHudScreen(EScreen.HudItemDescriptionPopup).GetComponent<ItemDescriptionPopupHUDController>();
        ItemDescriptionPopupHUDView view = description.GetComponent<ItemDescriptionPopupHUDView>();
        Assert.False(description.gameObject.activeSelf);
        ((InventoryTrayItemView)Tray.m_ItemScrollList.GetItemAt(0).Target).OnPointerUp(new PointerEventData(EventSystem.current));
        Assert.True(description.gameObject.activeSelf);
        Assert.True(view.m_LevelEditorContainer.activeSelf);
        Assert.Equal("100", view.m_LevelEditorCashCapacityText.text);
        Assert.Equal("100", view.m_LevelEditorMaxHpText.text);
        Assert.Equal(TimeFormatUtil.FormatTimeFromValue(30), view.m_LevelEditorBuildingTimeText.text);

        ConventionFloorObject stand = BuildStand(new Vector2(8, 8));
        Tap(Floor(new Vector2(3, 3)));
        stand.BoothController.ReceiveDamages(40);
        Tap(Floor(stand.GridPosition));
        Click(Menu.m_InfoButton);
        Assert.Equal(EditModeState.Info, Editor.CurrentEditorState);
        Assert.Equal(stand, description.ConventionFloorObject);
        Assert.True(view.m_ConventionContainer.activeSelf);
        Assert.StartsWith("6", view.m_ConventionHPText.text);
        Assert.EndsWith("/100", view.m_ConventionHPText.text);
        Assert.Equal("0/100", view.m_ConventionCashCapacityText.text);

        Click(Menu.m_CancelButton);
        Assert.Equal(EditModeState.SpeedRepair, Editor.CurrentEditorState);
        Assert.False(description.gameObject.activeSelf);
        Assert.Contains(stand, Editor.ConventionFloorObjectList);

        Click(Menu.m_InfoButton);
        description.OnRepairButtonClicked();
        description.OnConfirmRepairButtonClicked();
        Assert.False(stand.IsInRepair);
        Assert.Equal(100, stand.BoothController.Health.CurrentHealth);
        Assert.Equal(20, InventoryModule.Instance.HardCurrency.Quantity);
        Tap(Floor(new Vector2(3, 3)));
        Assert.False(description.gameObject.activeSelf);
    }
}
