/*
 * The serializable base for the event-specific classes, adding two lists of tweet ids that each
 * subclass inherits alongside its own fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
	public class GameEventSpecialization : Template {

		public List<int> startTweetIdList;
		
		public List<int> replyTweetIdList;

		public GameEventSpecialization(): base() {
		}

		public override string ToString() {
			return "[GameEventSpecialization startTweetIdList=\"" + this.startTweetIdList + "\", replyTweetIdList=\"" + this.replyTweetIdList + "\"]";
		}
	}
}
