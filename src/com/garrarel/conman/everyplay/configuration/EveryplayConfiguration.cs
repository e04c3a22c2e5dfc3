/*
 * Stores two serializable recording settings, a maximum recording length and a flag for
 * single-core devices that starts false, and formats them as text.
 */
using UnityEngine;
using System;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.everyplay.configuration
{
	[Serializable]
	public class EveryplayConfiguration : Template {
		
		public int maximumRecordingLength;
		
		public bool allowSingleCoreDevices = false;

		public EveryplayConfiguration(): base() {
		}
		
		public override string ToString() {
			return "[EveryplayConfiguration maximumRecordingLength=\"" + this.maximumRecordingLength + "\", allowSingleCoreDevices=\"" + this.allowSingleCoreDevices + "\"]";
		}
	}
}
