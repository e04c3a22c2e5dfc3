/*
 * Declares the mouse-wheel component: a Scroll event carrying a Vector2, a parameterless
 * PostScroll event, an IsScrolling flag and a settable Enabled switch.
 */
using System;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    public interface IMouseWheelController : IVirtualScrollListComponent
    {
        #region Event
        event Action<Vector2> Scroll;
        event Action PostScroll;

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
