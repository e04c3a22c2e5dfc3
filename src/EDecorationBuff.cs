/*
 * Decoration buff kinds: None at zero, then ten effects.
 */
using UnityEngine;


public enum EDecorationBuff
{
	None,
	ExtraExperience,
	ExtraConCash,
	ExtraLoot,
	CreateHype,
	RepairSpeed,
	ToiletCapacity,
	FacilityTaskSpeed,
	GarbageBinCapacity,
	SuperfanHealing,
	AttractAttendee
}
