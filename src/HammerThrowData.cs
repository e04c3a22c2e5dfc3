/*
 * Data for a hammer power, holding only its damage formula.
 */
using DG.Tweening;

public class HammerThrowData : PowerAbilityData
{
    public string DamageFormula;
}
