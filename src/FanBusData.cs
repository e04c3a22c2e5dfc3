/// <summary>
/// A bus sent by a promo staff member: its passengers are all fans of one booth theme.
/// </summary>
public class FanBusData : BusData
{
    /// <summary>
    /// The EBoothTheme of the passengers, as a byte.
    /// </summary>
    public byte Theme;
}
