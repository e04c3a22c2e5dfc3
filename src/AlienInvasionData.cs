/*
 * Serializable invasion state: enemy group, alien records, remaining booth count and attacked
 * booth ids.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AlienInvasionData : GameEventData
{
	public int EnemyGroupUniqueId;
	public List<AlienData> EnemyList;
	public int RemainingBoothsToDestroy;
	public List<int> AttackedBoothUniqueIdList;
}
