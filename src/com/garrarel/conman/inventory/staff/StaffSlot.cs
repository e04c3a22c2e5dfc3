/*
 * Describes one serializable staff slot: an int type, a required level and the character ids that
 * may fill it.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.inventory.staff
{
	[Serializable]
	public class StaffSlot {

		public int type;
		
		public int requiredLevel;
		
		public List<int> possibleCharacterList;
		
		public StaffSlot() {
		}
		
		public override string ToString() {
			return "[StaffSlot type=\"" + this.type + "\", requiredLevel=\"" + this.requiredLevel + "\", possibleCharacterList=\"" + this.possibleCharacterList + "\"]";
		}
	}
}
