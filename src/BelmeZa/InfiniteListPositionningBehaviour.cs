/*
 * Keeps a looping list's items laid out around whichever item sits closest to the container's
 * position, and shows only a window of them. RefreshInfiniteLoop lays out every item on both sides
 * of that centre item. UpdateVisibleItems then marks about MaxDisplayCount of them Displayed and
 * hides the rest. ItemPositionCloserTo and GetItemPosition find a snap position far from the
 * container by stepping rects outward from the centre item. Each of these sets m_Indexing around
 * the centre item before calling GetMetaData with signed offsets, and sets it back to 0 when done.
 */
using System;
using System.Collections.Generic;
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using UnityEngine.Profiling;

namespace BelmeZa
{
    public class InfiniteListPositionningBehaviour : DefaultPositioningBehaviour
    {
        /// <summary>
        /// Lays out every item relative to the one closest to the container position: items at
        /// positive offsets are placed after their predecessor, and items at negative offsets
        /// before their successor. Lists shorter than MaxDisplayCount are left as they are.
        /// </summary>
        protected void RefreshInfiniteLoop()
        {
            if (this.m_ItemList.Count < this.m_Config.MaxDisplayCount)
            {
                return;
            }
            var index = this.ItemCloserToPosition(this.m_ItemContainer.LocalPosition).Index;
            // Mathf.RoundToInt rounds .5 to the even number. With 7 items, max = 4: offsets 1..4
            // go forward, min = -3, so offsets -1 and -2 go backward, which with offset 0 makes 7.
            // With 5 items, max = 2 and offsets -1 and -2 go backward.
            var max   = Mathf.RoundToInt(this.m_ItemList.Count * 0.5f);
            
            // GetMetaData offsets are taken relative to the centre item only while m_Indexing
            // holds its index.
            this.m_Indexing.New(this.m_ItemList.Count - 1, index);
            for (int i = 1; i <= max; i++)
                this.PositionItemFromPrevious(this.GetMetaData(i), this.GetMetaData(i - 1));
            
            // The backward loop places the items not placed forward, so both directions
            // together cover the whole list.
            var min = max - this.m_ItemList.Count;
            for (int i = -1; i > min; i--)
                this.PositionItemFromNext(this.GetMetaData(i), this.GetMetaData(i + 1));
            
            // Setting m_Indexing back to 0 makes later lookups start from index 0 again.
            this.m_Indexing.New(this.m_ItemList.Count - 1, 0);
        }

        protected override void CenterIndexChanged()
        {
            base.CenterIndexChanged();
            this.UpdateVisibleItems();
        }

        protected override void OnItemSizeChanged(int aIndex)
        {
            base.OnItemSizeChanged(aIndex);
            this.UpdateVisibleItems();
        }

        /// <summary>
        /// Re-lays out the loop, then marks a window around the centre item as Displayed. Items
        /// that were displayed but fall outside the window are set to Hidden.
        /// </summary>
        protected override void UpdateVisibleItems()
        {
            if (this.m_ItemList.Count <= 0)
            {
                return;
            }
            
            this.RefreshInfiniteLoop();
            
            var index = this.ItemCloserToPosition(this.m_ItemContainer.LocalPosition).Index;
            // With MaxDisplayCount 5, max = 2 and offsets 0..2 are shown. If the item count is
            // odd, min = -3 and offsets -1 and -2 are added, giving 5. If it is even, min = -2 and
            // only -1 is added, giving 4.
            var max   = Mathf.RoundToInt(this.m_Config.MaxDisplayCount * 0.5f);
            var tmp   = new List<IVirtualScrollItemMetaData>();

            this.m_Indexing.New(this.m_ItemList.Count - 1, index);
            for (int i = 0; i <= max; i++)
            {
                var metaData = this.GetMetaData(i);
                metaData.ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Displayed);
                tmp.Add(metaData);
            }
            
            var min = (this.m_ItemList.Count % 2 == 1) ? -(max + 1) : -max;
            for (int i = -1; i > min; i--)
            {
                var metaData = this.GetMetaData(i);
                metaData.ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Displayed);
                tmp.Add(metaData);
            }

            
            // Walks backwards so that RemoveAt does not shift the entries still to be checked.
            // Membership uses List.Contains, so it relies on the metadata's equality.
            for (int i = this.m_DisplayList.Count - 1; i >= 0; i--)
            {
                if (!tmp.Contains(this.m_DisplayList[i]))
                {
                    this.m_DisplayList[i].ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Hidden);
                    this.m_DisplayList.RemoveAt(i);
                }
            }
            this.m_DisplayList = tmp;
            
            this.m_Indexing.New(this.m_ItemList.Count - 1, 0);
        }

        /// <summary>
        /// Targets within MaxHeight of the container position go to the base logic, even on the
        /// horizontal branches. Farther targets are resolved by stepping item rects outward from
        /// the centre item, with the direction picked by comparing y first and then x.
        /// </summary>
        public override Vector2 ItemPositionCloserTo(Vector2 aPosition)
        {
            Vector2 pos;
            if (Vector2.Distance(aPosition, this.m_ItemContainer.LocalPosition) < this.m_ItemContainer.MaxHeight)
            {
                 pos = base.ItemPositionCloserTo(aPosition);
            }

            else if (aPosition.y < this.m_ItemContainer.LocalPosition.y)
            { 
                // Stepping downward: each new rect's y is the previous y plus item height plus
                // padding. With prev.y 0, height 100 and padding 10, the next y is 110.
                pos = this.GetItemPosition(
                    (int a) => --a,
                    (Rect  a) => a.y,
                    (aAdjacent, aItemSize, aRect) => new Rect {x = aRect.x, y = aAdjacent + (aItemSize + this.m_Config.PaddingBetweenItems), width = aRect.width, height = aItemSize},
                    (a) => a.Height,
                    (a) => (Mathf.Abs(aPosition.y + a.y))
                );
            }
            
            else if (aPosition.y > this.m_ItemContainer.LocalPosition.y)
            {
                pos = this.GetItemPosition(
                    (int a) => ++a,
                    (Rect  a) => a.y - a.height,
                    (aAdjacent, aItemSize, aRect) => new Rect {x = aRect.x, y = aAdjacent - this.m_Config.PaddingBetweenItems, width = aRect.width, height = aItemSize},
                    (a) => a.Height,
                    (a) => (Mathf.Abs(aPosition.y + a.y))
                );
            }
            
            else if (aPosition.x < this.m_ItemContainer.LocalPosition.x)
            {
                pos = this.GetItemPosition(
                    (int a) => ++a,
                    (Rect  a) => a.x,
                    (aAdjacent, aItemSize, aRect) => new Rect {x = aAdjacent + (aItemSize + this.m_Config.PaddingBetweenItems), y = aRect.y, width = aItemSize, height = aRect.height},
                    (a) => a.Width,
                    (a) => (Mathf.Abs(aPosition.x + a.x))
                );
            }
            
            else if (aPosition.x > this.m_ItemContainer.LocalPosition.x)
            {
                pos = this.GetItemPosition(
                    (int a) => --a,
                    (Rect  a) => a.x - a.width,
                    (aAdjacent, aItemSize, aRect) => new Rect {x = aAdjacent - this.m_Config.PaddingBetweenItems, y = aRect.y, width = aItemSize, height = aRect.height},
                    (a) => a.Width,
                    (a) => (Mathf.Abs(aPosition.x + a.x))
                );
            }
            
            else
            {
                pos = base.ItemPositionCloserTo(aPosition);
            }
            return pos;
        }

        /// <summary>
        /// Walks outward from the centre item's bounds. Each step advances the offset, takes an
        /// edge of the previous rect, and builds the next rect from that edge and the item's size.
        /// The walk stops at the first rect whose distance grows, and returns the previous rect's
        /// position, which is the closest rect found.
        /// </summary>
        protected virtual Vector2 GetItemPosition(
            Func<int,int>                                    aIndexUpdate,
            Func<Rect,float>                                 aAdjacentValue,
            Func<float,float,Rect,Rect>                      aNewRect,
            Func<IVirtualScrollItemMetaData,float>           aItemSize,
            Func<Rect,float>                                 aDistance
        )
        {
            Vector2 rPos;
            var     baseIndex  = 0;
            
            var     prevMetadDt = this.ItemCloserToPosition(this.m_ItemContainer.LocalPosition);
            
            this.m_Indexing.New(this.m_ItemList.Count - 1, prevMetadDt.Index);
            // Starting at float.MaxValue means the first step can never stop the walk.
            var     prevDist = float.MaxValue;
            var     prevRect = prevMetadDt.Bounds;
            
            while (true)
            {
                baseIndex = aIndexUpdate.Invoke(baseIndex);

                var adj     = aAdjacentValue.Invoke(prevRect);

                var metaDt  = this.GetMetaData(baseIndex);
                var newRect = aNewRect.Invoke(adj, aItemSize.Invoke(metaDt), prevRect);
                
                // The distance lambdas add the target to the rect coordinate, so the distance is
                // zero when the rect sits at the negated target.
                var newDist = aDistance.Invoke(newRect);

                if (newDist > prevDist)
                {
                    rPos = prevRect.position;
                    break;
                }
                 
                prevDist = newDist;
                prevRect = newRect;
            }
            this.m_Indexing.New(this.m_ItemList.Count - 1, 0);
            return rPos;
        }
    }
}
