/*
 * Maps a horizontal scrollbar to the item container. The handle is sized to the visible share of
 * the content, the bar is hidden when the content fits, and a handle value is turned into an x
 * offset.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollbarHorizontal : AbstractVirtualScrollbar
    {
         protected override void UpdateHandleSize()
        {
            if (this.m_Config.AutoScaleHandle && this.m_ContentSize > 0)
            {
                // A width of 400 with content of 1600 gives 0.25, raised to MinHandleSize if that
                // is larger and capped at 1.
                this.m_ScrollBar.size = Mathf.Max(this.m_Config.MinHandleSize, Mathf.Min(1, this.Width / this.m_ContentSize));
            }
        }

        protected override void UpdateVisibility()
        {
            if (this.m_Config.AutoHideScrollbar)
            {
                this.gameObject.SetActive(this.m_ContentSize > 0 && this.Width <= this.m_ContentSize);
            }
        }

        protected override void ApplyScroll(float aValue)
        {
            // A value of 0 aligns the content's left with the viewport's left. A value of 1 shifts
            // it further left by the full overflow, MaxWidth minus the viewport width.
            var pos = new Vector2(this.m_Viewport.Left - this.m_ItemContainer.MaxLeft -(this.m_ItemContainer.MaxWidth - this.m_Viewport.Width) * aValue, 0);
            this.m_ScrollBehaviour.ScrollTo((Vector3) pos);
        }
    }
}
