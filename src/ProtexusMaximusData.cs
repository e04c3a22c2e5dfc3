/// <summary>
/// Settings for Protexus Maximus. HealingPercentage is in percent and is divided by 100 before use.
/// </summary>
public class ProtexusMaximusData : PowerAbilityData
{
	#region Fields

	public float HealingPercentage;

	#endregion // Fields

	#region Properties

	#endregion // Properties

	#region Methods

	#endregion // Methods
}
