using System;

/// <summary>
/// Values must be kept ordered.
/// </summary>
[Flags]
public enum ELogLevel : byte
{
    /// <summary>
    /// Each level is one distinct bit so levels combine as flags.
    /// </summary>
    None		= 0,
    Debug 		= 1 << 0,
    Info		= 1 << 1,
    Warning		= 1 << 2,
    Error		= 1 << 3,
    Critical 	= 1 << 4
}
