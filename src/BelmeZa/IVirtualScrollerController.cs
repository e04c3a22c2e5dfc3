/*
 * Declares the scroller component. It scrolls to an EScrollTo anchor or a Vector3 position, and it
 * reports its current anchor, whether it is scrolling, a two-axis speed scaler and its distances
 * from the four edges.
 */
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    public interface IVirtualScrollerController : IVirtualScrollListComponent
    {
        #region Method
        void ScrollTo(VirtualScrollListEnum.EScrollTo aPosition);

        void ScrollTo(Vector3 aPosition);

        #endregion

        #region Properties
        VirtualScrollListEnum.EScrollTo CurrentScrollAnchor
        {
            get;
        }

        bool IsScrolling
        {
            get;
        }

        Vector2 ScrollSpeedScaler
        {
            get;
        }

        float DistanceFromTop
        {
            get;
        }

        float DistanceFromBottom
        {
            get;
        }

        float DistanceFromLeft
        {
            get;
        }

        float DistanceFromRight
        {
            get;
        }

        #endregion
    }
}
