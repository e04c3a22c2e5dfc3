using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    /// <summary>
    /// Drives a UI Scrollbar on the same object: the scroller gives the content length and the
    /// handle value, and a value the user sets is turned into a scroll by the subclass.
    /// </summary>
    public abstract class AbstractVirtualScrollbar : AbstractScrolllistBehaviour, IVirtualScrollbar
    {
        protected Scrollbar m_ScrollBar;
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IScrollListViewport m_Viewport;
        protected IScrollBehaviour m_ScrollBehaviour;
        protected float m_ContentSize;

        private bool m_Enabled = true;
        private bool m_SettingHandle;

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);

            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Viewport = m_Config.ViewPort<IScrollListViewport>();
            m_ScrollBehaviour = m_Config.GetBehaviour<IScrollBehaviour>();
            m_ScrollBar = GetComponent<Scrollbar>();
            m_ScrollBar.onValueChanged.AddListener(OnScrollbarValueChanged);

            UpdateHandleSize();
            UpdateVisibility();
        }

        protected void OnDestroy()
        {
            if (m_ScrollBar != null)
            {
                m_ScrollBar.onValueChanged.RemoveListener(OnScrollbarValueChanged);
            }

            m_ScrollBar = null;
            m_ItemContainer = null;
            m_Viewport = null;
            m_ScrollBehaviour = null;
            base.OnDestroy();
        }

        public virtual void SetContentSize(float aSize)
        {
            m_ContentSize = aSize;
            UpdateHandleSize();
            UpdateVisibility();
        }

        /// <summary>
        /// Moves the handle without scrolling the list back.
        /// </summary>
        public virtual void SetHandleValue(float aValue)
        {
            m_SettingHandle = true;
            m_ScrollBar.value = aValue;
            m_SettingHandle = false;
        }

        public bool IsScrolling { get; private set; }

        public virtual bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        /// <summary>
        /// Visible length along the bar.
        /// </summary>
        protected float Height
        {
            get { return m_Viewport.Height; }
        }

        protected float Width
        {
            get { return m_Viewport.Width; }
        }

        protected abstract void UpdateHandleSize();

        protected abstract void UpdateVisibility();

        /// <summary>
        /// Scrolls the list to the bar value in [0..1].
        /// </summary>
        protected abstract void ApplyScroll(float aValue);

        private void OnScrollbarValueChanged(float aValue)
        {
            if (m_SettingHandle || !m_Enabled)
            {
                return;
            }

            IsScrolling = true;
            ApplyScroll(aValue);
            IsScrolling = false;
        }
    }
}
