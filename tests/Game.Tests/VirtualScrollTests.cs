using BelmeZa;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The virtual scroll lists (022): a vertical list built in code, scrolled by drag frame by frame.</summary>
public class VirtualScrollTests
{
    private const string ROW_GUID = "VirtualScrollTests.Row";

    /// <summary>A 200x50 row renderer prefab, reached through an RData as the game's lists do.</summary>
    private static RData RowRData()
    {
        using (EngineLoop.AssetScope())
        {
            GameObject prefab = new GameObject("Row", typeof(RectTransform));
            ((RectTransform) prefab.transform).sizeDelta = new Vector2(200, 50);
            prefab.AddComponent<VirtualScrollItem>();
            Resources.Register("Scroll/Row", prefab);
        }
        RDataDictionary.AddValue(ROW_GUID, new RDataValue("Scroll", "Row", typeof(GameObject)));
        return new RData(ROW_GUID);
    }

    /// <summary>A list with a 200x200 mask (ten rows rendered at once) and the pieces a prefab would carry.</summary>
    private static VirtualScrollList BuildList()
    {
        GameObject root = new GameObject("List", typeof(RectTransform));
        root.SetActive(false);
        CanvasScaler scaler = root.AddComponent<CanvasScaler>();
        scaler.referenceResolution = new Vector2(Screen.width, Screen.height);

        GameObject mask = new GameObject("Mask", typeof(RectTransform));
        ((RectTransform) mask.transform).sizeDelta = new Vector2(200, 200);
        mask.transform.SetParent(root.transform, false);

        GameObject functionalities = new GameObject("Functionalities");
        functionalities.transform.SetParent(root.transform, false);
        functionalities.AddComponent<DefaultVirtualScrollListController>();
        functionalities.AddComponent<ScrollListViewport>();
        functionalities.AddComponent<VirtualScrollListItemContainer>();
        functionalities.AddComponent<DefaultPositioningBehaviour>();
        functionalities.AddComponent<VirtualScrollerControllerVertical>();
        functionalities.AddComponent<FixedBoundsClampBehaviour>();

        VirtualScrollListConfig config = root.AddComponent<VirtualScrollListConfig>();
        config.m_CanvasTransform = (RectTransform) root.transform;
        config.m_Mask = mask;
        config.m_FunctionalitiesContainer = functionalities;
        config.m_FillDirection = VirtualScrollListEnum.EFillDirection.TopToBottom;

        VirtualScrollList list = root.AddComponent<VirtualScrollList>();
        root.SetActive(true);
        return list;
    }

    private static void Drag(VirtualScrollList aList, float aDeltaY)
    {
        var input = aList.GetComponentInChildren<VirtualScrollDragInput>();
        var data = new PointerEventData(null) { delta = new Vector2(0, aDeltaY) };
        input.OnBeginDrag(data);
        input.OnDrag(data);
        input.OnEndDrag(data);
        EngineLoop.Step();
    }

    private static int ActiveRenderers(IVirtualScrollListItemContainer aContainer)
    {
        return aContainer.RectTransform.GetComponentsInChildren<VirtualScrollItem>().Length;
    }

    [Fact]
    public void ScrollingMovesTheRenderedWindowAndClampsAtTheContentEdges()
    {
        EngineLoop.Reset();
        RData row = RowRData();
        VirtualScrollList list = BuildList();
        for (int i = 0; i < 20; i++) list.AddItem(new VirtualScrollEntry(row, i));
        EngineLoop.Step();

        var positioning = list.GetListComponent<IPositioningBehaviour>();
        var container = list.GetListComponent<IVirtualScrollListItemContainer>();
        var scroller = list.GetListComponent<IVirtualScrollerController>();

        // Rows of 50 stacked down from the viewport top (y 100): rows 0..9 are rendered.
        Assert.Equal(100f, container.LocalPosition.y);
        Assert.Equal(-1000f, container.MaxBottom);
        Assert.Equal(VirtualScrollListEnum.EScrollTo.Top, scroller.CurrentScrollAnchor);
        Assert.Equal((0, 1, 10), (positioning.BeginIndex, positioning.MidIndex, positioning.EndIndex));
        Assert.Null(list.GetItemAt(10).Target);
        Assert.Equal(10, ActiveRenderers(container));
        IVirtualScrollItem firstRenderer = list.GetItemAt(0).Target;

        // 300 down: row 7 is at the centre; rows 0-1 are hidden and their renderers pooled.
        Drag(list, 300);
        Assert.Equal(400f, container.LocalPosition.y);
        Assert.Equal((2, 7, 12), (positioning.BeginIndex, positioning.MidIndex, positioning.EndIndex));
        Assert.Null(list.GetItemAt(1).Target);
        Assert.Equal(VirtualScrollListEnum.EScrollItemInfoState.Displayed, list.GetItemAt(11).State);
        Assert.NotNull(list.GetItemAt(11).Target);
        Assert.Equal(10, ActiveRenderers(container));

        // Past the end: the last row's bottom stops on the viewport bottom; the window ends at the list end.
        Drag(list, 5000);
        Assert.Equal(900f, container.LocalPosition.y);
        Assert.Equal((10, 20), (positioning.BeginIndex, positioning.EndIndex));
        Assert.Equal(VirtualScrollListEnum.EScrollTo.Bottom, scroller.CurrentScrollAnchor);
        Assert.True(firstRenderer.MetaData.Index >= 10); // row 0's renderer now shows a row of the new window

        // A list resting on its bottom stays there when a row is appended.
        list.AddItem(new VirtualScrollEntry(row, 20));
        EngineLoop.Step();
        Assert.Equal(950f, container.LocalPosition.y);
        Assert.NotNull(list.GetItemAt(20).Target);

        // Back past the start: clamped on the top edge.
        Drag(list, -5000);
        Assert.Equal(100f, container.LocalPosition.y);
        Assert.Equal(VirtualScrollListEnum.EScrollTo.Top, scroller.CurrentScrollAnchor);
        Assert.Equal(10, ActiveRenderers(container));
    }

    [Fact]
    public void DampFloatGlidesForwardAndStopsWhereItsSpeedRunsOut()
    {
        // Speed 10 against deceleration 5 travels 10² / (4 * 5) = 5.
        DampFloat damp = DampFloat.Start(10f, 5f, 0f, 0f);
        float value;
        Assert.False(damp.Update(0.5f, out value));
        Assert.True(damp.Update(2f, out value));
        Assert.Equal(5f, value);
    }
}
