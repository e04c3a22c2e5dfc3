/// <summary>
/// Common base for positive effects such as SpeedBuff; it adds no members of its own.
/// </summary>
public abstract class AbstractCombatBuff : AbstractCombatEffect
{
}
