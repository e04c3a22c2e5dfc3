/*
 * Serializable puddle record: unique id and position, both set by the constructor.
 */
using System;

using UnityEngine;

[Serializable]
public class VomitPuddleData
{
	public int UniqueId;
	public Vector3 Location;

	public VomitPuddleData (int p, Vector3 aPosition)
	{
		UniqueId = p;
		Location = aPosition;
	}
}
