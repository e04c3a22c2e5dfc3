/// <summary>
/// Per-rank poison settings that VenomCleaveAction copies onto each PoisonDebuff.
/// </summary>
public class VenomCleaveData : PowerAbilityData
{
    public float HealthPercentageLostPerTick;
    public int TotalPoisonTicks;
    public float TicksInterval;
    public bool IsFirstTimeOnApply;
}
