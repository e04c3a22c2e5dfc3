/*
 * Holds serializable doober settings: a delay in seconds before automatic collection and a list of
 * DooberData entries. Each entry has identifiers, a sprite name and three flags that all start
 * false. Nothing here runs beyond text formatting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.doober.configuration
{
	[Serializable]
	public class DooberConfiguration : Template {

		public double secondsBeforeAutoCollection;
		
		public List<DooberData> dooberDataList;
		
		public DooberConfiguration(): base() {
		}
		
		public override string ToString() {
			// The double is formatted with the current culture, so 1.5 may print as 1,5 on some
			// locales. The list prints its type name only.
			return "[DooberConfiguration secondsBeforeAutoCollection=\"" + this.secondsBeforeAutoCollection + "\", dooberDataList=\"" + this.dooberDataList + "\"]";
		}
	}
	
	[Serializable]
	public class DooberData {
		
		public int referenceId;
		
		public string referenceString;
		
		public bool useDefaultDoober = false;

		public bool useDefaultHudDoober = false;

		public string spriteName;
		
		public bool mergeable = false;
		
		public DooberData() {
		}
		
		public override string ToString() {
			return "[DooberData referenceId=\"" + this.referenceId + "\", referenceString=\"" + this.referenceString + "\", useDefaultDoober=\"" + this.useDefaultDoober + "\", useDefaultHudDoober=\"" + this.useDefaultHudDoober + "\", spriteName=\"" + this.spriteName + "\", mergeable=\"" + this.mergeable + "\"]";
		}
	}
}
