/*
 * Builds DooberCreationData in two ways: from a reward, with its reward type mapped through
 * DooberModule.RewardToDooberType (unmapped types give None), or from a save record, whose stored
 * type is cast back to the enum.
 */
using com.garrarel.conman.doober;
public static class DooberCreationDataUtil
{
	public static DooberCreationData FromRewardData(RewardData aRewardData)
	{
		return new DooberCreationData{
			Type = DooberModule.RewardToDooberType(aRewardData.Type),
			Quantity = aRewardData.Quantity,
			SpecificId = aRewardData.SpecificId
		};
	}

	public static DooberCreationData FromSaveData(DooberSaveData aSaveData)
	{
		return new DooberCreationData{
			Type = (EDooberType)aSaveData.Type,
			Quantity = aSaveData.Quantity,
			SpecificId = aSaveData.SpecificId,
		};
	}
}
