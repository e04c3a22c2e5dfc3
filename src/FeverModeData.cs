/// <summary>
/// The fever modes of a save: when each booth's last one started (milliseconds since the Unix epoch)
/// and how many the player had. Written through FeverModeData_DirectConverter.
/// </summary>
public class FeverModeData
{
    public double FeverModeLastTimestamp;

    public double OrganicSausageFeverModeLastTimestamp;

    public double BigDamnCakeFeverModeLastTimestamp;

    public long TotalFeverModes;
}
