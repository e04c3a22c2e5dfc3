/*
 * Extends GameEventSpecialization with serializable troublemaker settings: collection loot tables,
 * startle percentages for normal and assigned cases, and a disturb pulse interval and radius. It
 * also holds a character id, event and staff assignment durations, a task id and a tip dialog id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
	public class TroublemakerGameEvent : GameEventSpecialization {
		
		public List<int> collectionLootTableList;
		
		/// <summary>
		/// Both startle values are floats here, while CrittersGameEvent holds its startle
		/// percentage as a double.
		/// </summary>
		public float startlePercentage;
		
		public float assignedStartlePercentage;
		
		public float disturbPulseInterval;
		
		public float disturbPulseRadius;
		
		public int characterId;
		
		public int eventDuration;
		
		public int staffAssignmentDuration;
		
		public int taskReferenceId;

		public int tipDialogID;

		public TroublemakerGameEvent(): base() {
		}
		
		public override string ToString() {
			return "[TroublemakerGameEvent collectionLootTableList=\"" + this.collectionLootTableList + "\", startlePercentage=\"" + this.startlePercentage + "\", assignedStartlePercentage=\"" + this.assignedStartlePercentage + "\", disturbPulseInterval=\"" + this.disturbPulseInterval + "\", disturbPulseRadius=\"" + this.disturbPulseRadius + "\", characterId=\"" + this.characterId + "\", eventDuration=\"" + this.eventDuration + "\", staffAssignmentDuration=\"" + this.staffAssignmentDuration + "\", taskReferenceId=\"" + this.taskReferenceId + "\"]";
		}
	}
}
