/// <summary>
/// Exposes a read-only float hard currency modifier value.
/// </summary>
public interface IHardCurrencyModifier
{ 
    float HardCurrencyModifier { get; }
}
