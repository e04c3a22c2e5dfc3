/*
 * Serializable event state: target id and whether exorcism is in progress.
 */
using System;

[Serializable]
public class FlushtergeistData : GameEventData
{
	public int targetUniqueId;
	public bool isBeingExorcised;
}
