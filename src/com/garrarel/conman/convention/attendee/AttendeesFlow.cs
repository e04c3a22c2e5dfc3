/*
 * Serializable plain class, not a Template, describing one attendee flow entry: a hype limit, a
 * spawn interval, a group spawn percentage, group size bounds and a difficulty addition.
 * ConventionConfiguration holds a list of these.
 */
using System;

namespace com.garrarel.conman.convention.attendee
{
	[Serializable]
	public class AttendeesFlow
	{
		public int hypeLimit;
		public double spawnInterval;		
		public double groupSpawnPercentage;
		public int minimumGroupMembers;
		public int maximumGroupMembers;
		public int difficultyAddition;		

	//-----------------------------------
	//	Public Methods
		
		public override String ToString()
		{
			return "[AttendeesFlow hypeLimit=\"" + hypeLimit + "\", spawnInterval=\"" + spawnInterval + "\", groupSpawnPercentage=\"" + groupSpawnPercentage + "\", minimumGroupMembers=\"" + minimumGroupMembers + "\", maximumGroupMembers=\"" + maximumGroupMembers + "\", difficultyAddition=\"" + difficultyAddition + "\"]";
		}
	}
}
