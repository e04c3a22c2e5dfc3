using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BelmeZa.UI
{
    /// <summary>
    /// A button that reports the moment it is pressed down and the moment it is released, for
    /// actions that last while the button is held (e.g. scrolling).
    /// </summary>
    public class EventButton : Button
    {
        public event Action<EventButton> Pressed;
        public event Action<EventButton> Released;

        public override void OnPointerDown(PointerEventData aEventData)
        {
            base.OnPointerDown(aEventData);
            if (aEventData.button != PointerEventData.InputButton.Left || !IsInteractable())
                return;
            if (Pressed != null)
                Pressed(this);
        }

        public override void OnPointerUp(PointerEventData aEventData)
        {
            base.OnPointerUp(aEventData);
            if (aEventData.button != PointerEventData.InputButton.Left)
                return;
            if (Released != null)
                Released(this);
        }
    }
}
