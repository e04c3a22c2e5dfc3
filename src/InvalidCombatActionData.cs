/// <summary>
/// Action data type that adds no members to its base class.
/// </summary>
public class InvalidCombatActionData : AbstractCombatActionData {

}
