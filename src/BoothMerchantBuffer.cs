/// <summary>
/// Buffs only nearby booths that have both Merchand and RewardSystem set.
/// </summary>
public class BoothMerchantBuffer : BoothBuffer
{
	protected override bool ValidateBooth(BoothController aBooth)
	{
		return base.ValidateBooth(aBooth) &&
		       (aBooth.Merchand != null) &&
		       (aBooth.RewardSystem != null);
	}
}
