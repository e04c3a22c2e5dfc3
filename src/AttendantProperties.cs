/*
 * Sets up each attendee's interests on entering the convention. It first rolls whether the
 * attendee is a fan from the user level, then builds theme points, either spread in blocks across
 * themes or, for a forced fan, given in full to one theme. Fans get the fan feature through the
 * controller. Leaving clears the list and the flag so the next entry starts fresh; the feaver
 * hooks do nothing.
 */
using System.Collections.Generic;
using com.garrarel.conman.convention.attendee.configuration;
using com.garrarel.conman.character.type;
using BelmeZa;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class AttendantProperties : MonoBehaviour, IAttendantComponent
{
	#region -> Exposed to inspector
	public bool IsFan;
	#endregion

	#region -> Private variables
	private List<ThemePoint> mFanThemeList;
	#endregion

	#region -> Getters/Setters
	public EGender Gender { get { return (EGender)Character.gender; } }

	public AbstractCharacter Character { get; set; }

	public EBoothTheme FavoriteTheme { get; private set; }

	/// <summary>
	/// Created on first access, so callers never see null.
	/// </summary>
	public List<ThemePoint> FanThemeList { get { return mFanThemeList ?? (mFanThemeList = new List<ThemePoint>()); } }
	#endregion

	#region -> Private methods
	private void SetIsFan(int aRequiredLevel, double aBaseFanPercentChance, double aFanPercentPerLevel, double aFanPercentCap)
	{
		// Below the required level the attendee is never a fan and no roll is made.
		if(MonoSingleton<InventoryModule>.Instance.UserLevel <aRequiredLevel)
		{
			IsFan = false;
			return;
		}

		var percent = aFanPercentPerLevel * MonoSingleton<InventoryModule>.Instance.UserLevel;
		// The chance grows linearly with level and is capped; base 10, 2 per level at level 5 and
		// cap 50 give 20, and Random.Range(0, 101) yields 0 to 100, so 21 of 101 outcomes make a
		// fan.
		var total = (percent + aBaseFanPercentChance) > aFanPercentCap ? aFanPercentCap : (percent + aBaseFanPercentChance);
		IsFan = Random.Range(0, 101) <= total;
	}

	private void AssignThemePoints(com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration aConfig)
	{
		var tempThemeDict = new Dictionary<EBoothTheme, int>();
		// totalPoints is the budget still to spread; totalThemeCount is how many distinct themes
		// must be present before any theme may take a second block.
		var totalPoints = aConfig.totalInterestPoints;
		var totalThemeCount = aConfig.minimumThemeInterests;

		if (IsFan && aConfig.fanInterestedInExhibitors)
		{
			totalThemeCount++;
			// Exhibitor interest takes one block out of the points left for
			// themes.
			tempThemeDict.Add(EBoothTheme.Exhibitor, aConfig.interestBlockSize);
			totalPoints -= aConfig.interestBlockSize;
		}
		else if (aConfig.forceExhibitorInterest)
		{
			totalThemeCount++;
			tempThemeDict.Add(EBoothTheme.Exhibitor, aConfig.interestBlockSize);
			totalPoints -= aConfig.interestBlockSize;
		}

		// VIP and superfan blocks need their unlock levels and, unlike the exhibitor block, do not
		// reduce totalPoints.
		if (MonoSingleton<InventoryModule>.Instance.UserLevel >= MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForVips)
		{
			if (aConfig.forceVipInterest)
			{
				totalThemeCount++;
				tempThemeDict.Add(EBoothTheme.Vip, aConfig.interestBlockSize);
			}
		}

		if (MonoSingleton<InventoryModule>.Instance.UserLevel >= MonoSingleton<ConventionModule>.Instance.UnlockConfiguration.levelForSuperfans)
		{
			if (aConfig.forceSuperfansInterest)
			{
				totalThemeCount++;
				tempThemeDict.Add(EBoothTheme.Superfans, aConfig.interestBlockSize);
			}
		}

		if (MonoSingleton<InventoryModule>.Instance.UserLevel >= aConfig.requiredLevelForFans && IsFan == true)
		{
			// Integer Random.Range excludes the upper bound, so a fan draws enum values 1 to 4 and
			// that theme takes all remaining points, overwriting any block it already had.
			var ranTheme = (EBoothTheme)Random.Range(1, 5);
			if (tempThemeDict.ContainsKey(ranTheme))
			{
				tempThemeDict[ranTheme] = totalPoints;
			}
			else
			{
				tempThemeDict.Add(ranTheme, totalPoints);
			}

			FavoriteTheme = ranTheme;
		}
		else
		{
			if (MonoSingleton<InventoryModule>.Instance.UserLevel >= aConfig.requiredLevelForFans)
			{
				while (totalPoints > 0)
				{
					// Non-fans draw values 0 to 4, and each accepted draw spends one block; 100
					// points in blocks of 20 take five accepted draws.
					var ranTheme = (EBoothTheme)Random.Range(0, 5);
					if (tempThemeDict.ContainsKey(ranTheme))
					{
						// A repeated theme is discarded and redrawn until more than
						// totalThemeCount themes are present, which pushes the spread across
						// distinct themes first.
						if (tempThemeDict.Count > totalThemeCount)
						{
							tempThemeDict[ranTheme] += aConfig.interestBlockSize;
						}
						else
						{
							continue;
						}
					}
					else
					{
						tempThemeDict.Add(ranTheme, aConfig.interestBlockSize);
					}

					totalPoints -= aConfig.interestBlockSize;
				}
			}
			else
			{
				// Below the fan level every remaining point goes to exhibitor interest.
				if (tempThemeDict.ContainsKey(EBoothTheme.Exhibitor))
				{
					tempThemeDict[EBoothTheme.Exhibitor] += totalPoints;
				}
				else
				{
					tempThemeDict.Add(EBoothTheme.Exhibitor, totalPoints);
				}
			}
		}

		// Appends to the existing list rather than replacing it; only OnLeaveConvention clears it.
		tempThemeDict.AsEnumerable().ToList().ForEach(theme => FanThemeList.Add(new ThemePoint(theme.Value, theme.Key)));
	}

	/// <summary>
	/// Forced fans get the optional VIP and superfan blocks plus the full point total on the given
	/// theme, without spending blocks.
	/// </summary>
	private void AssignFanBusThemePoints(com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration aConfig, EBoothTheme aThemes)
	{
		IsFan = true;

		if (aConfig.forceVipInterest)
		{
			FanThemeList.Add(new ThemePoint(aConfig.interestBlockSize, EBoothTheme.Vip));
		}

		if (aConfig.forceSuperfansInterest)
		{
			FanThemeList.Add(new ThemePoint(aConfig.interestBlockSize, EBoothTheme.Superfans));
		}

		FanThemeList.Add(new ThemePoint(aConfig.totalInterestPoints, aThemes));

		if (!IsFan)
		{
			return;
		}

		FavoriteTheme = aThemes;
		var controller = GetComponent<AttendantController>();
		controller.AddFanFeature();
	}
	#endregion

	#region -> Public methods
	public void OnEnterConvention(com.garrarel.conman.convention.attendee.configuration.AttendeesConfiguration aConfiguration, AttendantController aController)
	{
		SetIsFan(aConfiguration.requiredLevelForFans, aConfiguration.initialFanPercentChance, aConfiguration.fanPercentIncreasePerLevel, aConfiguration.fanPercentCap);

		// The fan roll has already run, but a forced fan is made a fan regardless inside
		// AssignFanBusThemePoints.
		if (aController.m_ForcedFan)
		{
			AssignFanBusThemePoints(aConfiguration, aController.m_ForcedThemeFan);
		}
		else { AssignThemePoints(aConfiguration); }

		// Only attendees that end up fans receive the fan feature.
		if (!IsFan)
		{
			return;
		}

		aController.AddFanFeature();
	}

	public void OnLeaveConvention()
	{
		FanThemeList.Clear();
		IsFan = false;
	}

	public void OnFeaverModeStarted()
	{

	}

	public void OnFeaverModeEnded()
	{

	}
	#endregion

}

/// <summary>
/// Pairs a theme with its interest points; being a struct, list entries are copied by value.
/// </summary>
public struct ThemePoint
{
	public ThemePoint(int aPoints, EBoothTheme aTheme)
	{
		Points = aPoints;
		Theme = aTheme;
	}

	public int Points;
	public EBoothTheme Theme;
}
