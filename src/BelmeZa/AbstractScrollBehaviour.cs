using BelmeZa.Extension.Dotnet;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Common scroll entry points: positions and anchors go to the container (through its clamp),
    /// models and objects are turned into item indexes, and mouse wheel deltas move the container.
    /// Subclasses map an index, an offset and a percent onto their axis.
    /// </summary>
    public abstract class AbstractScrollBehaviour : AbstractScrolllistBehaviour, IScrollBehaviour
    {
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IVirtualScrollListController m_ItemList;
        protected IVirtualScrollerController m_Scroller;
        protected IMouseWheelController m_MouseWheel;

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);

            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_ItemList = m_Config.ScrollList<IVirtualScrollListController>();
            m_Scroller = m_Config.Scroller<IVirtualScrollerController>();

            m_MouseWheel = m_Config.MouseWheelController<IMouseWheelController>();
            if (m_MouseWheel.IsNotNullExt())
            {
                m_MouseWheel.Scroll += OnMouseWheelScroll;
            }
        }

        protected void OnDestroy()
        {
            if (m_MouseWheel.IsNotNullExt())
            {
                m_MouseWheel.Scroll -= OnMouseWheelScroll;
            }

            m_MouseWheel = null;
            m_ItemContainer = null;
            m_ItemList = null;
            m_Scroller = null;
            base.OnDestroy();
        }

        public virtual void ScrollTo(Vector3 aValue)
        {
            ScrollTo(false, aValue);
        }

        /// <summary>
        /// aForce moves the container itself at once; otherwise the move is asked of the scroller.
        /// </summary>
        public virtual void ScrollTo(bool aForce, Vector3 aScrollPosition)
        {
            if (aForce || m_Scroller.IsNullExt())
            {
                m_ItemContainer.TranslateTo(aScrollPosition);
            }
            else
            {
                m_Scroller.ScrollTo(aScrollPosition);
            }
        }

        public virtual void ScrollTo(VirtualScrollListEnum.EScrollTo aValue)
        {
            ScrollTo(false, aValue);
        }

        /// <summary>
        /// The scroller knows where each anchor lies, so both forms go through it.
        /// </summary>
        public virtual void ScrollTo(bool aForce, VirtualScrollListEnum.EScrollTo aScrollPosition)
        {
            m_Scroller.ScrollTo(aScrollPosition);
        }

        public abstract void ScrollTo(int aIndex);

        public abstract void ScrollTo(float aPosition);

        public abstract void ScrollToPercent(float aPercent);

        /// <summary>
        /// Scrolls to the item holding this entry; an entry not in the list is ignored.
        /// </summary>
        public virtual void ScrollTo(IVirtualScrollEntry aModel)
        {
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                if (m_ItemList[i].Entry == aModel)
                {
                    ScrollTo(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Scrolls to the item whose entry carries this data; unknown data is ignored.
        /// </summary>
        public virtual void ScrollToObject(object aObject)
        {
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                if (Equals(m_ItemList[i].Data, aObject))
                {
                    ScrollTo(i);
                    return;
                }
            }
        }

        protected virtual void OnMouseWheelScroll(Vector2 aDelta)
        {
            ScrollTo(true, m_ItemContainer.LocalPosition + (Vector3) aDelta);
        }
    }
}
