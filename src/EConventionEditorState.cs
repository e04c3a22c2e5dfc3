/*
 * Convention editor states: idle, or placing a new or current object.
 */
using UnityEngine;

public enum EConventionEditorState : int {

	Idle,
	PlacingNewObject,
	PlacingCurrentObject
}
