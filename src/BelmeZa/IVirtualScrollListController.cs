/*
 * Declares the component that owns the item records: indexed access, count, add and remove by
 * entry or index, RData preloading, and events for adds, removals, pooling and renderer creation.
 * The item container reads element zero and element Count - 1 as the first and last items, and
 * treats a Count of zero as empty bounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    public interface IVirtualScrollListController : IVirtualScrollListComponent
    {
        #region Event
        event Action<IVirtualScrollItemMetaData> ItemAdded;

        event Action<IVirtualScrollItemMetaData> ItemRemoved;

        event Action<IVirtualScrollItemMetaData> ItemUnpooled;

        event Action<IVirtualScrollItemMetaData> ItemPooled;

        event Action<GameObject> RendererInstanciated;

        #endregion

        #region Properties
        IVirtualScrollItemMetaData this[int aIndex]
        {
            get;
        }

        int Count
        {
            get;
        }

        #endregion

        #region Method
        IVirtualScrollItemMetaData GetItemAt(int aIndex);

        void AddItem(IVirtualScrollEntry aModel);

        void AddItemAt(IVirtualScrollEntry aModel, int aIndex);

        void RemoveItem(IVirtualScrollEntry aModel);

        void RemoveItemAt(int aIndex);

        Coroutine PreloadRData(List<RData> aAvailableRData);

        #endregion
    }
}
