/*
 * Extends GameEventSpecialization with serializable regurgitator settings: loot tables, a puke
 * chance, vomit puddle lifetime and cap, and character, duration, task and dialog ids. It also
 * holds a medication formula, medicine lifetime, targeting range, puke timeout, a speed-up cost
 * formula and a tip dialog id. Nothing here enforces ranges or parses the formulas.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
	public class RegurgitatorGameEvent : GameEventSpecialization {
		
		public List<int> collectionLootTableList;
		
		/// <summary>
		/// This percentage is an int, while other events here use double or float for theirs, so a
		/// fraction such as 12.5 cannot be held.
		/// </summary>
		public int pukeOnContactPercentage;
		
		public float vomitPuddleDuration;
		
		public int maximumVomitPuddles;
		
		public int characterId;
		
		public float eventDuration;
		
		public int vomitTaskReferenceId;
		
		public int startDialogId;
		
		public string requiredMedicationFormula;
		
		public float medicineLifeTime;
		
		public float sickGuyTargetingRange;
		
		public float sickGuyPukeTimeout;

		public string speedUpCostFormula;

		public int tipDialogID;

		public RegurgitatorGameEvent(): base() {
		}
		
		public override string ToString() {
			return "[RegurgitatorGameEvent collectionLootTableList=\"" + this.collectionLootTableList + "\", pukeOnContactPercentage=\"" + this.pukeOnContactPercentage + "\", vomitPuddleDuration=\"" + this.vomitPuddleDuration + "\", maximumVomitPuddles=\"" + this.maximumVomitPuddles + "\", characterId=\"" + this.characterId + "\", eventDuration=\"" + this.eventDuration + "\", vomitTaskReferenceId=\"" + this.vomitTaskReferenceId + "\", startDialogId=\"" + this.startDialogId + "\", requiredMedicationFormula=\"" + this.requiredMedicationFormula + "\", medicineLifeTime=\"" + this.medicineLifeTime + "\", sickGuyTargetingRange=\"" + this.sickGuyTargetingRange + "\", sickGuyPukeTimeout=\"" + this.sickGuyPukeTimeout + "\", speedUpCostFormula=\"" + this.speedUpCostFormula + "\"]";
		}
	}
}
