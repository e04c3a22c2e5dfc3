/*
 * Computes per-axis clamp bounds for an item container, then clamps positions only on unlocked
 * axes. When content is smaller than the viewport, the bounds keep it inside the viewport.
 * Otherwise they let it overhang by extra paddings, sized so the first and last items can sit at
 * the viewport's centre. Init must run first, because the padding properties read item sizes by
 * index from the list it fetches. CenterOnChildDragBehaviour reads these bounds to decide where a
 * glide may snap.
 */
using UnityEngine;

namespace BelmeZa {
  internal class CenterOnChildClampBehaviour : ElasticBoundsClampBehaviour {
    #region Fields
    /// <summary>
    /// Item list resolved in Init. The padding properties index it at 0 and at Count - 1, so they
    /// need at least one item.
    /// </summary>
    protected IVirtualScrollListController m_ItemList;
    #endregion

    //---- Constructors ----
    public CenterOnChildClampBehaviour()
      : base() {
    }

    //---- Lifecycle ----
    public override void Init(IVirtualScrollListConfig aConfig) {
      base.Init(aConfig);
      // Bounds and paddings read this list, so they only work after Init has run.
      m_ItemList = aConfig.ScrollList<IVirtualScrollListController>();
    }

    /// <summary>
    /// Lowest allowed position per axis. A locked axis gets negative infinity. If the viewport is
    /// larger than the content, the bound is the gap between the viewport's and the content's left
    /// or bottom edges. Otherwise it is the negated overhang of the content past the right or top
    /// edge, minus the right or top padding.
    /// </summary>
    public override Vector2 LowClampBounds {
      get {
        Vector2 lViewportDifference = Vector2.zero;
        if (m_LockX) {
          lViewportDifference.x = float.NegativeInfinity;
        } else if (m_Viewport.Width > m_ItemContainer.MaxWidth) {
          lViewportDifference.x = m_Viewport.Left - m_ItemContainer.MaxLeft;
        } else {
          lViewportDifference.x = -(m_ItemContainer.MaxRight - m_Viewport.Right) - ViewPortRightPadding;
        }

        if (m_LockY) {
          lViewportDifference.y = float.NegativeInfinity;
        } else if (m_Viewport.Height > m_ItemContainer.MaxHeight) {
          lViewportDifference.y = m_Viewport.Bottom - m_ItemContainer.MaxBottom;
        } else {
          lViewportDifference.y = -(m_ItemContainer.MaxTop - m_Viewport.Top) - ViewPortTopPadding;
        }
        return lViewportDifference;
      }
    }

    /// <summary>
    /// Mirror of LowClampBounds. A locked axis gets positive infinity. A larger viewport gives the
    /// right or top edge gap. Otherwise it is the negated left or bottom overhang plus the left or
    /// bottom padding.
    /// </summary>
    public override Vector2 HighClampBounds {
      get {
        Vector2 lViewportDifference = Vector2.zero;
        if (m_LockX) {
          lViewportDifference.x = float.PositiveInfinity;
        } else if (m_Viewport.Width > m_ItemContainer.MaxWidth) {
          lViewportDifference.x = m_Viewport.Right - m_ItemContainer.MaxRight;
        } else {
          lViewportDifference.x = -(m_ItemContainer.MaxLeft - m_Viewport.Left) + ViewPortLeftPadding;
        }

        if (m_LockY) {
          lViewportDifference.y = float.PositiveInfinity;
        } else if (m_Viewport.Height > m_ItemContainer.MaxHeight) {
          lViewportDifference.y = m_Viewport.Top - m_ItemContainer.MaxTop;
        } else {
          lViewportDifference.y = -(m_ItemContainer.MaxBottom - m_Viewport.Bottom) + ViewPortBottomPadding;
        }
        return lViewportDifference;
      }
    }

    //---- Methods ----
    //---Protected---
    protected override Vector3 Clamp_Internal(Vector3 aValue) {
      // Locked axes pass through untouched.
      if (!m_LockX) {
        aValue.x = ClampHorizontal(aValue.x);
      }

      if (!m_LockY) {
        aValue.y = ClampVertical(aValue.y);
      }

      return aValue;
    }

    /// <summary>
    /// Starts from the gap on each side of a centred first item, (viewport - size) / 2. While it
    /// still fits, it subtracts each next centre-to-centre step (half of both sizes plus
    /// PaddingBetweenItems). Example: height 100, items 20 high, spacing 5 gives 40, then 40 - 25 =
    /// 15; the next step of 25 exceeds 15, so the result is 15.
    /// </summary>
    protected float ViewPortTopPadding {
      get {
        float lMaxSize = m_Viewport.Height;
        float lPadding = (lMaxSize - m_ItemList[0].Size.y) / 2;

        for (int i = 1; i < m_ItemList.Count; i++) {
          float lCurrent = m_ItemList[i - 1].Size.y;
          float lNext = m_ItemList[i].Size.y;
          float lItemPadding = (lCurrent + lNext) / 2 + m_Config.PaddingBetweenItems;
          if (lItemPadding > lPadding) {
            break;
          }
          lPadding -= lItemPadding;
        }
        return lPadding;
      }
    }

    /// <summary>
    /// Same walk as ViewPortTopPadding, but starting from the last item and stepping toward lower
    /// indices.
    /// </summary>
    protected float ViewPortBottomPadding {
      get {
        float lMaxSize = m_Viewport.Height;
        int lBottomItemIndex = m_ItemList.Count - 1;
        float lPadding = (lMaxSize - m_ItemList[lBottomItemIndex].Size.y) / 2;

        for (int i = lBottomItemIndex - 1; i > 0; i--) {
          float lCurrent = m_ItemList[i + 1].Size.y;
          float lNext = m_ItemList[i].Size.y;
          float lItemPadding = (lCurrent + lNext) / 2 + m_Config.PaddingBetweenItems;
          if (lItemPadding > lPadding) {
            break;
          }
          lPadding -= lItemPadding;
        }
        return lPadding;
      }
    }

    /// <summary>
    /// Width-based counterpart of ViewPortTopPadding, starting at the first item.
    /// </summary>
    protected float ViewPortLeftPadding {
      get {
        float lMaxSize = m_Viewport.Width;
        float lPadding = (lMaxSize - m_ItemList[0].Size.x) / 2;

        for (int i = 1; i < m_ItemList.Count; i++) {
          float lCurrent = m_ItemList[i - 1].Size.x;
          float lNext = m_ItemList[i].Size.x;
          float lItemPadding = (lCurrent + lNext) / 2 + m_Config.PaddingBetweenItems;
          if (lItemPadding > lPadding) {
            break;
          }
          lPadding -= lItemPadding;
        }
        return lPadding;
      }
    }

    /// <summary>
    /// Width-based counterpart of ViewPortBottomPadding, starting at the last item.
    /// </summary>
    protected float ViewPortRightPadding {
      get {
        float lMaxSize = m_Viewport.Width;
        int lRightItemIndex = m_ItemList.Count - 1;
        float lPadding = (lMaxSize - m_ItemList[lRightItemIndex].Size.x) / 2;

        for (int i = lRightItemIndex - 1; i > 0; i--) {
          float lCurrent = m_ItemList[i + 1].Size.x;
          float lNext = m_ItemList[i].Size.x;
          float lItemPadding = (lCurrent + lNext) / 2 + m_Config.PaddingBetweenItems;
          if (lItemPadding > lPadding) {
            break;
          }
          lPadding -= lItemPadding;
        }
        return lPadding;
      }
    }
  }
}
