using System;
using System.Collections.Generic;
using com.garrarel.conman.convention.level;

/// <summary>
/// Maps cumulative experience to levels: entry i holds the total XP needed to reach level i+1.
/// </summary>
public class ExperienceTable
{
	
	private readonly int mHighestLevel;
	private int[] mLevelToRequiredExperienceMap;

	public ExperienceTable(List<ConventionLevel> aConventionLevelList, double aMultiplier)
	{
		// The highest level equals the number of configured levels, so the level numbers are
		// assumed to be contiguous from 1.
		mHighestLevel = aConventionLevelList.Count;

		// Sorting changes the caller's list in place.
		aConventionLevelList.Sort((ConventionLevel x, ConventionLevel y) => x.level.CompareTo(y.level));

		Initialize(aConventionLevelList, aMultiplier);
	}

	private void Initialize(List<ConventionLevel> aConventionLevelList, double aMultiplier)
	{
		mLevelToRequiredExperienceMap = new int[mHighestLevel];

		int xpForCurrentLevel = 0;
		int numberOfLevels = aConventionLevelList.Count;
		// The last level's requiredExperienceForLevelUp is never used. With steps of 100 and 200
		// and a multiplier of 1, the map is [0, 100, 300].
		for (int levelIndex = 0; levelIndex < numberOfLevels - 1; levelIndex++)
		{
			// Each step is truncated to an int before it is summed; for example 150 × 1.5 = 225,
			// and 101 × 0.5 gives 50.
			xpForCurrentLevel += (int)(aConventionLevelList[levelIndex].requiredExperienceForLevelUp * aMultiplier);

			mLevelToRequiredExperienceMap[levelIndex + 1] = xpForCurrentLevel;
		}
	}

	public int HighestLevel
	{
		get { return mHighestLevel; }
	}

	public int GetLevelLowerLimit(int aLevel)
	{
		//lower limit for lowest level is 0xp
		if (aLevel < 1)
		{
			return 0;
		}

		//is for accessing values above level cap
		if (aLevel > mHighestLevel)
		{
			return 0;
		}

		return mLevelToRequiredExperienceMap[aLevel - 1];
	}

	public int GetLevelUpperLimit(int aLevel)
	{
		//lower limit for lowest level is 0xp
		if (aLevel < 1)
		{
			return 0;
		}

		//highest level is min xp to keep leveling up and is equal to level cap
		if (aLevel >= mHighestLevel)
		{
			return 0;
		}

		return mLevelToRequiredExperienceMap[aLevel];
	}

    public int GetRequiredExperienceAtLevel(int aLevel)
    {
        //lower limit for lowest level is 0xp
        if (aLevel < 1)
        {
            return 0;
        }

        //highest level is min xp to keep leveling up and is equal to level cap
        if (aLevel >= mHighestLevel)
        {
            return 0;
        }

	    return GetLevelUpperLimit(aLevel) - GetLevelLowerLimit(aLevel);
    }

	public byte GetLevelFromExperience(int aExperience)
	{
		// With the map [0,100,300], 99 XP gives level 1, 100 gives 2 and 5000 gives 3; the result
		// never exceeds the highest level.
		byte level = 1;

		int experienceMapLength = mLevelToRequiredExperienceMap.Length;
		for (int experienceIndex = 1; experienceIndex < experienceMapLength; experienceIndex++)///Start for loop at index 1 and not 0 since map index 0 is level 1 (can't get to that lvl via experience)
		{
			if (aExperience < mLevelToRequiredExperienceMap[experienceIndex])
			{
				break;
			}

			level++;
		}

		return level;
	}

	private void OutputDebug()
	{
		for (int i = 0; i < mLevelToRequiredExperienceMap.Length; i++)
		{
		}

		for (int i = 0; i < mHighestLevel+1; i++)
		{
		}

		for (int i = 0; i < mHighestLevel+1; i++)
		{
		}

		for (int i = 0; i < mHighestLevel+1; i++)
		{
		}

		for (int i = 0; i < mHighestLevel+1; i++)
		{
			if (i == mLevelToRequiredExperienceMap.Length)
			{
				break;
			}
		}
	}

	
	
}
