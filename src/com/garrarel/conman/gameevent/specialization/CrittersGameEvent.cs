/*
 * Adds serializable critter settings to GameEventSpecialization: a type, skin, count range, speed,
 * duration, spawn interval and startle percentage.
 */
using System;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
    public class CrittersGameEvent : GameEventSpecialization {
		
		public int crittersType;

		public string crittersSkin;

		/// <summary>
		/// Both count bounds start at 3, and the class does not check that the minimum stays at or
		/// below the maximum.
		/// </summary>
		public int minimumCrittersCount = 3;

		public int maximumCrittersCount = 3;

		public double crittersSpeed;
		
		public int crittersDuration;
		
		public int crittersSpawnInterval;

		public double startlePercentage;

		public CrittersGameEvent(): base() {
		}

		public override string ToString() {
			return "[CrittersGameEvent crittersType=\"" + this.crittersType + "\", crittersSkin=\"" + this.crittersSkin + "\", minimumCrittersCount=\"" + this.minimumCrittersCount + "\", maximumCrittersCount=\"" + this.maximumCrittersCount + "\", crittersSpeed=\"" + this.crittersSpeed + "\", crittersDuration=\"" + this.crittersDuration + "\", crittersSpawnInterval=\"" + this.crittersSpawnInterval + "\", startlePercentage=\"" + this.startlePercentage + "\"]";
		}
    }
}
