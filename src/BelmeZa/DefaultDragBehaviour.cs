/*
 * Moves the item container directly by each pointer drag delta, scaled per axis, and keeps the
 * dragging and moving flags in step.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa {
  public class DefaultDragBehaviour : AbstractDragBehaviour {
    #region Methods
    //---Protected---
    protected override void OnDrag(PointerEventData aEventData) {
      if (!Enabled) {
        return;
      }

      if (!IsDragging) {
        // The first event of a drag halts any glide still running.
        m_ItemContainer.StopMoving();
      }

      IsDragging = true;
      SetIsMoving_Internal(true);

      // Scaling is per component: delta (4, 2), multiplier (1, 0) and scaler (2, 2) give (8, 0).
      Vector2 lMultiplier = Vector2.Scale(aEventData.delta, m_Config.ScrollMultiplier);
      lMultiplier = Vector2.Scale(lMultiplier, m_Scroller.ScrollSpeedScaler);

      m_ScrollBehaviour.ScrollTo(true, m_ItemContainer.LocalPosition + (Vector3)lMultiplier);

      base.OnDrag(aEventData);
    }

    protected override void OnEndDrag(PointerEventData aEventData) {
      IsDragging = false;
      SetIsMoving_Internal(false);

      base.OnEndDrag(aEventData);
    }
    #endregion //protected
  }
}
