/*
 * Serializable Template for a collectible task, holding localization ids, collectible and buff
 * references, a task type, a start condition, availability strings and three unlock targets. Both
 * methods map Mint and Signed to their own target field and every other enum value to
 * usedUnlockTarget. Both treat a zero target as unset and step to later enum values, stopping once
 * the value reaches 3.
 */
using System;

namespace com.garrarel.conman.collectible.task 
{
	[Serializable]
	public class CollectibleTask : com.garrarel.snowstorm.template.Template
	{
		public int referenceId;
		public allalor.localization.driver.messaging.LocalizationId nameLocalizationId;
		public allalor.localization.driver.messaging.LocalizationId descriptionLocalizationId;
		
		public int collectibleReferenceIdentifier;
		public int buffReferenceId;
		/// <summary>
		/// The ECollectibleTask that drives the task, and the condition the task starts from.
		/// </summary>
		public int taskType;
		public int initialCondition;
		
		public int usedUnlockTarget;
		public int mintUnlockTarget;
		public int signedUnlockTarget;

		public string availabilityStart;
		public string availabilityEnd;
		public bool progressionUnlock;

		/// <summary>
		/// Returns the unlock target for the given condition. When that target is zero, it returns
		/// the first non-zero target found by moving to later enum values.
		/// </summary>
		public int GetUnlockTarget(ECollectibleCondition condition) 
		{
			int unlockTarget;

			switch(condition) 
			{
				case ECollectibleCondition.Mint:
					unlockTarget = mintUnlockTarget;
					break;
				case ECollectibleCondition.Signed:
					unlockTarget = signedUnlockTarget;
					break;
				default:
					unlockTarget = usedUnlockTarget;
					break;
			}
			// Example: start at value 1, with zero targets read at values 1 and 2 and 4 read at
			// value 3. The calls go 1, 2, 3 and return 4, since 3 ends the recursion. A zero read
			// at value 3 is returned as is.
			if(unlockTarget == 0 && (int) condition < 3)
			{
				return GetUnlockTarget(condition + 1);
			}
			return unlockTarget;
		}

		/// <summary>
		/// Steps to the next enum value and returns it, unless its target is zero and it is below
		/// 3, in which case it steps again. Example: from value 0, with a zero target at 1 and 5 at
		/// 2, the result is 2.
		/// </summary>
		public ECollectibleCondition GetNextCondition(ECollectibleCondition condition) 
		{
			// Enum arithmetic adds 1 to the underlying int, so the result need not be a named
			// member.
			ECollectibleCondition nextCondition = condition + 1;
			int unlockTarget;

			switch(nextCondition) 
			{
				case ECollectibleCondition.Mint:
					unlockTarget = mintUnlockTarget;
					break;
				case ECollectibleCondition.Signed:
					unlockTarget = signedUnlockTarget;
					break;
				default:
					unlockTarget = usedUnlockTarget;
					break;
			}
			// The check looks at the next condition's target and bounds the next condition, so
			// the return value can be 3 or higher.
			if(unlockTarget == 0 && (int) nextCondition < 3)
			{
				return GetNextCondition(nextCondition);
			}
			return nextCondition;
		}

		//-----------------------------------
		//	Public Methods
		
		public override String ToString()
		{
			// taskType, initialCondition, the availability strings and progressionUnlock are not
			// part of this string.
			return "[CollectibleTask referenceId=\"" + referenceId + "\", nameLocalizationId=\"" + nameLocalizationId + "\", descriptionLocalizationId=\"" + descriptionLocalizationId + "\", collectibleReferenceIdentifier=\"" + collectibleReferenceIdentifier + "\", buffReferenceId=\"" + buffReferenceId + "\", usedUnlockTarget=\"" + usedUnlockTarget + "\", mintUnlockTarget=\"" + mintUnlockTarget + "\", signedUnlockTarget=\"" + signedUnlockTarget + "\"]";
		}
	}
}
