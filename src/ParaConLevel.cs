/*
 * Tracks a level and the experience within it against a target computed from a formula string.
 * Initialize must set the formula before SetUserProgression or AddExperience, since both reach it
 * through CalculateTargetExperience.
 */
using UnityEngine;

public class ParaConLevel : MonoBehaviour
{
	public byte Level;
	public float Progression;

	private string mParaConLevelFormula;


	#region Properties

	public int ExperienceInThisLevel { get; private set; }
	public int ExperienceToLevelUp { get; private set; }

	#endregion

	#region Public Method(s)

	public void Initialize(string aParaConLevelFormula)
	{
		mParaConLevelFormula = aParaConLevelFormula;
	}

	public void SetUserProgression(byte aLevel, float aProgression)
	{
		Level = aLevel;
		Progression = aProgression;

		CalculateTargetExperience();

		// Example: a target of 200 and progression 0.25 give 50 experience.
		ExperienceInThisLevel = (int) ((ExperienceToLevelUp)*Progression);
	}

	public void AddExperience(int aExperience)
	{
		// At most one level-up per call: with target 200, 180 + 50 leaves 30 in the next level.
		ExperienceInThisLevel += aExperience;
		if (ExperienceInThisLevel >= ExperienceToLevelUp)
		{
			ExperienceInThisLevel -= ExperienceToLevelUp;
			LevelUp();
		}

		Progression = (float) ExperienceInThisLevel/(float) ExperienceToLevelUp;
	}

	#endregion

	#region Private Method(s)

	public void CalculateTargetExperience()
	{
		ExperienceToLevelUp = NCalcUtil.Evaluate(mParaConLevelFormula, 0);
	}


	private void LevelUp()
	{
		Level++;
		CalculateTargetExperience();
	}

	public int GetMissingExperience()
	{
		return ExperienceToLevelUp - ExperienceInThisLevel;
	}
	#endregion
}
