/// <summary>
/// Data for a power with a damage formula and a hit count.
/// </summary>
public class LeadStormData : PowerAbilityData
{
    public string DamageFormula;
    public int Hits;
}
