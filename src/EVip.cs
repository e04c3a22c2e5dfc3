/// <summary>
/// Define the potential types of VIP.
/// </summary>
public enum EVip : byte
{
    /// <summary>
    /// Wray is pinned at 255, the byte maximum, so it never collides with appended VIPs.
    /// </summary>
    None = 0,
    BrandaWhite,
    TiffanyGiselle,
    StutterDawes,
    DawnJones,
    BruiseCampbell,
    JackMoore,
    Wray = 255,
}
