/*
 * Serializable Template of convention settings. It holds crowd limits, the level that opens the
 * doors, hype and grid sizes, expansion size, price formula and currency code, an
 * attendees-to-grid formula, persistant level-up rewards, AttendeesFlow entries, tweet ids with
 * thresholds, experience multipliers and booth character lists.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.convention.configuration 
{
	[Serializable]
	public class ConventionConfiguration : com.garrarel.snowstorm.template.Template 
	{
		//Crowd
		public int initialMaximumCrowd = 10;
		/// <summary>
		/// A new instance starts with a maximum crowd of 10 and a hard cap of 200, while the other
		/// ints start at zero.
		/// </summary>
		public int maximumCrowdHardCap = 200;

		//Unlock
		public int levelToOpenDoors;

		//Hype
		public int initialHypePercentage;		
		public int maximumHypeValue;

		//Grid
		public int initialGridSize;
		public int maximumGridSize;

		//Expansion
		public int expansionSize;
		/// <summary>
		/// The price formula is text, and the currency type is an int code.
		/// </summary>
		public string expansionPriceFormula;
		public int expansionCurrencyType;
		
		//Characters
		public string attendeesToGridFormula;

        //Rewards
        public List<com.garrarel.conman.reward.type.Reward> persistantLevelUpRewardList;

		//Flow
		public List<com.garrarel.conman.convention.attendee.AttendeesFlow> attendeesFlowList;

		//Tweets
		public int lowHypeConventionTweetId;
        /// <summary>
        /// The low-hype tweet id and the full-convention tweet id each come with their own int
        /// thresholds.
        /// </summary>
        public int lowHypeDurationThreshold;
        public int lowHypeTierThreshold;
		
		public int fullConventionTweetId;

        public int fullConventionThreshold;

		//EXP
		public double experienceReceivedMultiplier = 1;
		/// <summary>
		/// Both experience multipliers default to 1, unlike the other numbers, which start at zero.
		/// </summary>
		public double experienceRequiredMultiplier = 1;
		
		//Characters
		public List<int> foodBoothCharacters;
		/// <summary>
		/// Food and exhibitor booth characters are lists of int ids.
		/// </summary>
		public List<int> exhibitorBoothCharacters;
		
	//-----------------------------------
	//	Public Methods
		
		public override String ToString()
		{
			// Lists print as their type names, so Reward and AttendeesFlow items are not expanded.
			return "[ConventionConfiguration initialMaximumCrowd=\"" + initialMaximumCrowd + "\", maximumCrowdHardCap=\"" + maximumCrowdHardCap + "\", levelToOpenDoors=\"" + levelToOpenDoors + "\", initialHypePercentage=\"" + initialHypePercentage + "\", maximumHypeValue=\"" + maximumHypeValue + "\", initialGridSize=\"" + initialGridSize + "\", maximumGridSize=\"" + maximumGridSize + "\", expansionSize=\"" + expansionSize + "\", expansionPriceFormula=\"" + expansionPriceFormula + "\", expansionCurrencyType=\"" + expansionCurrencyType + "\", attendeesToGridFormula=\"" + attendeesToGridFormula + "\", persistantLevelUpRewardList=\"" + persistantLevelUpRewardList + "\", attendeesFlowList=\"" + attendeesFlowList + "\", lowHypeConventionTweetId=\"" + lowHypeConventionTweetId + "\", lowHypeDurationThreshold=\"" + lowHypeDurationThreshold + "\", lowHypeTierThreshold=\"" + lowHypeTierThreshold + "\", fullConventionTweetId=\"" + fullConventionTweetId + "\", fullConventionThreshold=\"" + fullConventionThreshold + "\", experienceReceivedMultiplier=\"" + experienceReceivedMultiplier + "\", experienceRequiredMultiplier=\"" + experienceRequiredMultiplier + "\", foodBoothCharacters=\"" + foodBoothCharacters + "\", exhibitorBoothCharacters=\"" + exhibitorBoothCharacters + "\"]";
		}
	}
}
