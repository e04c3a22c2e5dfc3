/*
 * Declares the ways to request a scroll. The target can be a Vector3 position, an EScrollTo
 * anchor, an item index, an entry, a single float position, a percentage or an arbitrary object.
 * Two overloads also take a force flag.
 */
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    public interface IScrollBehaviour : IVirtualScrollListComponent
    {
        #region Method
        void ScrollTo(Vector3 aValue);

        /// <summary>
        /// aForce moves the container at once instead of asking the scroller.
        /// </summary>
        void ScrollTo(bool aForce, Vector3 aScrollPosition);

        void ScrollTo(VirtualScrollListEnum.EScrollTo aValue);

        void ScrollTo(bool aForce, VirtualScrollListEnum.EScrollTo aScrollPosition);

        void ScrollTo(int aIndex);

        void ScrollTo(IVirtualScrollEntry aModel);

        void ScrollTo(float aPosition);

        void ScrollToPercent(float aPercent);

        void ScrollToObject(object aObject);

        #endregion
    }
}
