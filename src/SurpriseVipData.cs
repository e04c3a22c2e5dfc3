/*
 * Serializable surprise-VIP event state adding VIP, state, bus, activation time limit and pictures
 * taken, saved under short keys.
 */
using System;
using FullSerializer;

[Serializable]
public class SurpriseVipData : GameEventData
{
	[fsProperty("vrid")]
	public int VipReferenceId;

	[fsProperty("es")]
	public int EventState;

	[fsProperty("buid")]
	public int BusUniqueId;

	[fsProperty("atl")]
	public float ActivationTimeLimit;

	[fsProperty("pt")]
	public int PictureTaken;
}
