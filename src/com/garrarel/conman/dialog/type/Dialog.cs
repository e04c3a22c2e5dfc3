/*
 * Describes a dialog as serializable data. A Dialog holds an identifier, an enabled flag and a
 * list of DialogStep entries. Each step names a character, animation, localized text, image and
 * sound. Neither class acts on the data.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using UnityEngine.Assertions;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.dialog.type
{
	[Serializable]
	public class Dialog : Template {
		
		public int referenceId;
		
		public bool enabled = true;
		
		public List<DialogStep> stepList;
		
		public Dialog(): base() {
		}
		
		public override string ToString() {
			// List's own ToString prints only the list's type name, so this output never shows the
			// individual steps.
			return "[Dialog referenceId=\"" + this.referenceId + "\", enabled=\"" + this.enabled + "\", stepList=\"" + this.stepList + "\"]";
		}
	}
	
	[Serializable]
	public class DialogStep {
		
		public bool enabled = true;

		public int order = 1;
		
		public int position;

		public int characterId;

		public string animation;
		
		public LocalizationId text;
		
		public string image;
		
		public string sfx;
		
		public DialogStep() {
			
		}
		
		public override string ToString() {
			return "[DialogStep enabled=\"" + this.enabled + "\", order=\"" + this.order + "\", position=\"" + this.position + "\", characterId=\"" + this.characterId + "\", animation=\"" + this.animation + "\", text=\"" + this.text + "\", image=\"" + this.image + "\", sfx=\"" + this.sfx + "\"]";
		}
	}
}
