/*
 * Extends GameEventSpecialization with serializable lost and found settings: collection loot
 * tables, an event duration, two character ids, and dialog and tweet ids for the start, found and
 * leave stages. It also holds a tweet sender name and a delay before notification.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
	public class LostAndFoundGameEvent : GameEventSpecialization {
		
		public List<int> collectionLootTableList;
		
		public int eventDuration;
		
		public int firstCharacterId;
		
		public int secondCharacterId;
		
		public int startDialogId;
		
		public int foundDialogId;
		
		public int foundTweetId;
		
		public int leaveDialogId;
		
		public int leaveTweetId;
		
		/// <summary>
		/// Unlike the int ids around it, the sender name is a LocalizationId and prints through its
		/// own ToString.
		/// </summary>
		public LocalizationId tweetSenderName;

		public int durationBeforeNotification;
		
		public LostAndFoundGameEvent(): base() {
		}
		
		public override string ToString() {
			return "[LostAndFoundGameEvent collectionLootTableList=\"" + this.collectionLootTableList + "\", eventDuration=\"" + this.eventDuration + "\", durationBeforeNotification=\"" + this.durationBeforeNotification + "\", firstCharacterId=\"" + this.firstCharacterId + "\", secondCharacterId=\"" + this.secondCharacterId + "\", startDialogId=\"" + this.startDialogId + "\", foundDialogId=\"" + this.foundDialogId + "\", foundTweetId=\"" + this.foundTweetId + "\", leaveDialogId=\"" + this.leaveDialogId + "\", leaveTweetId=\"" + this.leaveTweetId + "\", tweetSenderName=\"" + this.tweetSenderName + "\"]";
		}
	}
}
