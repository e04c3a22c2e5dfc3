/*
 * Data for the repeated melee power: a damage formula and the maximum hit count.
 */
using DG.Tweening;
using BelmeZa;
using UnityEngine;

public class BerserkerFuryData : PowerAbilityData
{
    public string DamageFormula;
    public int Hits;
}
