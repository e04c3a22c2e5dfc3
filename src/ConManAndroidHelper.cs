/*
 * Reads an uptime value by calling a static method on a Java helper class through Unity's
 * AndroidJavaObject, and falls back to Unity's own clock when the call throws.
 */
using UnityEngine;
using System;

public static class ConManAndroidHelper
{
    public const string HelperClassName = "com.zalrolix.util.ConManHelper";
    public const string UptimeMethodName = "getUptime";
    public const string UptimeMillisecondsMethodName = "getUptimeMilliseconds";
    
    public static double GetUptime()
    {
        try
        {
            var statService = new AndroidJavaObject(HelperClassName);
            return statService.CallStatic<long>(UptimeMethodName);
        }
        catch (Exception e)
        {
            Debug.LogError("Error accessing uptime: " + e.Message);
            // The fallback is seconds since the app started, and it is logged as an error so the
            // switch shows up.
            return Time.realtimeSinceStartup;
        }
    }

    public static double GetUptimeMilliseconds()
    {
        try
        {
            var statService = new AndroidJavaObject(HelperClassName);
            return statService.CallStatic<long>(UptimeMillisecondsMethodName);
        }
        catch (Exception e)
        {
            Debug.LogError("Error accessing uptime: " + e.Message);
            // Scaled to match the milliseconds variant, so 12.5 seconds since startup returns
            // 12500.0.
            return Time.realtimeSinceStartup * 1000.0;
        }
    }
}
