/*
 * Maps a vertical scrollbar to the item container. The handle is sized to the visible share of the
 * content, the bar is hidden when the content fits, and a handle value is turned into a y offset.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollbarVertical : AbstractVirtualScrollbar
    {
        protected override void UpdateHandleSize()
        {
            if (this.m_Config.AutoScaleHandle && this.m_ContentSize > 0)
            {
                // A height of 300 with content of 1200 gives 0.25, raised to MinHandleSize if that
                // is larger and capped at 1.
                this.m_ScrollBar.size = Mathf.Max(this.m_Config.MinHandleSize, Mathf.Min(1, this.Height / this.m_ContentSize));
            }
        }

        protected override void UpdateVisibility()
        {
            if (this.m_Config.AutoHideScrollbar)
            {
                this.gameObject.SetActive(this.m_ContentSize > 0 && this.Height <= this.m_ContentSize);
            }
        }

        protected override void ApplyScroll(float aValue)
        {
            // A value of 0 aligns the content's top with the viewport's top. Each step toward 1
            // raises y by the overflow, MaxHeight minus the viewport height, times the value.
            var pos = new Vector2(0, (this.m_ItemContainer.MaxHeight - this.m_Viewport.Height) * aValue + (this.m_Viewport.Top - this.m_ItemContainer.MaxTop));
            this.m_ScrollBehaviour.ScrollTo((Vector3) pos);
        }
    }
}
