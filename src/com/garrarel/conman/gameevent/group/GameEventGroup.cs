/*
 * Groups game events as serializable data. A GameEventGroup has an identifier and a list of
 * GameEventProbability entries. Each entry names an event id and has an enabled flag, a weight
 * that starts at 1.0 and a level requirement that starts at 1. The classes only store and format
 * these values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.group
{
	[Serializable]
	public class GameEventGroup : Template {
		
		public int referenceId;
		
		public List<GameEventProbability> gameEventList;
		
		public GameEventGroup(): base() {
		}
		
		public override string ToString() {
			return "[GameEventGroup referenceId=\"" + this.referenceId + "\", gameEventList=\"" + this.gameEventList + "\"]";
		}
	}
	
	[Serializable]
	public class GameEventProbability {
		
		public bool enabled = true;
		
		public string gameEventId;
		
		public double weight = 1.0;

		public int levelRequirement = 1;

		public GameEventProbability() {
		}
		
		public override string ToString() {
			return "[GameEventProbability enabled=\"" + this.enabled + "\", gameEventId=\"" + this.gameEventId + "\", weight=\"" + this.weight + "\", levelRequirement=\"" + this.levelRequirement + "\"]";
		}
	}
}
