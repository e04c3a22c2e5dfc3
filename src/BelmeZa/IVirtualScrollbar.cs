/*
 * Declares the scrollbar component: it takes a content size and a handle value, reports whether it
 * is scrolling, and can be switched on or off.
 */
using UnityEngine;

namespace BelmeZa
{
    public interface IVirtualScrollbar : IVirtualScrollListComponent
    {
        #region Method
        void SetContentSize(float aSize);

        void SetHandleValue(float aValue);

        #endregion

        #region Properties
        bool IsScrolling
        {
            get;
        }

        bool Enabled
        {
            get;
            set;
        }

        #endregion
    }
}
