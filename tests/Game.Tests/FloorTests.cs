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

    public void Dispose() { GameRun.Stop(); }

    #region Driving the game
    internal static ConventionEditorModule Editor { get { return ConventionEditorModule.Instance; } }

    internal static FloorObjectEditionMenuView Menu { get { return Object.FindObjectOfType<FloorObjectEditionMenuView>(); } }

    private static InventoryTrayHUDController Tray { get { return (InventoryTrayHUDController)HUDManager.Instance.GetHudScreen(EScreen.HudInventoryTray); } }

    /// <summary>Into the convention, and on until the camera has come to rest over the floor.</summary>
    private static void StartConvention()
    {
        GameRun.StartConvention();
        GameRun.Until(() => false, 100);
    }

    internal static void Frames(int aCount) { GameRun.Until(() => false, aCount); }

    /// <summary>The point of the floor a finger aims at for a cell (the cell is the one it rounds up to).</summary>
    internal static Vector3 Floor(Vector2 aCell) { return new Vector3(aCell.x - 0.5f, 0, aCell.y - 0.5f); }

    /// <summary>The point on top of a booth standing on a cell (its 2 units high box).</summary>
    internal static Vector3 Top(Vector2 aCell) { return new Vector3(aCell.x - 0.5f, 2, aCell.y - 0.5f); }

    internal static void Touch(Vector3 aWorld, TouchPhase aPhase, float aUp = 0)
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

    /// <summary>A press on a point dragged to another, then released there.</summary>
    private static void Drag(Vector3 aFrom, Vector3 aTo)
    {
        Touch(aFrom, TouchPhase.Began);
        Touch(aTo, TouchPhase.Moved);
        Touch(aTo, TouchPhase.Ended);
        Input.SetTouches();
        Frames(3);
    }

    /// <summary>The selected booth pressed on its top and dragged to a cell.</summary>
    private static void MoveBooth(ConventionFloorObject aBooth, Vector2 aCell)
    {
        Drag(Top(aBooth.GridPosition), Floor(aCell));
    }

    internal static void Click(Button aButton)
    {
        aButton.OnPointerClick(new PointerEventData(EventSystem.current));
        Frames(3);
    }

    /// <summary>
    /// Opens the tray's building panel and presses the item of that booth, then drags from the tray up onto
    /// the floor and on to aCell, where the finger is lifted: the new booth, shown with the edit menu.
    /// </summary>
    internal static ConventionFloorObject DragFromTray(int aReferenceId, Vector2 aCell)
    {
        if (!Tray.IsBuildingPanelOpened()) Tray.GetComponent<InventoryTrayHUDView>().ShowCustomizationMenuClicked();
        Frames(5);
        InventoryTrayItemView item = Tray.m_ItemScrollList.GetMetaDataList()
            .Where(m => ((InventoryTrayEntry)m.Entry).EntryData.AbstractBoothTemplate.referenceId == aReferenceId)
            .Select(m => (InventoryTrayItemView)m.Target).Single();
        item.OnPointerDown(new PointerEventData(EventSystem.current));
        int count = Editor.ConventionFloorObjectList.Count;
        // The drag leaves the tray upward: the booth appears under the finger once it moves over the
        // floor's front, and follows it to the cell.
        Vector3 front = Floor(new Vector2(3, 11));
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
}
