/*
 * Serializable event state: whether Marco has spawned and when that spawn happened.
 */
using System;

[Serializable]
public class MarcoPoloData : GameEventData
{
	public bool IsMarcoSpawned;
	public double MarcoSpawnedTimeStamp;
}
