/*
 * Shared event state base; FullSerializer saves these fields under short keys.
 */
using System;
using FullSerializer;

[Serializable]
public class GameEventData
{
	[fsProperty("rid")]
	public int ReferenceIdentifier;

	[fsProperty("isc")]
	public bool IsEventCompleted;
}
