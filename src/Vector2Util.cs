using UnityEngine;

/// <summary>
/// Plane geometry on Vector2 points.
/// </summary>
public static class Vector2Util
{
    /// <summary>
    /// The point of the segment aLineStart-aLineEnd nearest to aPoint (its ends included).
    /// </summary>
    public static Vector2 ProjectPointOnLine(Vector2 aPoint, Vector2 aLineStart, Vector2 aLineEnd)
    {
        Vector2 lLine = aLineEnd - aLineStart;
        float lLengthSquared = lLine.x * lLine.x + lLine.y * lLine.y;
        if (lLengthSquared <= 0f)
        {
            return aLineStart;
        }
        Vector2 lToPoint = aPoint - aLineStart;
        float t = Mathf.Clamp01((lToPoint.x * lLine.x + lToPoint.y * lLine.y) / lLengthSquared);
        return aLineStart + lLine * t;
    }

    /// <summary>
    /// Where the segments a1-a2 and b1-b2 cross; aIntersects tells whether they cross at all
    /// (parallel segments never do). Without a crossing the point of the two lines is still
    /// returned, or a1 for parallel lines.
    /// </summary>
    public static Vector2 FindIntersectionPoint(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2, out bool aIntersects)
    {
        Vector2 r = a2 - a1;
        Vector2 s = b2 - b1;
        float lDenominator = r.x * s.y - r.y * s.x;
        if (Mathf.Approximately(lDenominator, 0f))
        {
            aIntersects = false;
            return a1;
        }
        Vector2 lDelta = b1 - a1;
        float t = (lDelta.x * s.y - lDelta.y * s.x) / lDenominator;
        float u = (lDelta.x * r.y - lDelta.y * r.x) / lDenominator;
        aIntersects = t >= 0f && t <= 1f && u >= 0f && u <= 1f;
        return a1 + r * t;
    }
}
