/*
 * Serializable Template of attendee settings, held as data only. It covers fan chance growth and
 * cap, interest points and blocks, wallet formulas, hunger and bladder ranges with rates and
 * thresholds, litter values, name localization, and many lists of tweet ids. Most tweet lists come
 * in pairs: a list and a matching reply list for hunger, bladder, garbage and each missing theme.
 * With no initializers, every number starts at zero, bools at false, and lists and strings at
 * null.
 */
using System;
using System.Collections.Generic;

namespace com.garrarel.conman.convention.attendee.configuration
{
	[Serializable]
	public class AttendeesConfiguration : com.garrarel.snowstorm.template.Template
	{
		/// <summary>
		/// The fan chance values are doubles: an initial chance, an increase per level and a cap.
		/// </summary>
		public double initialFanPercentChance;
		public double fanPercentIncreasePerLevel;
		public double fanPercentCap;
		public int totalInterestPoints;
		/// <summary>
		/// Interest points and block size are ints, and waitSecondsPerInterestBlock below holds a
		/// wait in seconds per block.
		/// </summary>
		public int interestBlockSize;
		public bool fanInterestedInExhibitors;
		public bool forceExhibitorInterest;
		public bool forceVipInterest;
		public bool forceSuperfansInterest;
		public int minimumThemeInterests;
		/// <summary>
		/// This is a list of ints, and nothing in this class reads or bounds it.
		/// </summary>
		public List<int> interestLookupRangeList;
		public double waitSecondsPerInterestBlock;
		/// <summary>
		/// Wallet limits are stored as formula text, not numbers, and this class does not evaluate
		/// them.
		/// </summary>
		public string walletMinimumFormula;
		public string walletMaximumFormula;
		/// <summary>
		/// Hunger and bladder each have a maximum, a starting range, a per-second increase and an
		/// action threshold, all doubles.
		/// </summary>
		public double maximumHungerValue;
		public double minimumStartingHungerValue;
		public double maximumStartingHungerValue;
		public double hungerIncreasePerSecond;
		public double hungerActionThreshold;
		/// <summary>
		/// Each reply list follows the list it pairs with.
		/// </summary>
		public List<int> hungerTweetIdList;
		public List<int> hungerReplyTweetIdList;
		public int maximumMealsPerVisit;
		public double maximumBladderValue;
		public double minimumStartingBladderValue;
		public double maximumStartingBladderValue;
		public double bladderIncreasePerSecond;
		public double bladderActionThreshold;
		public List<int> bladderTweetIdList;
		public List<int> bladderReplyTweetIdList;
		public List<int> garbageTweetIdList;
		public List<int> garbageReplyTweetIdList;
		/// <summary>
		/// Litter uses an increase value and an interval, both doubles.
		/// </summary>
		public double litterIncreaseValue;
		public double litterIncreaseInterval;
		public int destinationDurationPercentageBeforeAction;
		/// <summary>
		/// A name format string and an int count are stored side by side.
		/// </summary>
		public string nameLocalizationResourceFormat;
		public int nameLocalizationCount;
		public int requiredLevelForFans;
		public List<int> destinationNotReachTweetIdList;
		public List<int> trappedTweetIdList;
		
		/// <summary>
		/// Four theme pairs follow (horror, sci-fi, fantasy and heroes), each made of a tweet list
		/// and its reply list.
		/// </summary>
		public List<int> noHorrorTweetIdList;
		public List<int> noHorrorReplyTweetIdList;
		public List<int> noSciFiTweetIdList;
		public List<int> noSciFiReplyTweetIdList;
		public List<int> noFantasyTweetIdList;
		public List<int> noFantasyReplyTweetIdList;
		public List<int> noHeroesTweetIdList;
		public List<int> noHeroesReplyTweetIdList;
		
		/// <summary>
		/// These are floats, unlike the doubles above, and so is wheelChairAttendantPercentage.
		/// </summary>
		public float hypeImpactEachSale;
		public float fanHypeMultiplier;
		/// <summary>
		/// The tweet count limits are strings rather than ints.
		/// </summary>
		public string primaryNeedsMinimumTweets;
		public string primaryNeedsMaximumTweets;
		
		public float wheelChairAttendantPercentage;
	
		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			// Every field prints in declaration order. Each List shows its type name, and null
			// strings show as empty quotes.
			return "[AttendeesConfiguration initialFanPercentChance=\"" + initialFanPercentChance + "\", fanPercentIncreasePerLevel=\"" + fanPercentIncreasePerLevel + "\", fanPercentCap=\"" + fanPercentCap + "\", totalInterestPoints=\"" + totalInterestPoints + "\", interestBlockSize=\"" + interestBlockSize + "\", fanInterestedInExhibitors=\"" + fanInterestedInExhibitors + "\", forceExhibitorInterest=\"" + forceExhibitorInterest + "\", forceVipInterest=\"" + forceVipInterest + "\", forceSuperfansInterest=\"" + forceSuperfansInterest + "\", minimumThemeInterests=\"" + minimumThemeInterests + "\", interestLookupRangeList=\"" + interestLookupRangeList + "\", waitSecondsPerInterestBlock=\"" + waitSecondsPerInterestBlock + "\", walletMinimumFormula=\"" + walletMinimumFormula + "\", walletMaximumFormula=\"" + walletMaximumFormula + "\", maximumHungerValue=\"" + maximumHungerValue + "\", minimumStartingHungerValue=\"" + minimumStartingHungerValue + "\", maximumStartingHungerValue=\"" + maximumStartingHungerValue + "\", hungerIncreasePerSecond=\"" + hungerIncreasePerSecond + "\", hungerActionThreshold=\"" + hungerActionThreshold + "\", hungerTweetIdList=\"" + hungerTweetIdList + "\", hungerReplyTweetIdList=\"" + hungerReplyTweetIdList + "\", maximumMealsPerVisit=\"" + maximumMealsPerVisit + "\", maximumBladderValue=\"" + maximumBladderValue + "\", minimumStartingBladderValue=\"" + minimumStartingBladderValue + "\", maximumStartingBladderValue=\"" + maximumStartingBladderValue + "\", bladderIncreasePerSecond=\"" + bladderIncreasePerSecond + "\", bladderActionThreshold=\"" + bladderActionThreshold + "\", bladderTweetIdList=\"" + bladderTweetIdList + "\", bladderReplyTweetIdList=\"" + bladderReplyTweetIdList + "\", garbageTweetIdList=\"" + garbageTweetIdList + "\", garbageReplyTweetIdList=\"" + garbageReplyTweetIdList + "\", litterIncreaseValue=\"" + litterIncreaseValue + "\", litterIncreaseInterval=\"" + litterIncreaseInterval + "\", destinationDurationPercentageBeforeAction=\"" + destinationDurationPercentageBeforeAction + "\", nameLocalizationResourceFormat=\"" + nameLocalizationResourceFormat + "\", nameLocalizationCount=\"" + nameLocalizationCount + "\", requiredLevelForFans=\"" + requiredLevelForFans + "\", destinationNotReachTweetIdList=\"" + destinationNotReachTweetIdList + "\", trappedTweetIdList=\"" + trappedTweetIdList + "\", noHorrorTweetIdList=\"" + noHorrorTweetIdList + "\", noHorrorReplyTweetIdList=\"" + noHorrorReplyTweetIdList + "\", noSciFiTweetIdList=\"" + noSciFiTweetIdList + "\", noSciFiReplyTweetIdList=\"" + noSciFiReplyTweetIdList + "\", noFantasyTweetIdList=\"" + noFantasyTweetIdList + "\", noFantasyReplyTweetIdList=\"" + noFantasyReplyTweetIdList + "\", noHeroesTweetIdList=\"" + noHeroesTweetIdList + "\", noHeroesReplyTweetIdList=\"" + noHeroesReplyTweetIdList + "\", hypeImpactEachSale=\"" + hypeImpactEachSale + "\", fanHypeMultiplier=\"" + fanHypeMultiplier + "\", primaryNeedsMinimumTweets=\"" + primaryNeedsMinimumTweets + "\", primaryNeedsMaximumTweets=\"" + primaryNeedsMaximumTweets + "\", wheelChairAttendantPercentage=\"" + wheelChairAttendantPercentage + "\"]";
		}
	}
}
