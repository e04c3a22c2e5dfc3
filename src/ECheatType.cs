/*
 * Cheat entry kinds as bytes: none, callback, toggle or input.
 */
using UnityEngine;


public enum ECheatType : byte {
	None,
	Callback,
	Toggle,
	Input
}
