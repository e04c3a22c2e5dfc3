/// <summary>
/// Picks the bus type for a request.
/// </summary>
public static class BusTypeUtil
{
    /// <summary>
    /// Every themed fan bus is a generic fan bus; its theme is set on the FanBusData.
    /// </summary>
    public static EBusType GetBusByTheme(EBoothTheme aTheme)
    {
        return EBusType.FanGeneric;
    }
}
