using System;
using System.Globalization;

/// <summary>
/// Dates shown to the player.
/// </summary>
public static class DateTimeUtil
{
    /// <summary>
    /// A Unix timestamp in milliseconds as a full local date and time in the current culture, e.g.
    /// "Saturday, December 14, 2024 10:31 AM".
    /// </summary>
    public static string ToLongPrettyString(long aTimestampMilliSec)
    {
        DateTime lLocal = DateTimeOffset.FromUnixTimeMilliseconds(aTimestampMilliSec).LocalDateTime;
        return lLocal.ToString("f", CultureInfo.CurrentCulture);
    }
}
