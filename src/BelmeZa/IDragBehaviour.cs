/*
 * Declares the pointer and drag component. It has events that carry Unity's PointerEventData for
 * drag begin, drag, drag end, and pointer down, up, enter and exit. It also has an IsMoving flag
 * with its own change event and a settable Enabled switch.
 */
using System;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public interface IDragBehaviour : IVirtualScrollListComponent
    {
        #region Event
        event Action<PointerEventData> DragBegin;
        event Action<PointerEventData> Drag;
        event Action<PointerEventData> DragEnd;

        event Action<PointerEventData> PointerDown;
        event Action<PointerEventData> PointerUp;
        event Action<PointerEventData> PointerEnter;
        event Action<PointerEventData> PointerExit;

        event Action<bool> IsMovingChanged;

        #endregion

        #region Properties
        bool IsMoving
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
