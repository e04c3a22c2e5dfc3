using System;

/// <summary>
/// Keeps local notifications out of the night, so the player is not woken up.
/// </summary>
public static class NotificationTimeExtensions
{
    /// <summary>Night starts at this hour (local time)...</summary>
    public const int NIGHT_START_HOUR = 22;

    /// <summary>...and ends at this hour, when delayed notifications fire.</summary>
    public const int MORNING_HOUR = 8;

    /// <summary>
    /// A time between 22:00 and 8:00 is moved to the following 8:00 (the same day after midnight,
    /// the next day before it); other times are returned unchanged.
    /// </summary>
    public static DateTime DelayNightTimeToMorning(this DateTime aDateTime)
    {
        if (aDateTime.Hour >= NIGHT_START_HOUR)
            return aDateTime.Date.AddDays(1).AddHours(MORNING_HOUR);

        if (aDateTime.Hour < MORNING_HOUR)
            return aDateTime.Date.AddHours(MORNING_HOUR);

        return aDateTime;
    }
}
