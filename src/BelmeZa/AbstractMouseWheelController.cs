using System;
using BelmeZa.Extension.Dotnet;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    /// <summary>
    /// Receives the wheel through the event system; subclasses turn it into a container delta
    /// and hand it to DispatchScrollEvent. IsScrolling is true while Scroll listeners run.
    /// </summary>
    public abstract class AbstractMouseWheelController : AbstractScrolllistBehaviour, IMouseWheelController, IScrollHandler
    {
        private bool m_Enabled = true;

        public event Action<Vector2> Scroll;
        public event Action PostScroll;

        public bool IsScrolling { get; private set; }

        public virtual bool Enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public abstract void OnScroll(PointerEventData aEventData);

        protected void DispatchScrollEvent(Vector2 aDelta)
        {
            IsScrolling = true;
            Scroll.SafeInvokeExt(aDelta);
            IsScrolling = false;

            PostScroll.SafeInvokeExt();
        }

        protected void OnDestroy()
        {
            Scroll = null;
            PostScroll = null;
            base.OnDestroy();
        }
    }
}
