using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Entry points for scrolling by position, anchor, index, model, percent or object.
    /// </summary>
    public interface IScrollBehaviour : IVirtualScrollListComponent
    {
        #region Method
        void ScrollTo(Vector3 aValue);

        /// <summary>
        /// aImmediate selects a jump over an animated scroll.
        /// </summary>
        void ScrollTo(bool aImmediate, Vector3 aValue);

        void ScrollTo(VirtualScrollListEnum.EScrollTo aValue);

        void ScrollTo(bool aImmediate, VirtualScrollListEnum.EScrollTo aValue);

        void ScrollTo(int aIndex);

        void ScrollTo(IVirtualScrollEntry aModel);

        void ScrollTo(float aPosition);

        void ScrollToPercent(float aPercent);

        void ScrollToObject(object aObject);

        #endregion
    }
}
