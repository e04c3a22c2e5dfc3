/*
 * Turns vertical wheel movement into horizontal scroll events scaled by MouseWheelSensitivity. A
 * scroll of 1 with sensitivity 20 dispatches (20, 0).
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class MouseWheelControllerHorizontal : AbstractMouseWheelController
    {
        public override void OnScroll(PointerEventData aEventData)
        {
            if (!this.Enabled)
            {
                return;
            }
            
            var delta  = aEventData.scrollDelta.y * this.m_Config.MouseWheelSensitivity;
            
            this.DispatchScrollEvent(new Vector2(delta, 0));
        }
    }
}
