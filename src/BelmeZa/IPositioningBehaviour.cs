/*
 * Declares the component that positions items. The item container subscribes to PositioningChanged
 * and recomputes its Max bounds from the list's first and last items each time the event fires.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    public interface IPositioningBehaviour : IVirtualScrollListComponent
    {
        #region Event
        event Action PositioningChanged;

        event Action<int, int> OnCenterIndexChanged;

        #endregion

        #region Methods
        IVirtualScrollItemMetaData ItemCloserToPosition(Vector2 aPosition);
        Vector2 ItemPositionCloserTo(Vector2 aPosition);

        #endregion

        #region Properties
        int BeginIndex
        {
            get;
        }

        int MidIndex
        {
            get;
        }

        int EndIndex
        {
            get;
        }

        #endregion
    }
}
