/// <summary>
/// HealthPercentageAfterAttack is multiplied directly, not divided by 100, so 0.25 leaves the
/// target at a quarter of its current health.
/// </summary>
public class TouchOfDeathData : PowerAbilityData
{
	#region Fields

	public float HealthPercentageAfterAttack;

	#endregion // Fields

	#region Properties
	#endregion // Properties

	#region Methods
	#endregion // Methods
}
