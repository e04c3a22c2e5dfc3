/*
 * Serializable event state: integer state, remaining duration, puddle list, medication count and
 * tip flag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SickGuyData : GameEventData
{
    public int UniqueId;
	public int EventState;
	public double RemainingDuration;
	public List<VomitPuddleData> VomitPuddleList;
	public int CollectedMedication;
	public bool TipGiven;
}
