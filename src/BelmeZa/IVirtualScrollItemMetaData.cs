/*
 * Declares the record kept for each list entry. It holds the entry and its data, an index, a
 * state, a size, a position with edges derived from them, and an optional rendered Target set
 * through SetTarget. Init has two overloads, and one of them also takes a size.
 */
using System;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    public interface IVirtualScrollItemMetaData : IDestroyable
    {
        #region Event
        event Action<int> SizeChanged;

        event Action<IVirtualScrollItemMetaData> StateChanged;

        /// <summary>
        /// The item container subscribes here when AddChild sees a null Target, and its handler
        /// unsubscribes itself, so parenting runs once per subscription.
        /// </summary>
        event Action<IVirtualScrollItemMetaData> OnTargetSet;
        #endregion

        #region Methods
        void Init(Vector2 aSize, IVirtualScrollEntry aEntry, int aIndex);
        void Init(IVirtualScrollEntry aEntry, int aIndex);
        void SetX(float aX);
        void SetY(float aY);
        void SetPosition(float aX, float aY);

        void UpdateSize(Vector2 aSize);
        void SetTarget(IVirtualScrollItem aTarget);

        void ChangeState(VirtualScrollListEnum.EScrollItemInfoState aState);

        #endregion

        #region Properties
        object Data
        {
            get;
        }

        IVirtualScrollItem Target
        {
            get;
        }

        /// <summary>
        /// The container compares Index values to pick its first and last children, so indexes
        /// decide the extent, not the order in the list.
        /// </summary>
        int Index
        {
            get;
            set;
        }

        VirtualScrollListEnum.EScrollItemInfoState State
        {
            get;
        }

        Rect Bounds
        {
            get;
        }

        IVirtualScrollEntry Entry
        {
            get;
        }

        Vector2 Size
        {
            get;
        }

        Vector2 Position
        {
            get;
        }

        float Width
        {
            get;
        }

        float HalfWidth
        {
            get;
        }

        float Height
        {
            get;
        }

        float HalfHeight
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

        float Top
        {
            get;
        }

        float Bottom
        {
            get;
        }

        #endregion
    }
}
