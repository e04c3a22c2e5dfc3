/*
 * Serializable roster of player and enemy actor data for a combat; both lists start empty rather
 * than null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.conman.inventory.superfan;

[Serializable]
public class CombatData {

    #region Members

    public List<PlayerCombatActorData> PlayerActorList = new List<PlayerCombatActorData>();

    public List<EnemyCombatActorData> EnemyActorList = new List<EnemyCombatActorData>();

    #endregion
}
