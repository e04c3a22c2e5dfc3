/// <summary>
/// Common base for harmful effects such as ParalysisDebuff and PoisonDebuff; it adds no members of
/// its own.
/// </summary>
public abstract class AbstractCombatDebuff : AbstractCombatEffect
{
}
