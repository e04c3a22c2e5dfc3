/*
 * Entries become records kept in list order, and only records whose state turns Displayed carry a
 * renderer. AddItemAt builds a record sized from its RData prefab, subscribes to its StateChanged
 * and raises ItemAdded; the state changes then drive UnpoolRenderer and PoolRenderer, which move
 * renderers between per-RData stacks and the item container. RemoveItemAt and OnDestroy
 * unsubscribe from the records and destroy them. Init must run before any item is added or
 * displayed, because the container is read from the config it receives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Holds one metadata record per entry and renders only the displayed ones: a record switched
    /// to Displayed gets a renderer from the pool of its entry's RData (instantiated from the
    /// RData prefab when the pool is empty), one switched to Hidden gives it back.
    /// </summary>
    public abstract class AbstractVirtualScrollListController<T> : AbstractScrolllistBehaviour, IVirtualScrollListController
        where T : class, IVirtualScrollItemMetaData, new()
    {
        protected List<T> m_Items = new List<T>();
        /// <summary>
        /// Keyed by RData, so a renderer is only pushed to and popped from the stack of the RData
        /// it was made for; GetPool creates each stack on first use.
        /// </summary>
        protected Dictionary<RData, Stack<IVirtualScrollItem>> m_Pools = new Dictionary<RData, Stack<IVirtualScrollItem>>();
        protected IVirtualScrollListItemContainer m_ItemContainer;

        public event Action<IVirtualScrollItemMetaData> ItemAdded;
        public event Action<IVirtualScrollItemMetaData> ItemRemoved;
        public event Action<IVirtualScrollItemMetaData> ItemUnpooled;
        public event Action<IVirtualScrollItemMetaData> ItemPooled;
        public event Action<GameObject> RendererInstanciated;

        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
        }

        /// <summary>
        /// Each record is unsubscribed before it is destroyed, so OnItemStateChanged is not called
        /// for it afterwards. Pooled renderers are not destroyed here; clearing m_Pools only drops
        /// the references to them.
        /// </summary>
        protected void OnDestroy()
        {
            ItemAdded = null;
            ItemRemoved = null;
            ItemUnpooled = null;
            ItemPooled = null;
            RendererInstanciated = null;

            foreach (T lItem in m_Items)
            {
                lItem.StateChanged -= OnItemStateChanged;
                lItem.Destroy();
            }

            m_Items.Clear();
            m_Pools.Clear();
            m_ItemContainer = null;
            base.OnDestroy();
        }

        public IVirtualScrollItemMetaData this[int aIndex]
        {
            get { return m_Items[aIndex]; }
        }

        public int Count
        {
            get { return m_Items.Count; }
        }

        public virtual IVirtualScrollItemMetaData GetItemAt(int aIndex)
        {
            return m_Items[aIndex];
        }

        public virtual void AddItem(IVirtualScrollEntry aModel)
        {
            AddItemAt(aModel, m_Items.Count);
        }

        /// <summary>
        /// The record takes the size of the entry's renderer prefab; the positioning behaviour
        /// places it on ItemAdded.
        /// </summary>
        public virtual void AddItemAt(IVirtualScrollEntry aModel, int aIndex)
        {
            // The size is read from the prefab, so GetPrefab throws at this point for an RData
            // whose target is not a renderer prefab. aIndex runs from 0 to Count inclusive, as
            // List.Insert requires; AddItem passes Count to append.
            T lItem = new T();
            lItem.Init(GetRendererSize(aModel.RData), aModel, aIndex);
            lItem.StateChanged += OnItemStateChanged;
            m_Items.Insert(aIndex, lItem);

            ItemAdded.SafeInvokeExt(lItem);
        }

        public virtual void RemoveItem(IVirtualScrollEntry aModel)
        {
            // Entries are compared by reference. Only the first matching record is removed, and an
            // entry that is not in the list changes nothing.
            int lIndex = m_Items.FindIndex(a => a.Entry == aModel);
            if (lIndex != -1)
            {
                RemoveItemAt(lIndex);
            }
        }

        /// <summary>
        /// The record leaves the list before ItemRemoved so listeners see the new count; its
        /// renderer goes back to the pool and the record is destroyed (the entry is kept).
        /// </summary>
        public virtual void RemoveItemAt(int aIndex)
        {
            T lItem = m_Items[aIndex];
            m_Items.RemoveAt(aIndex);

            ItemRemoved.SafeInvokeExt(lItem);

            lItem.StateChanged -= OnItemStateChanged;
            // A record that was never displayed has no renderer, so nothing goes back to a pool.
            if (lItem.Target.IsNotNullExt())
            {
                PoolRenderer(lItem);
            }

            lItem.Destroy();
        }

        /// <summary>
        /// Loads the renderer prefabs ahead, so adding items does not load them one by one.
        /// </summary>
        public virtual Coroutine PreloadRData(List<RData> aAvailableRData)
        {
            return StartCoroutine(PreloadRData_Internal(aAvailableRData));
        }

        protected virtual IEnumerator PreloadRData_Internal(List<RData> aAvailableRData)
        {
            foreach (RData lRData in aAvailableRData)
            {
                // RData that are already loaded are skipped; each Load is yielded before the next
                // RData is checked, so the loads run one after another.
                if (!lRData.IsLoaded)
                {
                    yield return lRData.Load();
                }
            }
        }

        protected virtual void OnItemStateChanged(IVirtualScrollItemMetaData aItem)
        {
            // Any other state leaves the renderer as it is. The null checks make a repeated
            // Displayed or Hidden do nothing, instead of taking a second renderer or pooling a
            // missing one.
            switch (aItem.State)
            {
                case VirtualScrollListEnum.EScrollItemInfoState.Displayed:
                    if (aItem.Target.IsNullExt())
                    {
                        UnpoolRenderer(aItem);
                    }
                    break;

                case VirtualScrollListEnum.EScrollItemInfoState.Hidden:
                    if (aItem.Target.IsNotNullExt())
                    {
                        PoolRenderer(aItem);
                    }
                    break;
            }
        }

        protected virtual void UnpoolRenderer(IVirtualScrollItemMetaData aItem)
        {
            Stack<IVirtualScrollItem> lPool = GetPool(aItem.Entry.RData);
            // A stack hands back the most recently pooled renderer first; only an empty pool costs
            // a new instance.
            IVirtualScrollItem lRenderer = lPool.Count > 0 ? lPool.Pop() : InstantiateRenderer(aItem.Entry.RData);

            // Pooled renderers were deactivated in PoolRenderer, so they are switched back on
            // here. SetTarget runs before AddChild, so the container receives a record that
            // already carries its renderer.
            lRenderer.transform.gameObject.SetActive(true);
            aItem.SetTarget(lRenderer);
            m_ItemContainer.AddChild(aItem);

            ItemUnpooled.SafeInvokeExt(aItem);
        }

        protected virtual void PoolRenderer(IVirtualScrollItemMetaData aItem)
        {
            IVirtualScrollItem lRenderer = aItem.Target;

            // This is the reverse order of UnpoolRenderer: the container lets go of the record
            // while it still holds its target, then the target is cleared and the renderer is
            // reset, hidden and pushed onto the stack of its entry's RData.
            m_ItemContainer.RemoveChild(aItem);
            aItem.SetTarget(null);
            lRenderer.Pool();
            lRenderer.transform.gameObject.SetActive(false);
            GetPool(aItem.Entry.RData).Push(lRenderer);

            ItemPooled.SafeInvokeExt(aItem);
        }

        protected virtual IVirtualScrollItem InstantiateRenderer(RData aRData)
        {
            // With false, the instance keeps the prefab's local transform under the container.
            // RendererInstanciated fires before the renderer component is looked up.
            GameObject lRendererObject = (GameObject) Instantiate(GetPrefab(aRData), m_ItemContainer.RectTransform, false);
            RendererInstanciated.SafeInvokeExt(lRendererObject);
            return (IVirtualScrollItem) lRendererObject.GetComponent(typeof(IVirtualScrollItem));
        }

        protected virtual Vector2 GetRendererSize(RData aRData)
        {
            // The size is read from the prefab's own component, with nothing instantiated.
            return ((IVirtualScrollItem) GetPrefab(aRData).GetComponent(typeof(IVirtualScrollItem))).Size;
        }

        /// <summary>
        /// The RData target is the cached preload, or a synchronous load when it was not preloaded.
        /// </summary>
        protected virtual GameObject GetPrefab(RData aRData)
        {
            // The as cast gives null both when the target is empty and when it is not a
            // GameObject, and both cases throw.
            GameObject lPrefab = aRData.target as GameObject;
            if (lPrefab == null)
            {
                throw new NullReferenceException(string.Format("{0}::GetPrefab -- {1} is not a renderer prefab.", GetType(), aRData));
            }

            return lPrefab;
        }

        private Stack<IVirtualScrollItem> GetPool(RData aRData)
        {
            Stack<IVirtualScrollItem> lPool;
            if (!m_Pools.TryGetValue(aRData, out lPool))
            {
                lPool = new Stack<IVirtualScrollItem>();
                m_Pools[aRData] = lPool;
            }

            return lPool;
        }
    }
}
