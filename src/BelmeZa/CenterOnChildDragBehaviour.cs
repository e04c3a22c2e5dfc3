/*
 * On release, turns drag momentum into a decelerating glide. Per axis, the glide's end point is
 * moved onto the nearest item when both points lie within the clamp bounds.
 */
using UnityEngine;

namespace BelmeZa {
  public class CenterOnChildDragBehaviour : MomentumDragBehaviour {
    #region Methods
    //---Protected---
    protected override void OnEndDrag(UnityEngine.EventSystems.PointerEventData aEventData) {
      Vector2 lDecelerationRate = new Vector2(m_Deceleration, m_Deceleration);
      m_PositionDamping = DampVector2.Start(m_Momentum, lDecelerationRate, Time.time, m_ItemContainer.LocalPosition, ClampOnChild);

      IsDragging = false;
      DispatchDragEnd(aEventData);
    }

    private Vector2 ClampOnChild(Vector2 aCurrentTarget) {
      Vector2 lItemPosition = m_PositioningBehaviour.ItemPositionCloserTo(aCurrentTarget);
      var lMinBound = m_ClampBehaviour.LowClampBounds;
      var lMaxBound = m_ClampBehaviour.HighClampBounds;

      // Negated before being tested against the clamp bounds and used as the target.
      lItemPosition *= -1f;

      for (int i=0; i<2; i++) {
        // An axis snaps only if both the natural target and the item position fall inside the
        // bounds. The final Clamp applies either way.
        if (aCurrentTarget[i] >= lMinBound[i] && lItemPosition[i] >= lMinBound[i] && aCurrentTarget[i] <= lMaxBound[i] && lItemPosition[i] <= lMaxBound[i]) {
          aCurrentTarget[i] = lItemPosition[i];
        }
      }
      return m_ClampBehaviour.Clamp(aCurrentTarget);

    }
    #endregion //protected
  }
}
