/*
 * Extends booth properties with state objects and a fullness feedback object.
 */
using UnityEngine;

public class GarbageBoothProperties : BoothProperties
{
	public GameObject[] StateGameObjectList;

	public GameObject FullnessFeedbackGameObject;
}
