/*
 * Extends GameEventSpecialization with serializable hat party settings: float time limits, a hat
 * feature name, start and end dialog ids and collection loot tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
	public class JerryLansingsHatPartyGameEvent : GameEventSpecialization {

		public float activationTimeLimit;
		
		public float completionTimeLimit;

		public string hatFeatureName;

		/// <summary>
		/// Despite the singular names, the start and end dialog ids are lists and may hold several
		/// ids or none.
		/// </summary>
		public List<int> startDialogId;

		public List<int> endDialogId;

		public List<int> collectionLootTableList;
		
		public JerryLansingsHatPartyGameEvent(): base() {
		}
		
		public override string ToString() {
			return "[JerryLansingsHatPartyGameEvent activationTimeLimit=\"" + this.activationTimeLimit + "\", completionTimeLimit=\"" + this.completionTimeLimit + "\", hatFeatureName=\"" + this.hatFeatureName + "\", startDialogId=\"" + this.startDialogId + "\", endDialogId=\"" + this.endDialogId + "\", collectionLootTableList=\"" + this.collectionLootTableList + "\"]";
		}
	}
}
