using System;
using UnityEngine;

/// <summary>
/// Float comparison with a tolerance.
/// </summary>
public static class FloatExtensions
{
    /// <summary>
    /// Without a tolerance the values compare as Mathf.Approximately does; with one, they match
    /// when they differ by at most aTolerance (0 asks for equality).
    /// </summary>
    public static bool ApproximatesTo(this float aValue, float aOther)
    {
        return Mathf.Approximately(aValue, aOther);
    }

    public static bool ApproximatesTo(this float aValue, float aOther, float aTolerance)
    {
        return Math.Abs(aValue - aOther) <= aTolerance;
    }
}
