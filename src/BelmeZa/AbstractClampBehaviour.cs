/*
 * Works out the range of positions a scroll list's item container may take, and clamps candidate
 * positions into that range. Init pulls the container, viewport and scroll behaviour from the
 * config and uses the fill direction to pick which axis to skip. Clamp and ClampIfRequired then go
 * through Clamp_Internal to the per-axis clamps, which read the bounds fresh from the viewport and
 * container on every call. Init must run before any clamp, because the bounds use the fields it
 * sets.
 */
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Keeps the container inside the content bounds: on each free axis the content either covers
    /// the viewport or, when smaller, stays inside it. The axis the list does not scroll along is
    /// locked (left unclamped).
    /// </summary>
    public abstract class AbstractClampBehaviour : AbstractScrolllistBehaviour, IClampBehaviour
    {
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IScrollListViewport m_Viewport;
        protected IScrollBehaviour m_ScrollBehaviour;
        protected bool m_LockX;
        protected bool m_LockY;

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);

            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Viewport = m_Config.ViewPort<IScrollListViewport>();
            m_ScrollBehaviour = m_Config.GetBehaviour<IScrollBehaviour>();

            // Only the two vertical fill directions count as vertical; every other direction makes
            // the list horizontal, which locks y instead of x.
            bool lVertical = m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.TopToBottom
                             || m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.BottomToTop;
            m_LockX = lVertical;
            m_LockY = !lVertical;
        }

        protected void OnDestroy()
        {
            m_ItemContainer = null;
            m_Viewport = null;
            m_ScrollBehaviour = null;
            base.OnDestroy();
        }

        public virtual Vector2 LowClampBounds
        {
            get { return ContentLowBounds; }
        }

        public virtual Vector2 HighClampBounds
        {
            get { return ContentHighBounds; }
        }

        public virtual Vector3 Clamp(Vector3 aValue)
        {
            return Clamp_Internal(aValue);
        }

        /// <summary>
        /// Writes the clamped value back and tells whether it differed.
        /// </summary>
        public virtual bool ClampIfRequired(ref Vector3 aValue)
        {
            Vector3 lClamped = Clamp(aValue);
            // Unity's Vector3 inequality is approximate, so a difference below its tolerance
            // reports false, though the clamped value is still written back.
            bool lChanged = lClamped != aValue;
            aValue = lClamped;
            return lChanged;
        }

        /// <summary>
        /// The z component always passes through unchanged.
        /// </summary>
        protected virtual Vector3 Clamp_Internal(Vector3 aValue)
        {
            if (!m_LockX)
            {
                aValue.x = ClampHorizontal(aValue.x);
            }

            if (!m_LockY)
            {
                aValue.y = ClampVertical(aValue.y);
            }

            return aValue;
        }

        protected virtual float ClampHorizontal(float aX)
        {
            return Mathf.Clamp(aX, ContentLowBounds.x, ContentHighBounds.x);
        }

        protected virtual float ClampVertical(float aY)
        {
            return Mathf.Clamp(aY, ContentLowBounds.y, ContentHighBounds.y);
        }

        /// <summary>
        /// Lowest container position on each axis (the content bounds, whatever a subclass reports).
        /// </summary>
        protected Vector2 ContentLowBounds
        {
            get
            {
                Vector2 lResult;
                // Example: with viewport Left 0 and Right 100, and container MaxLeft 0 and
                // MaxRight 300 (width 300), the content is wider, so the low bound is -(300 - 100)
                // = -200 and ContentHighBounds gives -(0 - 0) = 0, letting x run from -200 to 0.
                // With MaxRight 50 instead, the content is narrower, so x runs from 0 - 0 = 0 to
                // 100 - 50 = 50.
                lResult.x = m_Viewport.Width > m_ItemContainer.MaxWidth
                    ? m_Viewport.Left - m_ItemContainer.MaxLeft
                    : -(m_ItemContainer.MaxRight - m_Viewport.Right);
                lResult.y = m_Viewport.Height > m_ItemContainer.MaxHeight
                    ? m_Viewport.Bottom - m_ItemContainer.MaxBottom
                    : -(m_ItemContainer.MaxTop - m_Viewport.Top);
                return lResult;
            }
        }

        protected Vector2 ContentHighBounds
        {
            get
            {
                Vector2 lResult;
                lResult.x = m_Viewport.Width > m_ItemContainer.MaxWidth
                    ? m_Viewport.Right - m_ItemContainer.MaxRight
                    : -(m_ItemContainer.MaxLeft - m_Viewport.Left);
                lResult.y = m_Viewport.Height > m_ItemContainer.MaxHeight
                    ? m_Viewport.Top - m_ItemContainer.MaxTop
                    : -(m_ItemContainer.MaxBottom - m_Viewport.Bottom);
                return lResult;
            }
        }
    }
}
