using System.Collections.Generic;

/// <summary>
/// Opens the level-up popup for the level reached (0 for the ParaCon level) with the rewards given
/// at that level.
/// </summary>
public class LevelUpPopupData : AbstractPopupData
{
	public int Level;

	public List<RewardData> Rewards;

	public override EScreen GetPopupType()
	{
		return EScreen.PopupLevelUp;
	}
}
