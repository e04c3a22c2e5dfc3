/*
 * Lists the things that hard currency can be spent on, from booth rushes to superfan healing.
 */
using UnityEngine;

public enum EHardCurrencyTarget
{
	boothRushed,
	boothRepairRushed,
	superFanHealed,
	taskRushed,
	boothFeverModeRushed
}
