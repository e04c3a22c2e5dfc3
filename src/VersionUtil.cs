using System;

/// <summary>
/// Turns a dotted version ("1.4.12") into a number that keeps version order, so versions compare
/// as longs.
/// </summary>
public static class VersionUtil
{
    /// <summary>
    /// Up to four parts, each below 10000, weigh 10000^3 down to 1: "1.4.12" gives
    /// 1000400120000, and "1.10" is greater than "1.9". Missing parts count as 0, so "" gives 0.
    /// A part stops at its first non-digit ("3b" reads 3).
    /// </summary>
    public static long ConvertVersionStringToLong(string aVersion)
    {
        const int PartCount = 4;
        const long PartBase = 10000;

        string[] parts = string.IsNullOrEmpty(aVersion) ? new string[0] : aVersion.Trim().Split('.');
        long result = 0;
        for (int i = 0; i < PartCount; ++i)
        {
            long part = 0;
            if (i < parts.Length)
            {
                foreach (char c in parts[i])
                {
                    if (!char.IsDigit(c))
                    {
                        break;
                    }
                    part = part * 10 + (c - '0');
                }
            }
            result = result * PartBase + Math.Min(part, PartBase - 1);
        }
        return result;
    }
}
