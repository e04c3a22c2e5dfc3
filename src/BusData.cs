/// <summary>
/// A bus on its way to the convention; when it arrives its passengers get off as attendees.
/// </summary>
public class BusData
{
    public EBusType Type;

    /// <summary>
    /// Seconds left before the bus arrives.
    /// </summary>
    public float TimeLeft;

    public int PassengerCount;
}
