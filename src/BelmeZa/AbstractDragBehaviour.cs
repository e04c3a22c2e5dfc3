/*
 * Connects a VirtualScrollDragInput component to the list's drag behaviour. Init finds or adds
 * that component and subscribes protected virtual handlers to its seven pointer and drag events;
 * by default each handler re-raises the matching public event. Subclasses override the handlers to
 * move the container, using the item container, scroller, scroll behaviour and positioning
 * behaviour cached in Init, and they report motion through SetIsMoving_Internal. OnDestroy undoes
 * the subscriptions and drops every listener of the public events, so it pairs with Init.
 */
using System;
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    /// <summary>
    /// Listens to the list's VirtualScrollDragInput and re-raises its pointer and drag events;
    /// subclasses turn the drag into container moves and report IsMoving through
    /// SetIsMoving_Internal.
    /// </summary>
    public abstract class AbstractDragBehaviour : AbstractScrolllistBehaviour, IDragBehaviour
    {
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IVirtualScrollerController m_Scroller;
        protected IScrollBehaviour m_ScrollBehaviour;
        protected IPositioningBehaviour m_PositioningBehaviour;
        protected VirtualScrollDragInput m_DragInput;

        public event Action<PointerEventData> DragBegin;
        public event Action<PointerEventData> Drag;
        public event Action<PointerEventData> DragEnd;
        public event Action<PointerEventData> PointerDown;
        public event Action<PointerEventData> PointerUp;
        public event Action<PointerEventData> PointerEnter;
        public event Action<PointerEventData> PointerExit;
        public event Action<bool> IsMovingChanged;

        /// <summary>
        /// Only SetIsMoving_Internal writes this, which keeps IsMovingChanged in step with the
        /// value.
        /// </summary>
        public bool IsMoving { get; private set; }

        public virtual bool Enabled { get; set; }

        protected bool IsDragging { get; set; }

        /// <summary>
        /// Hooks the drag input found under the list (one is added on the mask when there is none)
        /// and enables dragging.
        /// </summary>
        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);

            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Scroller = m_Config.Scroller<IVirtualScrollerController>();
            m_ScrollBehaviour = m_Config.GetBehaviour<IScrollBehaviour>();
            m_PositioningBehaviour = m_Config.GetBehaviour<IPositioningBehaviour>();

            // The true argument makes the search include inactive children, so a disabled input
            // already under the list is reused instead of a second one being added.
            m_DragInput = m_Config.gameObject.GetComponentInChildren<VirtualScrollDragInput>(true);
            if (m_DragInput == null)
            {
                // The mask is used as host when the config has one; otherwise the component goes
                // on the list's own game object.
                m_DragInput = (m_Config.Mask != null ? m_Config.Mask : m_Config.gameObject).AddComponent<VirtualScrollDragInput>();
            }

            // Init adds these handlers without removing earlier ones, so calling it twice on one
            // instance would make every event reach each handler twice.
            m_DragInput.BeginDrag += OnBeginDrag;
            m_DragInput.Drag += OnDrag;
            m_DragInput.EndDrag += OnEndDrag;
            m_DragInput.PointerDown += OnPointerDown;
            m_DragInput.PointerUp += OnPointerUp;
            m_DragInput.PointerEnter += OnPointerEnter;
            m_DragInput.PointerExit += OnPointerExit;

            Enabled = true;
        }

        protected void OnDestroy()
        {
            // The null check covers destruction before Init ran, when no input was hooked.
            if (m_DragInput != null)
            {
                m_DragInput.BeginDrag -= OnBeginDrag;
                m_DragInput.Drag -= OnDrag;
                m_DragInput.EndDrag -= OnEndDrag;
                m_DragInput.PointerDown -= OnPointerDown;
                m_DragInput.PointerUp -= OnPointerUp;
                m_DragInput.PointerEnter -= OnPointerEnter;
                m_DragInput.PointerExit -= OnPointerExit;
            }

            // Setting the events to null detaches outside listeners too, so this behaviour keeps
            // no references to them after it is gone.
            DragBegin = null;
            Drag = null;
            DragEnd = null;
            PointerDown = null;
            PointerUp = null;
            PointerEnter = null;
            PointerExit = null;
            IsMovingChanged = null;

            m_DragInput = null;
            m_ItemContainer = null;
            m_Scroller = null;
            m_ScrollBehaviour = null;
            m_PositioningBehaviour = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Raises IsMovingChanged only on a real change.
        /// </summary>
        protected void SetIsMoving_Internal(bool aValue)
        {
            if (IsMoving == aValue)
            {
                return;
            }

            IsMoving = aValue;
            IsMovingChanged.SafeInvokeExt(aValue);
        }

        /// <summary>
        /// This is kept apart from OnEndDrag so that a subclass overriding OnEndDrag can still
        /// raise DragEnd itself, at the moment it chooses.
        /// </summary>
        protected void DispatchDragEnd(PointerEventData aEventData)
        {
            DragEnd.SafeInvokeExt(aEventData);
        }

        protected virtual void OnBeginDrag(PointerEventData aEventData)
        {
            DragBegin.SafeInvokeExt(aEventData);
        }

        protected virtual void OnDrag(PointerEventData aEventData)
        {
            Drag.SafeInvokeExt(aEventData);
        }

        protected virtual void OnEndDrag(PointerEventData aEventData)
        {
            DispatchDragEnd(aEventData);
        }

        protected virtual void OnPointerDown(PointerEventData aEventData)
        {
            PointerDown.SafeInvokeExt(aEventData);
        }

        protected virtual void OnPointerUp(PointerEventData aEventData)
        {
            PointerUp.SafeInvokeExt(aEventData);
        }

        protected virtual void OnPointerEnter(PointerEventData aEventData)
        {
            PointerEnter.SafeInvokeExt(aEventData);
        }

        protected virtual void OnPointerExit(PointerEventData aEventData)
        {
            PointerExit.SafeInvokeExt(aEventData);
        }
    }
}
