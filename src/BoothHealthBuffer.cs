/// <summary>
/// Buffs only nearby booths whose Health exists and has a MaximumHealth above zero.
/// </summary>
public class BoothHealthBuffer : BoothBuffer
{
	protected override bool ValidateBooth(BoothController aBooth)
	{
		return base.ValidateBooth(aBooth) &&
		       (aBooth.Health != null) &&
		       (aBooth.Health.MaximumHealth > 0);
	}
}
