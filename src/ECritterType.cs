/*
 * Critter kinds as bytes: None, then Rat, Slug and Headcrab.
 */
using UnityEngine;

public enum ECritterType : byte {
    None,
	Rat,
	Slug,
    Headcrab
}
