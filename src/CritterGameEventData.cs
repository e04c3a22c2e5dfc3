/*
 * Serializable critter event state; the remaining count is a byte, so 0 to 255.
 */
using System;

[Serializable]
public class CritterGameEventData : GameEventData
{
	public int CritterGroupUniqueId;
	public int OriginGarbageBinUniqueId;
	public byte RemaingCritters;
}
