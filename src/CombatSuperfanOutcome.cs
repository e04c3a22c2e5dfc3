/// <summary>
/// How one superfan came out of a combat: health left and power meter charges it used.
/// </summary>
public class CombatSuperfanOutcome
{
    public ESuperfan SuperfanId;
    public int Health;
    public int PowerUsage;
}
