/*
 * Forwards the Unity EventSystem's drag and pointer callbacks on this object to plain C# events,
 * so other code can react to begin drag, drag, end drag, pointer down, pointer up, pointer enter
 * and pointer exit without implementing the handler interfaces itself. Each interface method
 * passes the PointerEventData it receives to the matching private delegate through SafeInvokeExt.
 * The public events add and remove subscribers on those delegates, and OnDestroy drops every
 * subscriber when the object goes away.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using BelmeZa.Extension.Dotnet;

namespace BelmeZa
{
    public class VirtualScrollDragInput : UnityBehaviour,
        IBeginDragHandler, IDragHandler, IEndDragHandler,
        IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        #region private var

        /// <summary>
        /// Backing delegates for the public events below; each holds the subscribers added through
        /// its event and is cleared in OnDestroy.
        /// </summary>
        private Action<PointerEventData> m_BeginDrag;
        private Action<PointerEventData> m_Drag;
        private Action<PointerEventData> m_EndDrag;
        private Action<PointerEventData> m_PointerDown;
        private Action<PointerEventData> m_PointerUp;
        private Action<PointerEventData> m_PointerEnter;
        private Action<PointerEventData> m_PointerExit;

        #endregion

        #region event callers

        public event Action<PointerEventData> BeginDrag
        {
            add { m_BeginDrag += value; }
            remove { m_BeginDrag -= value; }
        }

        public event Action<PointerEventData> Drag
        {
            add { m_Drag += value; }
            remove { m_Drag -= value; }
        }

        public event Action<PointerEventData> EndDrag
        {
            add { m_EndDrag += value; }
            remove { m_EndDrag -= value; }
        }

        public event Action<PointerEventData> PointerDown
        {
            add { m_PointerDown += value; }
            remove { m_PointerDown -= value; }
        }

        public event Action<PointerEventData> PointerUp
        {
            add { m_PointerUp += value; }
            remove { m_PointerUp -= value; }
        }

        public event Action<PointerEventData> PointerEnter
        {
            add { m_PointerEnter += value; }
            remove { m_PointerEnter -= value; }
        }

        public event Action<PointerEventData> PointerExit
        {
            add { m_PointerExit += value; }
            remove { m_PointerExit -= value; }
        }

        #endregion

        protected void OnDestroy()
        {
            // Clearing the delegates releases this component's references to every subscriber's
            // target object before the base cleanup runs.
            m_BeginDrag = null;
            m_Drag = null;
            m_EndDrag = null;
            m_PointerDown = null;
            m_PointerUp = null;
            m_PointerEnter = null;
            m_PointerExit = null;

            base.OnDestroy();
        }

        #region IBeginDragHandler

        /// <summary>
        /// The three drag handlers are virtual so a subclass can add behaviour, but an override
        /// that skips the base call stops the matching event from being raised.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData aEventData)
        {
            m_BeginDrag.SafeInvokeExt(aEventData);
        }

        public virtual void OnDrag(PointerEventData aEventData)
        {
            m_Drag.SafeInvokeExt(aEventData);
        }

        public virtual void OnEndDrag(PointerEventData aEventData)
        {
            m_EndDrag.SafeInvokeExt(aEventData);
        }

        #endregion

        #region IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler

        /// <summary>
        /// Unlike the drag handlers, these four pointer handlers are not virtual, so a subclass
        /// cannot override how their events are raised.
        /// </summary>
        public void OnPointerDown(PointerEventData aEventData)
        {
            m_PointerDown.SafeInvokeExt(aEventData);
        }

        public void OnPointerUp(PointerEventData aEventData)
        {
            m_PointerUp.SafeInvokeExt(aEventData);
        }

        public void OnPointerEnter(PointerEventData aEventData)
        {
            m_PointerEnter.SafeInvokeExt(aEventData);
        }

        public void OnPointerExit(PointerEventData aEventData)
        {
            m_PointerExit.SafeInvokeExt(aEventData);
        }

        #endregion
    }
}
