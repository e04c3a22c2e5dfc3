/*
 * Bus kinds: None at zero, then VipJack and FanGeneric.
 */
using UnityEngine;


public enum EBusType
{
	None,
	VipJack,
	FanGeneric
}
