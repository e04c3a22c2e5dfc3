/*
 * Declares the viewport component of the list: its top, bottom, left and right edges, its height,
 * width and center point, and an IsReady flag paired with a Ready event.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    public interface IScrollListViewport : IVirtualScrollListComponent
    {
        #region Event
        event Action Ready;

        #endregion

        #region Properties

        bool IsReady
        {
            get;
        }

        float Top
        {
            get;
        }

        float Bottom
        {
            get;
        }

        float Left
        {
            get;
        }

        float Right
        {
            get;
        }

        float Height
        {
            get;
        }

        float Width
        {
            get;
        }

        Vector2 Center
        {
            get;
        }

        #endregion
    }
}
