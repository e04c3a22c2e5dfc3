/*
 * Extends GameEventSpecialization with serializable settings for a haunted toilets event:
 * collection loot table ids, a staff assignment duration, two tweet ids and a task reference id.
 * All are only stored and formatted as text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
	public class HauntedToiletsGameEvent : GameEventSpecialization {
		
		public List<int> collectionLootTableList;
		
		public int staffAssignmentDuration;
		
		public int completionTweetId;
		
		public int scaredTweetId;
		
		public int taskReferenceId;
		
		public HauntedToiletsGameEvent(): base() {
		}
		
		public override string ToString() {
			return "[HauntedToiletsGameEvent collectionLootTableList=\"" + this.collectionLootTableList + "\", staffAssignmentDuration=\"" + this.staffAssignmentDuration + "\", completionTweetId=\"" + this.completionTweetId + "\", scaredTweetId=\"" + this.scaredTweetId + "\", taskReferenceId=\"" + this.taskReferenceId + "\"]";
		}
	}
}
