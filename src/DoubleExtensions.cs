using System;

/// <summary>
/// Double comparison with a tolerance, as FloatExtensions does for floats.
/// </summary>
public static class DoubleExtensions
{
    /// <summary>
    /// The values match when they differ by at most aTolerance (0, the default, asks for equality).
    /// </summary>
    public static bool ApproximatesToDouble(this double aValue, double aOther, double aTolerance = 0d)
    {
        return Math.Abs(aValue - aOther) <= aTolerance;
    }
}
