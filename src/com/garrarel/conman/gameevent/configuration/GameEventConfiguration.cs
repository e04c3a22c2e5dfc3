/*
 * Holds serializable settings shared by game events: the active group name, a hype formula string,
 * a percent and a dialog id for missed visits, and a delay between events.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.configuration
{
	[Serializable]
	public class GameEventConfiguration : Template {

        public string activeGameEventGroup;

        public string hypeToLimitFormula;

		public int missedJackMooreVisitPercent;

		public int missedJackMooreDialogId;

        /// <summary>
        /// The 120 default remains only until some other value is assigned after construction.
        /// </summary>
        public int secondsDelayBetweenEvents = 120;

        public GameEventConfiguration(): base() {
		}
		
		public override string ToString() {
			return "[GameEventConfiguration secondsDelayBetweenEvents=\"" + this.secondsDelayBetweenEvents + "\", activeGameEventGroup=\"" + this.activeGameEventGroup + "\", hypeToLimitFormula=\"" + this.hypeToLimitFormula + "\", missedJackMooreVisitPercent=\"" + this.missedJackMooreVisitPercent + "\", missedJackMooreDialogId=\"" + this.missedJackMooreDialogId + "\"]";
		}
	}
}
