/*
 * Speed settings as bytes: None, Normal, Fast or Custom.
 */
using UnityEngine;

public enum ESpeed : byte {
	
	None,
	Normal,
	Fast,
	Custom
}
