/*
 * Declares a rendered list item that can be pooled and unpooled, with UnPool receiving a metadata
 * record. The item container parents the item with SetParent and places it with UpdatePosition,
 * using that record's Position.
 */
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    public interface IVirtualScrollItem : IDestroyable
    {
        #region Properties
        Vector2 Size
        {
            get;
        }

        bool IsDraggable
        {
            get;
        }

        IVirtualScrollItemMetaData MetaData
        {
            get;
        }

        #endregion

        #region Methods
        void UpdatePosition(Vector2 aPosition);

        void Pool();

        void UnPool(IVirtualScrollItemMetaData aMetaData);

        void SetParent(Transform aParent);

        #endregion

        #region Properties
        Transform transform
        {
            get;
        }

        #endregion
    }
}
