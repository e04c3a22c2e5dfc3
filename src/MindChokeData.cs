/*
 * Settings for Mind Choke. IncapacitationDuration becomes the Duration of every paralysis debuff
 * it applies.
 */
using UnityEngine;

public class MindChokeData : PowerAbilityData
{
	#region Fields

	public float IncapacitationDuration;

	#endregion // Fields
}
