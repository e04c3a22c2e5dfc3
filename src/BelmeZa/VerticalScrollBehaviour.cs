/*
 * Scrolls the item container vertically, either to an item, to an absolute offset, or to a
 * fraction of the content height. Each request ends in ScrollTo(false, position), with x and z
 * kept from the current position.
 */
using UnityEngine;

namespace BelmeZa
{
    public class VerticalScrollBehaviour : AbstractScrollBehaviour
    {
        public override void ScrollTo(int aIndex)
        {
            if (aIndex < 0 || aIndex >= this.m_ItemList.Count)
                return;
            
            // Combined with ScrollTo(float), the two MaxTop terms cancel, so the container's y
            // becomes the negated item y. An item at y -300 puts the container at 300. Indices
            // outside the list are ignored.
            this.ScrollTo(-this.m_ItemList[aIndex].Position.y + this.m_ItemContainer.MaxTop);
        }

        public override void ScrollTo(float aPosition)
        {
            var pos = this.m_ItemContainer.LocalPosition;
            pos.y = -this.m_ItemContainer.MaxTop + aPosition;
            this.ScrollTo(false, pos);
        }

        public override void ScrollToPercent(float aPercent)
        {
            aPercent = Mathf.Clamp01(aPercent);
            // The fraction is clamped to [0, 1]. A value of 0.5 with a MaxHeight of 1000 scrolls
            // to 500.
            this.ScrollTo(this.m_ItemContainer.MaxHeight * aPercent);
        }
    }
}
