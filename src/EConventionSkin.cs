/*
 * Convention skins as bytes; only Basic follows None.
 */
using UnityEngine;

public enum EConventionSkin : byte 
{
    None,
	Basic
}
