/*
 * Critter game event that inherits all its behaviour from CrittersGameEvent.
 */
using UnityEngine;
using com.garrarel.conman.gameevent.specialization;

public class GameEvent10  : CrittersGameEvent<CrittersGameEvent> {
}
