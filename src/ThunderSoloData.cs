/*
 * Thunder Solo settings as NCalc formula strings. The speed increase is in percent and becomes the
 * buff multiplier after dividing by 100. The duration sets both the buff length and the visual's
 * lifetime.
 */
using UnityEngine;

public class ThunderSoloData : PowerAbilityData
{
	#region Fields

	public string SpeedIncreaseFormula;
	public string DurationFormula;

	#endregion // Fields
}
