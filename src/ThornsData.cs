/// <summary>
/// Thorns settings. DamageFormula is an NCalc expression, evaluated with the performer's attack
/// power as the strength parameter.
/// </summary>
public class ThornsData : PowerAbilityData
{
	#region Fields
	
	public string DamageFormula;

	#endregion // Fields

	#region Properties
	
	#endregion // Properties

	#region Methods

	#endregion // Methods
}
