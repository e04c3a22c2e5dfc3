/*
 * Moves one coordinate along start + speed·t − deceleration·t² and snaps to a stored end once
 * motion stops advancing. Start derives the stopping point from a deceleration, while
 * StartWithEndPosition solves the deceleration that stops at a given end. Both return null below
 * VELOCITY_EPSILON. Update is polled with the current time and returns true when done.
 */
using UnityEngine;

namespace BelmeZa {
  public class DampFloat {
    public const float VELOCITY_EPSILON = 0.001f;
    private readonly float m_StartSpeed;
    private readonly float m_Deceleration;
    private readonly float m_StartPosition;
    private readonly float m_StartTime;
    private readonly float m_EndPosition;
    private float m_LastDelta;

    //---- Constructors ----

    public DampFloat(float aStartSpeed, float aDeceleration, float aStartTime, float aStartPosition, float aEndPosition) {
      m_StartSpeed = aStartSpeed;
      m_Deceleration = aDeceleration;
      m_StartTime = aStartTime;
      m_StartPosition = aStartPosition;
      m_EndPosition = aEndPosition;

      // Seeded beyond any possible delta so the first Update counts as progress.
      m_LastDelta = (aStartSpeed < 0) ? float.MaxValue : float.MinValue;
    }

    //---- Functions ----
    public bool Update(float aCurrentTime, out float aValue) {
      float lTimeDelta = aCurrentTime - m_StartTime;
      float lCurrentDelta = m_StartSpeed * lTimeDelta - m_Deceleration * (lTimeDelta * lTimeDelta);
      aValue = m_StartPosition + lCurrentDelta;

      // Still running while the delta keeps growing in the speed's direction. Past the peak at t =
      // speed / (2·deceleration) it stops growing, and the value snaps to the end. An exact zero
      // speed matches neither branch and finishes at once.
      if (((m_StartSpeed < 0) && (m_LastDelta > lCurrentDelta)) || ((m_StartSpeed > 0) && (m_LastDelta < lCurrentDelta))) {
        m_LastDelta = lCurrentDelta;
        return false;
      }

      aValue = m_EndPosition;
      return true;
    }

    public static DampFloat Start(float aSpeed, float aDeceleration, float aCurrentTime, float aCurrentPosition) {
      // Giving deceleration the speed's sign puts the end position ahead of the motion.
      aDeceleration = (aSpeed < 0) ? -Mathf.Abs(aDeceleration) : Mathf.Abs(aDeceleration);
      float lEndPosition = EndPosition(aSpeed, aDeceleration, aCurrentPosition);
      return StartWithEndPosition(aSpeed, aCurrentTime, aCurrentPosition, lEndPosition);
    }

    public static DampFloat StartWithEndPosition(float aSpeed, float aCurrentTime, float aCurrentPosition, float aEndPosition) {
      if (Mathf.Abs(aSpeed) < VELOCITY_EPSILON) {
        return null;
      }

      float lDeceleration = DecelerationToReachTarget(aSpeed, aCurrentPosition, aEndPosition);
      return new DampFloat(aSpeed, lDeceleration, aCurrentTime, aCurrentPosition, aEndPosition);
    }

    public static float EndPosition(float aSpeed, float aDeceleration, float aCurrentPosition) {
      // Peak of speed·t − d·t². For example, speed 10 with d 5 stops 100 / 20 = 5 units ahead.
      float lRes = ((aSpeed * aSpeed) / (4 * aDeceleration)) + aCurrentPosition;
      return lRes;
    }

    public static float DecelerationToReachTarget(float aSpeed, float aCurrentPosition, float aEndPosition)
    {
      return DecelerationToReachTarget(aSpeed, aEndPosition - aCurrentPosition);
    }

    public static float DecelerationToReachTarget(float aSpeed, float aDistance) {
      // Inverse of EndPosition: speed 10 over distance 5 gives 5. The result takes the speed's
      // sign.
      float lDeceleration = (aSpeed * aSpeed) / (4 * aDistance);
      return (aSpeed < 0) ? -Mathf.Abs(lDeceleration) : Mathf.Abs(lDeceleration);
    }
  }
}
