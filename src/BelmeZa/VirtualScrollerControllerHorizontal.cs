/*
 * Horizontal scroller controller: Init sets the direction and an x-only scroll speed and, when the
 * config asks for one, fetches a scrollbar. Container bound changes pass the content width to the
 * scrollbar, container moves turn the horizontal offset into a 0 to 1 handle value, and
 * RefreshAnchors picks the left or right anchor when the content sits against that edge.
 */
using System;
using UnityEngine;
using BelmeZa.Extension.Dotnet;

namespace BelmeZa
{
    public class VirtualScrollerControllerHorizontal : AbstractVirtualScrollerController
    {
        protected IVirtualScrollbar m_Scrollbar;

        #region IList

        public override bool IsScrolling
        {
            // Reports scrolling only while a scrollbar exists and says it is scrolling.
            get { return m_Scrollbar.IsNotNullExt() && m_Scrollbar.IsScrolling; }
        }

        #endregion

        #region IVirtualScrollListInit

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ScrollDirection = VirtualScrollListEnum.EScrollDirection.Horizontal;
            m_ScrollSpeedScaler = new Vector2(m_Config.ScrollSpeed, 0);

            if (m_Config.UseScrollbar == false)
            {
                return;
            }

            m_Scrollbar = m_Config.Scrollbar<IVirtualScrollbar>();
        }

        #endregion

        protected void OnDestroy()
        {
            m_Scrollbar = null;

            base.OnDestroy();
        }

        #region overrides

        protected override void ItemContainerOnBoundChanged()
        {
            // With no scrollbar the method returns before the base call, so the base handling of
            // bound changes runs only when a scrollbar is present.
            if (m_Scrollbar.IsNullExt())
            {
                return;
            }

            m_Scrollbar.SetContentSize(m_ItemContainer.MaxWidth);

            base.ItemContainerOnBoundChanged();
        }

        protected override void ItemContainerOnPositionChanged()
        {
            UpdateScrollbarHandle();
        }

        protected virtual void UpdateScrollbarHandle()
        {
            if (m_Scrollbar.IsNullExt() || IsScrolling)
            {
                return;
            }

            // Viewport Left 0 and Width 200, MaxLeft 0, MaxWidth 1000 and container x -400 give a
            // distance of 400 over 800 excess, a handle value of 0.5; content no wider than the
            // viewport gives 0.
            var distanceFromLeftSide = m_Viewport.Left - m_ItemContainer.MaxLeft - m_ItemContainer.LocalPosition.x;
            var totalExcessBounds = m_ItemContainer.MaxWidth - m_Viewport.Width;
            var value = totalExcessBounds <= 0 ? 0f : Mathf.Clamp01(distanceFromLeftSide / totalExcessBounds);

            UpdateScrollbarHandle(value);
        }

        protected virtual void UpdateScrollbarHandle(float aValue)
        {
            if (m_Scrollbar.IsNotNullExt() && !IsScrolling)
            {
                m_Scrollbar.SetHandleValue(aValue);
            }
        }
        #endregion

        #region AbstractVirtualScrollerController

        protected override void RefreshAnchors()
        {
            if (m_ScrollListController.Count == 0)
            {
                CurrentScrollAnchor = GetDefaultScrollAnchor();
                return;
            }

            // Left is tested after Right, so when both edges are within EPSILON, as when the
            // content fits, Left wins; if neither is, the anchor is unchanged.
            if (Math.Abs(DistanceFromRight) < EPSILON)
            {
                CurrentScrollAnchor = VirtualScrollListEnum.EScrollTo.Right;
            }

            if (Math.Abs(DistanceFromLeft) < EPSILON)
            {
                CurrentScrollAnchor = VirtualScrollListEnum.EScrollTo.Left;
            }
        }
        #endregion

    }
}
