/*
 * Declares the public face of the list: readiness with a Ready event, the item count, and pooling
 * and renderer events. It also offers add and remove by entry or index, lookup by index, RData
 * preloading that returns a Unity Coroutine, and fetching a component by type.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    public interface IVirtualScrollList
    {
        #region Event
        event Action<IVirtualScrollList> Ready;

        event Action<IVirtualScrollItemMetaData> ItemUnpooled;

        event Action<IVirtualScrollItemMetaData> ItemPooled;

        event Action<GameObject> RendererInstanciated;
        #endregion

        #region Properties
        bool IsReady
        {
            get;
        }

        int Count
        {
            get;
        }
        #endregion

        #region Methods
        Coroutine PreloadRData(List<RData> aAvailableRData);

        IVirtualScrollItemMetaData GetItemAt(int aIndex);

        void AddItem(IVirtualScrollEntry aModel);
        void AddItemAt(IVirtualScrollEntry aModel, int aIndex);
        void RemoveItem(IVirtualScrollEntry aModel);
        void RemoveItemAt(int aIndex);

        T GetListComponent<T>() where T : class, IVirtualScrollListComponent;

        #endregion
    }
}
