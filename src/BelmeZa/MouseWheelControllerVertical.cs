/*
 * Turns wheel movement into vertical scroll events scaled by MouseWheelSensitivity, with the sign
 * flipped. A scroll of 1 with sensitivity 20 dispatches (0, -20).
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class MouseWheelControllerVertical : AbstractMouseWheelController
    {
        public override void OnScroll(PointerEventData aEventData)
        {
            if (!this.Enabled)
            {
                return;
            }
            
            var     delta  = aEventData.scrollDelta.y * -1;
                    delta *= this.m_Config.MouseWheelSensitivity;
            
            this.DispatchScrollEvent(new Vector2(0, delta));
        }
    }
}
