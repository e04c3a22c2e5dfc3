/*
 * Animates a 2D position with an independent DampFloat per axis aimed at a shared end point. The
 * Start overload taking a function lets the caller replace the natural stopping point, for
 * instance with a snapped item position. Decelerations are then solved to reach that point. Update
 * returns the combined position, dropping each axis's damper when it finishes and reporting true
 * once both have.
 */
using UnityEngine;

namespace BelmeZa {
  public class DampVector2 {
    public const float VELOCITY_EPSILON = 0.001f;
    protected DampFloat m_DampingX;
    protected DampFloat m_DampingY;
    private float m_LastX;
    private float m_LastY;

    //---- Constructors ----
    private DampVector2(Vector2 aSpeed, float aStartTime, Vector2 aStartPosition, Vector2 aEndPosition) {
      // An axis whose own speed is under the epsilon gets no damper and keeps its start
      // coordinate, even if the end differs there.
      m_DampingX = DampFloat.StartWithEndPosition(aSpeed.x, aStartTime, aStartPosition.x, aEndPosition.x);
      m_DampingY = DampFloat.StartWithEndPosition(aSpeed.y, aStartTime, aStartPosition.y, aEndPosition.y);
      // Seeds the held values so an axis without a damper reports its start coordinate.
      m_LastX = aStartPosition.x;
      m_LastY = aStartPosition.y;
    }

    //---- Methods ----
    public bool Update(float aCurrentTime, out Vector2 aValue) {
      float lT_X = m_LastX;
      float lT_Y = m_LastY;

      // A null axis counts as finished and reports its resting position for that axis.
      bool lHasFinishedX = (m_DampingX == null) || m_DampingX.Update(aCurrentTime, out lT_X);
      bool lHasFinishedY = (m_DampingY == null) || m_DampingY.Update(aCurrentTime, out lT_Y);

      // A finished damper is dropped, so later calls return the end value held below without
      // re-evaluating the curve.
      if (m_DampingX != null && lHasFinishedX) {
        m_DampingX = null;
      }

      if (m_DampingY != null && lHasFinishedY) {
        m_DampingY = null;
      }

      // Held for the next call; for a finished axis this is its end position.
      m_LastX = lT_X;
      m_LastY = lT_Y;
      bool aHasFinished = lHasFinishedX && lHasFinishedY;
      aValue = new Vector2(lT_X, lT_Y);
      return aHasFinished;
    }

    /// <summary>
    /// Computes the natural end from sign-matched decelerations and passes it through aEndPosition.
    /// New decelerations are then solved so the same starting speed reaches the mapped target.
    /// </summary>
    public static DampVector2 Start(Vector2 aSpeed, Vector2 aDeceleration, float aCurrentTime, Vector2 aCurrentPosition, System.Func<Vector2,Vector2> aEndPosition) {
      aDeceleration.x = (aSpeed.x < 0) ? -Mathf.Abs(aDeceleration.x) : Mathf.Abs(aDeceleration.x);
      aDeceleration.y = (aSpeed.y < 0) ? -Mathf.Abs(aDeceleration.y) : Mathf.Abs(aDeceleration.y);
      Vector2 lEndPosition = aEndPosition(EndPosition(aSpeed, aDeceleration, aCurrentPosition));
      aDeceleration.x = (aSpeed.x < 0) ? -Mathf.Abs(aDeceleration.x) : Mathf.Abs(aDeceleration.x);
      aDeceleration.y = (aSpeed.y < 0) ? -Mathf.Abs(aDeceleration.y) : Mathf.Abs(aDeceleration.y);

      lEndPosition = aEndPosition(EndPosition(aSpeed, aDeceleration, aCurrentPosition));
      return Start(aSpeed, aCurrentTime, aCurrentPosition, lEndPosition);
    }

    public static DampVector2 Start(Vector2 aSpeed, Vector2 aDeceleration, float aCurrentTime, Vector2 aCurrentPosition) {
      // Identity mapping: the glide ends at the natural stopping point.
      return Start(aSpeed, aDeceleration, aCurrentTime, aCurrentPosition, (Vector2 a) => a);
    }

    public static DampVector2 Start(Vector2 aSpeed, float aCurrentTime, Vector2 aCurrentPosition, Vector2 aEndPosition) {
      // Tests the overall magnitude; the constructor still tests each axis separately.
      if (aSpeed.magnitude < VELOCITY_EPSILON) {
        return null;
      }

      return new DampVector2(aSpeed, aCurrentTime, aCurrentPosition, aEndPosition);
    }

    public static Vector2 EndPosition(Vector2 aSpeed, Vector2 aDeceleration, Vector2 aCurrentPosition) {
      return new Vector2(DampFloat.EndPosition(aSpeed.x, aDeceleration.x, aCurrentPosition.x), DampFloat.EndPosition(aSpeed.y, aDeceleration.y, aCurrentPosition.y));
    }
  }
}
