/// <summary>
/// Common base for the power-ability data classes. It adds no members to AbstractCombatActionData.
/// </summary>
public class PowerAbilityData : AbstractCombatActionData
{
	#region Fields

	#endregion // Fields

	#region Properties

	#endregion // Properties

	#region Methods

	#endregion // Methods
}
