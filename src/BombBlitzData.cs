/// <summary>
/// Data for the missile power: the formula whose result is split across each target's three
/// missiles.
/// </summary>
public class BombBlitzData : PowerAbilityData
{
    public string DamageFormula;
}
