/*
 * Serializable event state that adds only the trouble maker's unique id.
 */
using System;

[Serializable]
public class TroubleMakerData : GameEventData
{
	public int TroubleMakerUniqueId;
}
