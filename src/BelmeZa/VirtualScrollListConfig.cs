/*
 * Holds the Inspector settings of a virtual scroll list and resolves the parts the list is built
 * from. The list controller, viewport, item container, scroller and behaviours are searched on
 * m_FunctionalitiesContainer, the scrollbar on m_Scrollbar and the mouse wheel controller on
 * m_MouseWheelController. All lookups go through Get, which caches components by requested type,
 * and the part accessors also keep their own field caches. Canvas and CanvasScaler are read lazily
 * from m_CanvasTransform and throw when missing, and ScrollMultiplier derives a resolution-based
 * scroll factor from the scaler. OnDestroy sets the stored references to null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public class VirtualScrollListConfig : UnityBehaviour, IVirtualScrollListConfig
    {
        /// <summary>
        /// Source for Scale, and the GameObject that Canvas and CanvasScaler are read from when
        /// their own fields are unset.
        /// </summary>
        public RectTransform m_CanvasTransform;
        public VirtualScrollListEnum.EFillDirection m_FillDirection;
        /// <summary>
        /// Searched for the controller, viewport, item container, scroller and all behaviours, and
        /// the target of AddBehaviour.
        /// </summary>
        public GameObject m_FunctionalitiesContainer;
        /// <summary>
        /// Cached interface parts, each filled on the first accessor call that finds its component;
        /// a miss leaves the field null so the next call searches again.
        /// </summary>
        private IVirtualScrollListItemContainer m_IItemContainer;

        private IMouseWheelController m_IMouseWheel;
        private IVirtualScrollbar m_IScrollbar;
        private IVirtualScrollerController m_IScroller;
        private IVirtualScrollListController m_IScrollList;
        private IScrollListViewport m_IViewport;

        /// <summary>
        /// Keyed only by the requested type T, not by GameObject, so asking for the same T on two
        /// different GameObjects returns the entry cached first.
        /// </summary>
        private Dictionary<Type, object> m_ComponentCache;
        public GameObject m_Mask;

        public GameObject m_MouseWheelController;

        /// <summary>
        /// Space between each item
        /// </summary>
        public float m_ItemPadding;
        public float m_PaddingBottom;
        public float m_PaddingLeft;
        public float m_PaddingRight;
        public float m_PaddingTop;

        public GameObject m_Scrollbar;
        /// <summary>
        /// When either flag is false, its accessor returns null even if an object is assigned, so
        /// VirtualScrollList skips that part's Init.
        /// </summary>
        public bool m_UseMouseWheel;
        public bool m_UseScrollbar;

        public CanvasScaler m_CanvasScaler;
        public Canvas m_Canvas;

        public bool m_AutoHideScrollbar = true;
        public bool m_AutoScaleHandle = true;
        public int m_MaxDisplayCount = 10;
        /// <summary>
        /// The Range attribute limits the value in the Inspector only; MinHandleSize returns the
        /// field as stored.
        /// </summary>
        [Range(0f, 1f)] public float m_MinHandleSize = 0.1f;
        public float m_MouseWheelSensitivity = 100;

        /// <summary>
        /// The list will warn more whenever you are about to go out of bonds. You will have time to add next item on top for example to make it smooth.
        /// In count of item in focus.
        /// </summary>
        public float m_OutOfBoundsTolerance = 3;
        #region IVirtualScrollListConfig implementation

        public float m_ScrollSpeed = 1;

        /// <summary>
        /// Sets the serialized and cached references to null; m_ComponentCache is left as it is.
        /// </summary>
        protected void OnDestroy() {
            m_CanvasScaler = null;
            m_Canvas = null;

            m_Scrollbar = null;
            m_MouseWheelController = null;

            m_CanvasTransform = null;
            m_FunctionalitiesContainer = null;

            m_IItemContainer = null;
            m_IMouseWheel = null;
            m_IScrollbar = null;
            m_IScroller = null;
            m_IScrollList = null;
            m_IViewport = null;

            m_Mask = null;

            base.OnDestroy();
        }

        /// <summary>
        /// Returns the components in GetComponents order, or an empty array when there are none.
        /// Each cast succeeds because GetComponents already filtered by that interface.
        /// m_FunctionalitiesContainer must be assigned.
        /// </summary>
        public virtual IVirtualScrollListComponent[] GetAllScrollListComponents() {
            Component[] components = m_FunctionalitiesContainer.GetComponents(typeof(IVirtualScrollListComponent));
            IVirtualScrollListComponent[] result = new IVirtualScrollListComponent[components.Length];

            for (int i = 0; i < components.Length; i++) {
                result[i] = (IVirtualScrollListComponent) components[i];
            }

            return result;
        }

        /// <summary>
        /// Does nothing when the container is unassigned, and adds a new T even if one is already
        /// present, so callers check first, as AddDefaultComponents does.
        /// </summary>
        public void AddBehaviour<T>() where T : MonoBehaviour {
            if (m_FunctionalitiesContainer != null) {
                m_FunctionalitiesContainer.AddComponent<T>();
            }
        }

        /// <summary>
        /// The first non-null result is kept in m_IScrollList and returned from then on. The stored
        /// object is cast to T, so asking later for a T it does not implement throws
        /// InvalidCastException.
        /// </summary>
        public virtual T ScrollList<T>() where T : class, IVirtualScrollListController {
            if (m_IScrollList != null) {
                return (T) m_IScrollList;
            }

            m_IScrollList = (IVirtualScrollListController) Get<T>(m_FunctionalitiesContainer);
            return (T) m_IScrollList;
        }

        /// <summary>
        /// Same caching as ScrollList, searched on the functionalities container.
        /// </summary>
        public virtual T ViewPort<T>() where T : class, IScrollListViewport {
            if (m_IViewport != null) {
                return (T) m_IViewport;
            }

            m_IViewport = (IScrollListViewport) Get<T>(m_FunctionalitiesContainer);
            return (T) m_IViewport;
        }


        /// <summary>
        /// Same caching as ScrollList, searched on the functionalities container.
        /// </summary>
        public virtual T ItemContainer<T>() where T : class, IVirtualScrollListItemContainer {
            if (m_IItemContainer != null) {
                return (T) m_IItemContainer;
            }

            m_IItemContainer = (IVirtualScrollListItemContainer) Get<T>(m_FunctionalitiesContainer);
            return (T) m_IItemContainer;
        }

        /// <summary>
        /// Same caching as ScrollList, searched on the functionalities container.
        /// </summary>
        public virtual T Scroller<T>() where T : class, IVirtualScrollerController {
            if (m_IScroller != null) {
                return (T) m_IScroller;
            }

            m_IScroller = (IVirtualScrollerController) Get<T>(m_FunctionalitiesContainer);
            return (T) m_IScroller;
        }

        /// <summary>
        /// No field cache here; only Get's per-type cache applies.
        /// </summary>
        public T GetBehaviour<T>() where T : class, IVirtualScrollListComponent {
            return Get<T>(m_FunctionalitiesContainer);
        }

        /// <summary>
        /// The m_UseMouseWheel check comes before the cache, so turning the flag off hides an
        /// already cached controller.
        /// </summary>
        public virtual T MouseWheelController<T>() where T : class, IMouseWheelController {
            if (!m_UseMouseWheel) {
                return null;
            }

            if (m_IMouseWheel != null) {
                return (T) m_IMouseWheel;
            }

            m_IMouseWheel = (IMouseWheelController) Get<T>(m_MouseWheelController);
            return (T) m_IMouseWheel;
        }

        /// <summary>
        /// The m_UseScrollbar check comes before the cache, and the search runs on m_Scrollbar
        /// rather than the functionalities container.
        /// </summary>
        public virtual T Scrollbar<T>() where T : class, IVirtualScrollbar {
            if (!m_UseScrollbar) {
                return null;
            }

            if (m_IScrollbar != null) {
                return (T) m_IScrollbar;
            }

            m_IScrollbar = (IVirtualScrollbar) Get<T>(m_Scrollbar);
            return (T) m_IScrollbar;
        }

        public virtual Vector3 Scale {
            get {
                return m_CanvasTransform.localScale;
            }
        }

        /// <summary>
        /// Throws whenever m_CanvasTransform is null, even if m_Canvas was assigned directly.
        /// Otherwise an assigned m_Canvas is used as is, or the Canvas on the canvas transform is
        /// read once and stored.
        /// </summary>
        public Canvas Canvas {
            get {
                if (m_CanvasTransform == null) {
                    throw new NullReferenceException("VirtualScrollListConfig::Canvas -- Failed to get Canvas.");
                }
                if (m_Canvas == null) {
                    m_Canvas = m_CanvasTransform.GetComponent<Canvas>();
                }
                if (m_Canvas == null) {
                    throw new NullReferenceException("VirtualScrollListConfig::Canvas -- Failed to get Canvas.");
                }
                return m_Canvas;
            }
        }

        /// <summary>
        /// Same rules as Canvas: m_CanvasTransform must be set, and a scaler read from it is stored
        /// in m_CanvasScaler.
        /// </summary>
        public CanvasScaler CanvasScaler {
            get {
                if (m_CanvasTransform == null) {
                    throw new NullReferenceException("VirtualScrollListConfig::CanvasScaler -- Failed to get CanvasScaler.");
                }
                if (m_CanvasScaler == null) {
                    m_CanvasScaler = m_CanvasTransform.GetComponent<CanvasScaler>();
                }
                if (m_CanvasScaler == null) {
                    throw new NullReferenceException("VirtualScrollListConfig::CanvasScaler -- Failed to get CanvasScaler.");
                }
                return m_CanvasScaler;
            }
        }

        /// <summary>
        /// Divides the reference resolution by the screen size per axis and blends the two ratios
        /// by matchWidthOrHeight (0 uses width, 1 uses height). Example: reference 1920x1080 on a
        /// 1280x1080 screen gives 1.5 and 1; a match of 0.5 yields 1.25 on both x and y. The
        /// Vector3 is narrowed to Vector2 on return.
        /// </summary>
        public Vector2 ScrollMultiplier {
            get {
                CanvasScaler l_CanvasScaler = CanvasScaler;

                Vector2 l_ReferenceResolution = l_CanvasScaler.referenceResolution;
                float l_ScreenMatch = l_CanvasScaler.matchWidthOrHeight;
                Vector3 l_MultipliedSpeed = new Vector3(l_ReferenceResolution.x/Screen.width, l_ReferenceResolution.y/Screen.height);

                float l_ScrollMultiplier = (1 - l_ScreenMatch)*l_MultipliedSpeed.x + l_ScreenMatch*l_MultipliedSpeed.y;

                l_MultipliedSpeed = new Vector3(l_ScrollMultiplier, l_ScrollMultiplier, 0);

                return l_MultipliedSpeed;
            }
        }

        /// <summary>
        /// Goes through Canvas, so it throws under the same conditions.
        /// </summary>
        public virtual Camera Camera {
            get {
                return Canvas.worldCamera;
            }
        }

        public virtual bool AutoHideScrollbar {
            get {
                return m_AutoHideScrollbar;
            }
        }

        public virtual bool AutoScaleHandle {
            get {
                return m_AutoScaleHandle;
            }
        }

        /// <summary>
        ///     In percent [0..1].
        /// </summary>
        public virtual float MinHandleSize {
            get {
                return m_MinHandleSize;
            }
        }

        public virtual int MaxDisplayCount {
            get {
                return m_MaxDisplayCount;
            }
        }

        public virtual VirtualScrollListEnum.EFillDirection FillDirection {
            get {
                return m_FillDirection;
            }
        }

        public virtual float PaddingTop {
            get {
                return m_PaddingTop;
            }
        }

        public virtual float PaddingBottom {
            get {
                return m_PaddingBottom;
            }
        }

        public virtual float PaddingLeft {
            get {
                return m_PaddingLeft;
            }
        }

        public virtual float PaddingRight {
            get {
                return m_PaddingRight;
            }
        }

        public float PaddingBetweenItems {
            get {
                return m_ItemPadding;
            }
        }

        public virtual float ScrollSpeed {
            get {
                return m_ScrollSpeed;
            }
        }

        public virtual float MouseWheelSensitivity {
            get {
                return m_MouseWheelSensitivity;
            }
        }

        /// <summary>
        /// Null when no mask GameObject is assigned.
        /// </summary>
        public virtual Transform MaskTransform {
            get {
                return m_Mask != null ? m_Mask.transform : null;
            }
        }

        public virtual GameObject Mask {
            get {
                return m_Mask;
            }
        }

        public virtual bool UseScrollbar {
            get {
                return m_UseScrollbar;
            }
        }

        public virtual bool UseMouseWheel {
            get {
                return m_UseMouseWheel;
            }
        }

        #endregion

        /// <summary>
        /// Returns null for a null GameObject without touching the cache. A non-null cached entry
        /// is returned as is; a missing or null entry triggers GetComponent again.
        /// </summary>
        protected T Get<T>(GameObject aGameObject) where T : class {
            if (aGameObject == null) {
                return null;
            }

            if (m_ComponentCache == null) {
                m_ComponentCache = new Dictionary<Type, object>();
            }

            T component = null;

            if (m_ComponentCache.ContainsKey(typeof(T))) {
                component = (T) m_ComponentCache[typeof(T)];
            }

            if (component == null) {
                component = aGameObject.GetComponent(typeof(T)) as T;
                // Stores the result even when it is null, so the entry is overwritten on the next
                // search.
                m_ComponentCache[typeof(T)] = component;
            }
            return component;
        }
        /// <summary>
        /// Explicit implementation that exposes the component's own gameObject through the
        /// interface.
        /// </summary>
        GameObject IVirtualScrollListConfig.gameObject {
            get {
                return gameObject;
            }
        }
    }
}
