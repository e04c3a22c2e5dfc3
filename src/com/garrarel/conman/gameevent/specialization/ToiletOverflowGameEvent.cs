/*
 * Extends GameEventSpecialization with a task reference id, a double chance named as a percentage
 * and a visit count before overflow, all stored and formatted as text.
 */
using System;
using allalor.localization.driver.messaging;

namespace com.garrarel.conman.gameevent.specialization
{
	[Serializable]
	public class ToiletOverflowGameEvent : GameEventSpecialization {

		public int taskReferenceId;

		public double overflowPercentageChance;

		public int numberOfVisitBeforeOverflow;

		public ToiletOverflowGameEvent(): base() {
		}

		public override string ToString() {
			return "[ToiletOverflowGameEvent taskReferenceId=\"" + this.taskReferenceId + "\", numberOfVisitBeforeOverflow=\"" + this.numberOfVisitBeforeOverflow + "\", overflowPercentageChance=\"" + this.overflowPercentageChance + "\"]";
		}
	}
}
