/// <summary>
/// A buff that only scales a value (meal production, booth defense, staff work speed…): callers
/// read Multiplier while the buff is active.
/// </summary>
public class MultiplierBuff : AbstractBuff
{
}
