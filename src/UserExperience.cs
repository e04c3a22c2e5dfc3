/*
 * Holds the player's experience total, shown read-only as Quantity; Add ignores zero or negative
 * amounts and Set ignores negative ones.
 */
using UnityEngine;

public class UserExperience : MonoBehaviour, IQuantifiable<int>
{
	[SerializeField]
	private int Experience;

	public int Quantity { get { return Experience; } }

	public void Add(int aExperienceAmount)
	{
		if (aExperienceAmount > 0)
		{
			Experience += aExperienceAmount;
		}
	}

	public void Set(int aExperienceAmount)
	{
		if (aExperienceAmount >= 0)
		{
			Experience = aExperienceAmount;
		}
	}

}
