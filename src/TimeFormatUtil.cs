using System;

/// <summary>
/// Short countdown texts for timers, from a number of seconds: the two largest units that apply,
/// e.g. 93784 gives "1d 02h", 3725 gives "1h 02m", 125 gives "2m 05s" and 9 gives "9s".
/// </summary>
public static class TimeFormatUtil
{
    public static string FormatTimeFromValue(double aSeconds)
    {
        if (double.IsNaN(aSeconds) || aSeconds < 0)
        {
            aSeconds = 0;
        }

        // Rounded up, so a timer reads "1s" until it has really run out.
        long lTotal = (long)Math.Ceiling(aSeconds);
        long lDays = lTotal / 86400;
        long lHours = lTotal % 86400 / 3600;
        long lMinutes = lTotal % 3600 / 60;
        long lSeconds = lTotal % 60;

        if (lDays > 0)
        {
            return string.Format("{0}d {1:00}h", lDays, lHours);
        }
        if (lHours > 0)
        {
            return string.Format("{0}h {1:00}m", lHours, lMinutes);
        }
        if (lMinutes > 0)
        {
            return string.Format("{0}m {1:00}s", lMinutes, lSeconds);
        }
        return string.Format("{0}s", lSeconds);
    }
}
