/*
 * Declares the component that holds item records as children and moves the shared container
 * transform. The movement methods come in pairs, with and without raising PositionChanged, and the
 * shown implementation clamps every result. Three kinds of extent are exposed: the bounds of the
 * current children, the same bounds offset by LocalPosition, and the Max bounds of the whole list.
 */
using System;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    public interface IVirtualScrollListItemContainer : IVirtualScrollListComponent
    {
        #region Methods

        /// <summary>
        /// The shown implementation only raises StopMovingRequested; any actual stopping is up to
        /// its subscribers.
        /// </summary>
        void StopMoving();

        void TranslateTo(Vector3 aPosition);

        void Translate(Vector3 aTranslation);

        void TranslateToWithoutEvent(Vector3 aPosition);

        void TranslateWithoutEvent(Vector3 aTranslation);

        void AddChild(IVirtualScrollItemMetaData aChild);

        void RemoveChild(IVirtualScrollItemMetaData aChild);

        GameObject gameObject
        {
            get;
        }

        void SetAnchorPoint(UGUIAnchorPointEnum aAnchorPoint);

        void SetAnchorPoint(Vector2 aMin, Vector2 aMax);

        #endregion

        #region Properties
        RectTransform RectTransform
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

        float Right
        {
            get;
        }

        float Left
        {
            get;
        }

        float CurrentTop
        {
            get;
        }

        float CurrentBottom
        {
            get;
        }

        float CurrentRight
        {
            get;
        }

        float CurrentLeft
        {
            get;
        }

        /// <summary>
        /// The Max values come from the first and last items of the whole list, not only the
        /// current children, and BoundChanged signals when they change.
        /// </summary>
        float MaxTop
        {
            get;
        }

        float MaxBottom
        {
            get;
        }

        float MaxRight
        {
            get;
        }

        float MaxLeft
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

        float MaxHeight
        {
            get;
        }

        float MaxWidth
        {
            get;
        }

        /// <summary>
        /// Holds the width, then the height, of the Max bounds.
        /// </summary>
        Vector2 VirtualSize
        {
            get;
        }

        IVirtualScrollItemMetaData FirstItem
        {
            get;
        }

        IVirtualScrollItemMetaData LastItem
        {
            get;
        }

        Vector3 LocalPosition
        {
            get;
        }

        #endregion

        #region Event
        event Action BoundChanged;

        event Action PositionChanged;

        event Action StopMovingRequested;

        #endregion
    }
}
