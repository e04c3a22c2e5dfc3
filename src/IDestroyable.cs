/*
 * Marks objects that can be told to destroy themselves through Destroy.
 */
using UnityEngine;

public interface IDestroyable {
	void Destroy();
}
