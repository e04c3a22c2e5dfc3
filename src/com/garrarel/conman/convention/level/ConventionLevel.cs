/*
 * Serializable Template for one convention level, holding its number, the experience needed to
 * level up, a max attendants addition, unlock rewards and a difficulty limit.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.convention.level
{
	[Serializable]
	public class ConventionLevel : com.garrarel.snowstorm.template.Template
	{
		public int level;
		public int requiredExperienceForLevelUp;
		public int maxAttendantsAddition;
		public List<com.garrarel.conman.reward.type.Reward> unlockReward;
		public int difficultyLimit;
	
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			// unlockReward is a List, so it prints as its type name.
			return "[ConventionLevel level=\"" + this.level + "\", requiredExperienceForLevelUp=\"" + requiredExperienceForLevelUp + "\", maxAttendantsAddition=\"" + maxAttendantsAddition + "\", unlockReward=\"" + unlockReward + "\", difficultyLimit=\"" + difficultyLimit + "\"]";
		}
	}
}
