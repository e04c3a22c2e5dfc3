/*
 * Vertical scroller controller: Init sets the direction and a y-only scroll speed and always asks
 * the config for a scrollbar. Container bound changes pass the content height to the scrollbar,
 * container moves turn the vertical offset into a 0 to 1 handle value, and RefreshAnchors picks
 * the top or bottom anchor when the content sits against that edge.
 */
using System;
using BelmeZa.Extension.Dotnet;

namespace BelmeZa
{
    public class VirtualScrollerControllerVertical : AbstractVirtualScrollerController
    {
        protected IVirtualScrollbar m_Scrollbar;

        #region IList

        public override bool IsScrolling
        {
            get { return m_Scrollbar != null && m_Scrollbar.IsScrolling; }
        }

        #endregion

        #region IVirtualScrollListInit

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ScrollDirection = VirtualScrollListEnum.EScrollDirection.Vertical;
            m_ScrollSpeedScaler = new UnityEngine.Vector2(0,m_Config.ScrollSpeed);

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
            // Returning here also skips the base call, so base handling of bound changes runs only
            // with a scrollbar.
            if (m_Scrollbar.IsNullExt())
            {
                return;
            }

            m_Scrollbar.SetContentSize(m_ItemContainer.MaxHeight);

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

            // Viewport Top 0 and Height 300, MaxTop 0, MaxHeight 900 and container y 300 give 300
            // over 600 excess, a handle value of 0.5; the value is 0 at the top and when the
            // content fits.
            var distanceFromTop = m_ItemContainer.LocalPosition.y - (m_Viewport.Top - m_ItemContainer.MaxTop);
            var totalExcessBounds = m_ItemContainer.MaxHeight - m_Viewport.Height;
            var value = totalExcessBounds <= 0 ? 0f : UnityEngine.Mathf.Clamp01(distanceFromTop / totalExcessBounds);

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

            // Top is tested last, so it wins when both edges are within EPSILON; if neither is,
            // the anchor is kept.
            if (Math.Abs(DistanceFromBottom) < EPSILON)
            {
                CurrentScrollAnchor = VirtualScrollListEnum.EScrollTo.Bottom;
            }

            if (Math.Abs(DistanceFromTop) < EPSILON)
            {
                CurrentScrollAnchor = VirtualScrollListEnum.EScrollTo.Top;
            }
        }

        #endregion
    }
}
