/*
 * Acts as the public face of a virtual scroll list. In Awake it finds the sibling
 * IVirtualScrollListConfig and requires it to resolve a list controller, viewport, item container
 * and scroller. It then adds default scroll, drag and clamp behaviours, initialises the optional
 * scrollbar and mouse wheel and every component on the functionalities container, and subscribes
 * to the controller's pool and renderer events. Item queries and edits go straight to the
 * controller, and the controller's events are raised again as this object's own events. IsReady
 * and Ready mark the end of Awake, and OnDestroy unsubscribes and drops all listeners and the
 * config.
 */
using System;
using System.Collections.Generic;
using BelmeZa.Extension.Dotnet;
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollList : UnityBehaviour, IVirtualScrollList
    {
        /// <summary>
        /// Set in Awake from a component on the same GameObject and set to null in OnDestroy; while
        /// it is null, every member that goes through it throws NullReferenceException.
        /// </summary>
        private IVirtualScrollListConfig m_Config;
        public event Action<IVirtualScrollList> Ready;
        public event Action<IVirtualScrollItemMetaData> ItemUnpooled;
        public event Action<IVirtualScrollItemMetaData> ItemPooled;
        public event Action<GameObject> RendererInstanciated;

        /// <summary>
        /// Fetched through the config on every access rather than stored here, so repeat calls
        /// depend on the config's own cache. A missing controller throws NullReferenceException, so
        /// the item methods below never call into a null controller.
        /// </summary>
        protected virtual IVirtualScrollListController ScrollListController {
            get {
                IVirtualScrollListController listController = m_Config.ScrollList<IVirtualScrollListController>();

                if (listController == null) {
                    throw new NullReferenceException(string.Format("{0}::ScrollList getter -- Couldn't find IVirtualScrollListController. Check it is set on the functionalities GameObject and the GameObejct is linked in the config.", GetType()));
                }

                return listController;
            }
        }

        /// <summary>
        /// Only set to true at the end of an Awake that passed every check, so code that subscribes
        /// after Awake can read it instead of waiting for Ready.
        /// </summary>
        public virtual bool IsReady { get; protected set; }

        /// <summary>
        /// Returns the controller's coroutine, so the caller can yield on it until that coroutine
        /// ends.
        /// </summary>
        public virtual Coroutine PreloadRData(List<RData> aAvailableRData) {
            return ScrollListController.PreloadRData(aAvailableRData);
        }

        public virtual IVirtualScrollItemMetaData GetItemAt(int aIndex) {
            return ScrollListController.GetItemAt(aIndex);
        }

        /// <summary>
        /// Every item's metadata in fill order, in a new list: changing the list leaves the items unchanged.
        /// </summary>
        public virtual List<IVirtualScrollItemMetaData> GetMetaDataList() {
            IVirtualScrollListController lController = ScrollListController;
            List<IVirtualScrollItemMetaData> lMetaDataList = new List<IVirtualScrollItemMetaData>(lController.Count);
            for (int i = 0; i < lController.Count; i++) {
                lMetaDataList.Add(lController[i]);
            }
            return lMetaDataList;
        }

        public virtual void AddItem(IVirtualScrollEntry aModel) {
            ScrollListController.AddItem(aModel);
        }

        public virtual void AddItemAt(IVirtualScrollEntry aModel, int aIndex) {
            ScrollListController.AddItemAt(aModel, aIndex);
        }

        public virtual void RemoveItem(IVirtualScrollEntry aModel) {
            ScrollListController.RemoveItem(aModel);
        }

        public virtual void RemoveItemAt(int aIndex) {
            ScrollListController.RemoveItemAt(aIndex);
        }

        /// <summary>
        /// Reads from the config's functionalities container and returns null when no component of
        /// type T is there.
        /// </summary>
        public T GetListComponent<T>() where T : class, IVirtualScrollListComponent {
            return m_Config.GetBehaviour<T>();
        }

        /// <summary>
        /// Total items displayed in the list.
        /// </summary>
        public virtual int Count {
            get {
                return ScrollListController.Count;
            }
        }

        /// <summary>
        /// Each required part is checked in turn. On the first missing one the GameObject is
        /// deactivated before throwing, so the list does not run half set up, and the later checks
        /// are skipped.
        /// </summary>
        protected void Awake() {
            m_Config = GetComponent(typeof(IVirtualScrollListConfig)) as IVirtualScrollListConfig;
            if (m_Config == null) {
                gameObject.SetActive(false);
                throw new NullReferenceException(String.Format("{2}::Awake() -- Couldn't find ScrollList configuration attached to prefab {0}. You need a component implementing the {1} interface at the same level than the scroll list component", gameObject, typeof(IVirtualScrollListConfig), typeof(VirtualScrollList)));
            }

            if (m_Config.ScrollList<IVirtualScrollListController>() == null) {
                gameObject.SetActive(false);
                throw new NullReferenceException(String.Format("{2}::Awake() -- Couldn't find ScrollList. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.", gameObject, typeof(IVirtualScrollListController), typeof(VirtualScrollList)));
            }

            if (m_Config.ViewPort<IScrollListViewport>() == null) {
                gameObject.SetActive(false);
                throw new NullReferenceException(String.Format("{2}::Awake() -- Couldn't find Viewport. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.", gameObject, typeof(IScrollListViewport), typeof(VirtualScrollList)));
            }

            if (m_Config.ItemContainer<IVirtualScrollListItemContainer>() == null) {
                gameObject.SetActive(false);
                throw new NullReferenceException(String.Format("{2}::Awake() -- Couldn't find ItemContainer. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.", gameObject, typeof(IVirtualScrollListItemContainer), typeof(VirtualScrollList)));
            }

            if (m_Config.Scroller<IVirtualScrollerController>() == null) {
                gameObject.SetActive(false);
                throw new NullReferenceException(String.Format("{2}::Awake() -- Couldn't find Scroller. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.", gameObject, typeof(IVirtualScrollerController), typeof(VirtualScrollList)));
            }

            // Runs after the required checks and before the Init loop, so defaults added to the
            // functionalities container are already on it when GetAllScrollListComponents reads
            // that container.
            AddDefaultComponents();

            // The config returns null when UseScrollbar or UseMouseWheel is off, so these Init
            // calls only happen for parts that are enabled and found.
            if (m_Config.Scrollbar<IVirtualScrollbar>() != null) {
                m_Config.Scrollbar<IVirtualScrollbar>().Init(m_Config);
            }

            if (m_Config.MouseWheelController<IMouseWheelController>() != null) {
                m_Config.MouseWheelController<IMouseWheelController>().Init(m_Config);
            }

            foreach (IVirtualScrollListComponent component in m_Config.GetAllScrollListComponents()) {
                component.Init(m_Config);
            }

            // Handlers are attached after all Init calls, so events the controller raises during
            // those calls are not raised again here.
            ScrollListController.ItemPooled += ScrollListOnItemPooled;
            ScrollListController.ItemUnpooled += ScrollListOnItemUnpooled;
            ScrollListController.RendererInstanciated += ScrollListOnRendererInstanciated;

            // Set before Ready is raised so that handlers reading IsReady see true.
            IsReady = true;
            Ready.SafeInvokeExt(this);
        }

        /// <summary>
        /// Reads the controller through m_Config directly instead of through ScrollListController,
        /// so a missing controller skips the unsubscribe instead of throwing during destruction.
        /// </summary>
        protected void OnDestroy() {
            IVirtualScrollListController l_ScrollList = m_Config.ScrollList<IVirtualScrollListController>();

            if (l_ScrollList != null) {
                // POOL / UNPOOL EVENTS
                l_ScrollList.ItemPooled -= ScrollListOnItemPooled;
                l_ScrollList.ItemUnpooled -= ScrollListOnItemUnpooled;
                l_ScrollList.RendererInstanciated -= ScrollListOnRendererInstanciated;
            }

            // Clearing the events drops every outside subscriber, so this destroyed object no
            // longer references any of them.
            ItemPooled = null;
            ItemUnpooled = null;

            RendererInstanciated = null;

            Ready = null;

            m_Config = null;

            base.OnDestroy();
        }

        /// <summary>
        /// These three virtual handlers pass the controller's events on through this list's own
        /// events, and subclasses can intercept them.
        /// </summary>
        protected virtual void ScrollListOnItemPooled(IVirtualScrollItemMetaData aVirtualScrollItemMetaData) {
            ItemPooled.SafeInvokeExt(aVirtualScrollItemMetaData);
        }

        protected virtual void ScrollListOnItemUnpooled(IVirtualScrollItemMetaData aVirtualScrollItemMetaData) {
            ItemUnpooled.SafeInvokeExt(aVirtualScrollItemMetaData);
        }

        protected virtual void ScrollListOnRendererInstanciated(GameObject aGameObject) {
            RendererInstanciated.SafeInvokeExt(aGameObject);
        }

        /// <summary>
        /// Each default is added only when no component of that interface is found, so a behaviour
        /// placed on the prefab is kept. Example: FillDirection BottomToTop with no
        /// IScrollBehaviour adds VerticalScrollBehaviour, and RightToLeft adds
        /// HorizontalScrollBehaviour.
        /// </summary>
        protected virtual void AddDefaultComponents() {
            if (m_Config.GetBehaviour<IScrollBehaviour>() == null) {
                switch (m_Config.FillDirection) {
                    case VirtualScrollListEnum.EFillDirection.TopToBottom:
                    case VirtualScrollListEnum.EFillDirection.BottomToTop:
                        m_Config.AddBehaviour<VerticalScrollBehaviour>();
                        break;
                    case VirtualScrollListEnum.EFillDirection.LeftToRight:
                    case VirtualScrollListEnum.EFillDirection.RightToLeft:
                        m_Config.AddBehaviour<HorizontalScrollBehaviour>();
                        break;
                }
            }

            if (m_Config.GetBehaviour<IDragBehaviour>() == null) {
                m_Config.AddBehaviour<DefaultDragBehaviour>();
            }

            if (m_Config.GetBehaviour<IClampBehaviour>() == null) {
                m_Config.AddBehaviour<DisabledClampingBehaviour>();
            }
        }
    }
}
