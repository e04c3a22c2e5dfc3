/*
 * Declares the shared configuration that every list component receives in Init. It gives typed
 * access to the scroll list, viewport, item container, scrollbar, mouse-wheel controller and
 * scroller, plus generic behaviour lookup and registration and the layout and input settings. The
 * item container reads ScrollList, both behaviours and MaskTransform inside its Init, and reads
 * FillDirection whenever positioning changes, so these must be usable by then.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public interface IVirtualScrollListConfig
    {
        #region Method
        T ScrollList<T>()
            where T : class, IVirtualScrollListController;

        T ViewPort<T>()
            where T : class, IScrollListViewport;

        T ItemContainer<T>()
            where T : class, IVirtualScrollListItemContainer;

        T Scrollbar<T>()
            where T : class, IVirtualScrollbar;

        T MouseWheelController<T>()
            where T : class, IMouseWheelController;

        T Scroller<T>()
            where T : class, IVirtualScrollerController;

        T GetBehaviour<T>() where T : class, IVirtualScrollListComponent;

        IVirtualScrollListComponent[] GetAllScrollListComponents();

        /// <summary>
        /// Unlike GetBehaviour, this is constrained to MonoBehaviour rather than to
        /// IVirtualScrollListComponent.
        /// </summary>
        void AddBehaviour<T>() where T : MonoBehaviour;
        #endregion

        #region Properties
        Camera Camera
        {
            get;
        }

        GameObject gameObject
        {
            get;
        }

        GameObject Mask
        {
            get;
        }

        Vector3 Scale
        {
            get;
        }

        Canvas Canvas
        {
            get;
        }

        CanvasScaler CanvasScaler
        {
            get;
        }

        Vector2 ScrollMultiplier
        {
            get;
        }

        bool AutoHideScrollbar
        {
            get;
        }

        bool AutoScaleHandle
        {
            get;
        }

        float MinHandleSize
        {
            get;
        }

        int MaxDisplayCount
        {
            get;
        }

        /// <summary>
        /// The item container takes the Max bounds from the first item's Top for TopToBottom and
        /// LeftToRight, and from the last item's Top for BottomToTop and RightToLeft.
        /// </summary>
        VirtualScrollListEnum.EFillDirection FillDirection
        {
            get;
        }

        float PaddingBetweenItems
        {
            get;
        }

        float PaddingTop
        {
            get;
        }

        float PaddingBottom
        {
            get;
        }

        float PaddingLeft
        {
            get;
        }

        float PaddingRight
        {
            get;
        }

        float ScrollSpeed
        {
            get;
        }

        float MouseWheelSensitivity
        {
            get;
        }

        /// <summary>
        /// The item container parents its created Container object under this transform.
        /// </summary>
        Transform MaskTransform
        {
            get;
        }

        bool UseScrollbar
        {
            get;
        }

        bool UseMouseWheel
        {
            get;
        }
        #endregion
    }
}
