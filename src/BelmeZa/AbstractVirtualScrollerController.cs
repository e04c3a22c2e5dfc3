using BelmeZa.Extension.Dotnet;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Moves the container to an anchor or a position and tracks which anchor the list rests on:
    /// every position change resets it to Custom and the subclass names the edge it touches.
    /// </summary>
    public abstract class AbstractVirtualScrollerController : AbstractScrolllistBehaviour, IVirtualScrollerController
    {
        /// <summary>
        /// Distance to an edge under which the list counts as resting on it.
        /// </summary>
        protected const float EPSILON = 0.01f;

        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IScrollListViewport m_Viewport;
        protected IVirtualScrollListController m_ScrollListController;
        protected VirtualScrollListEnum.EScrollDirection m_ScrollDirection;
        protected Vector2 m_ScrollSpeedScaler;

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);

            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Viewport = m_Config.ViewPort<IScrollListViewport>();
            m_ScrollListController = m_Config.ScrollList<IVirtualScrollListController>();

            CurrentScrollAnchor = GetDefaultScrollAnchor();

            m_ItemContainer.BoundChanged += OnItemContainerBoundChanged;
            m_ItemContainer.PositionChanged += OnItemContainerPositionChanged;
        }

        protected void OnDestroy()
        {
            if (m_ItemContainer.IsNotNullExt())
            {
                m_ItemContainer.BoundChanged -= OnItemContainerBoundChanged;
                m_ItemContainer.PositionChanged -= OnItemContainerPositionChanged;
            }

            m_ItemContainer = null;
            m_Viewport = null;
            m_ScrollListController = null;
            base.OnDestroy();
        }

        #region IVirtualScrollerController
        public virtual void ScrollTo(VirtualScrollListEnum.EScrollTo aPosition)
        {
            Vector3 lPosition = m_ItemContainer.LocalPosition;

            switch (aPosition)
            {
                case VirtualScrollListEnum.EScrollTo.Top:
                    lPosition.y = m_Viewport.Top - m_ItemContainer.MaxTop;
                    break;
                case VirtualScrollListEnum.EScrollTo.Bottom:
                    lPosition.y = m_Viewport.Bottom - m_ItemContainer.MaxBottom;
                    break;
                case VirtualScrollListEnum.EScrollTo.Left:
                    lPosition.x = m_Viewport.Left - m_ItemContainer.MaxLeft;
                    break;
                case VirtualScrollListEnum.EScrollTo.Right:
                    lPosition.x = m_Viewport.Right - m_ItemContainer.MaxRight;
                    break;
            }

            ScrollTo(lPosition);
        }

        public virtual void ScrollTo(Vector3 aPosition)
        {
            m_ItemContainer.TranslateTo(aPosition);
        }

        public VirtualScrollListEnum.EScrollTo CurrentScrollAnchor { get; protected set; }

        public abstract bool IsScrolling { get; }

        public virtual Vector2 ScrollSpeedScaler
        {
            get { return m_ScrollSpeedScaler; }
        }

        /// <summary>
        /// How far the content top is above the viewport top (0 when they line up).
        /// </summary>
        public virtual float DistanceFromTop
        {
            get { return m_ItemContainer.LocalPosition.y + m_ItemContainer.MaxTop - m_Viewport.Top; }
        }

        public virtual float DistanceFromBottom
        {
            get { return m_Viewport.Bottom - (m_ItemContainer.LocalPosition.y + m_ItemContainer.MaxBottom); }
        }

        public virtual float DistanceFromLeft
        {
            get { return m_Viewport.Left - (m_ItemContainer.LocalPosition.x + m_ItemContainer.MaxLeft); }
        }

        public virtual float DistanceFromRight
        {
            get { return m_ItemContainer.LocalPosition.x + m_ItemContainer.MaxRight - m_Viewport.Right; }
        }
        #endregion

        /// <summary>
        /// The edge the first item is laid from.
        /// </summary>
        protected VirtualScrollListEnum.EScrollTo GetDefaultScrollAnchor()
        {
            switch (m_Config.FillDirection)
            {
                case VirtualScrollListEnum.EFillDirection.BottomToTop:
                    return VirtualScrollListEnum.EScrollTo.Bottom;
                case VirtualScrollListEnum.EFillDirection.LeftToRight:
                    return VirtualScrollListEnum.EScrollTo.Left;
                case VirtualScrollListEnum.EFillDirection.RightToLeft:
                    return VirtualScrollListEnum.EScrollTo.Right;
                default:
                    return VirtualScrollListEnum.EScrollTo.Top;
            }
        }

        /// <summary>
        /// The content size changed, so the position read from it is refreshed.
        /// </summary>
        protected virtual void ItemContainerOnBoundChanged()
        {
            OnItemContainerPositionChanged();
        }

        protected abstract void ItemContainerOnPositionChanged();

        /// <summary>
        /// Sets CurrentScrollAnchor to the edge the list rests on; left as it is otherwise.
        /// </summary>
        protected abstract void RefreshAnchors();

        private void OnItemContainerBoundChanged()
        {
            ItemContainerOnBoundChanged();
        }

        private void OnItemContainerPositionChanged()
        {
            CurrentScrollAnchor = VirtualScrollListEnum.EScrollTo.Custom;
            RefreshAnchors();
            ItemContainerOnPositionChanged();
        }
    }
}
