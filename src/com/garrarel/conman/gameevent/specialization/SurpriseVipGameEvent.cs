/*
 * Extends GameEventSpecialization with serializable surprise VIP settings: loot tables, a
 * duration, a start dialog, the VIP reference, pulse interval and radius, hype and a whistle
 * interval.
 */
using System;
using System.Collections.Generic;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
	public class SurpriseVipGameEvent : GameEventSpecialization {

		public List<int> collectionLootTableList;

		public int duration;

		public int startDialogId;

		/// <summary>
		/// The VIP reference is a double, not an int like the other ids, so any code using it as an
		/// id has to convert it.
		/// </summary>
		public double vipReferenceIdentifier;

		public double vipPulseInterval;

		public double vipPulseRadius;

		public int hype;

		public double whistleInterval;

		public SurpriseVipGameEvent(): base() {
		}

		public override string ToString() {
			return "[SurpriseVipGameEvent collectionLootTableList=\"" + this.collectionLootTableList + "\", duration=\"" + this.duration + "\", startDialogId=\"" + this.startDialogId + "\", vipReferenceIdentifier=\"" + this.vipReferenceIdentifier + "\", vipPulseInterval=\"" + this.vipPulseInterval + "\", vipPulseRadius=\"" + this.vipPulseRadius + "\", hype=\"" + this.hype + "\", whistleInterval=\"" + this.whistleInterval + "\"]";
		}
	}
}
