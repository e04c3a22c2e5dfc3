/*
 * Adds a VIP container transform and a list of queue spots.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipBoothProperties : BoothProperties
{
	public Transform VipContainer;

	public List<QueueSpot> QueueSpotList;
}
