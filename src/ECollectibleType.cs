/*
 * Collectible kinds: None, Normal, Series or Task, valued 0 to 3.
 */
using UnityEngine;


public enum ECollectibleType 
{
	None,
    Normal,
	Series,
    Task
}
