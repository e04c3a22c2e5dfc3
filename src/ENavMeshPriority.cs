/*
 * Navigation priority categories in a fixed order: Enemy at 0 through Critter at 12.
 */
using UnityEngine;

public enum ENavMeshPriority
{
    Enemy,
    AttendantReachInterest,
    TroubleMaker,
    StaffActive,
    SuperfanIdle,
    AttendantLeaving,
    AttendantWandering,
    AttendantIdle,
    StaffIdle,
    SuperfanWandering,
    StaffWandering,
    EventNpc,
    Critter
}
