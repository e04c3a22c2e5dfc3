/*
 * Game event slots as bytes: None at zero, then GameEvent1 to GameEvent14 at 1 to 14.
 */
using UnityEngine;


public enum EGameEvent : byte {
	None,
	GameEvent1,
	GameEvent2,
	GameEvent3,
	GameEvent4,
	GameEvent5,
	GameEvent6,
	GameEvent7,
	GameEvent8,
	GameEvent9,
    GameEvent10,
    GameEvent11,
    GameEvent12,
    GameEvent13,
    GameEvent14
}
