/*
 * Defines one game event as serializable data: an identifier, a concurrency cap and a difficulty
 * that both start at 1, a banner localization id, a specialization id and an enabled flag that
 * starts true. It only stores these values.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.type
{
	[Serializable]
	public class GameEvent : Template {
		
		public int referenceId;

		public int maximumConcurrency = 1;

		public int difficulty = 1;

		public LocalizationId bannerLocalizationId;
		
		public string specializationId;
		
		public bool enabled = true;

		public GameEvent(): base() {
		}
		
		public override string ToString() {
			return "[GameEvent referenceId=\"" + this.referenceId + "\", enabled=\"" + this.enabled + "\", maximumConcurrency=\"" + this.maximumConcurrency + "\", difficulty=\"" + this.difficulty + "\", bannerLocalizationId=\"" + this.bannerLocalizationId + "\", specializationId=\"" + this.specializationId + "\"]";
		}
	}
}
