using System;

/// <summary>
/// Converts dates to the server's time unit.
/// </summary>
public static class DateTimeExtensions
{
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// Milliseconds since 1970-01-01 UTC, the unit of TimeModule.ServerTimestamp; a date without a
    /// kind counts as local time.
    /// </summary>
    public static double ToUnixTime(this DateTime aDateTime)
    {
        return (aDateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
    }
}
