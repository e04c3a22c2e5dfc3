/*
 * Tab kinds: ConventionStats, FightStats and Description, valued 0 to 2.
 */
using UnityEngine;


public enum ETabType
{
	ConventionStats,
	FightStats,
	Description
}
