/// <summary>
/// Exposes a read-only float soft currency modifier value.
/// </summary>
public interface ISoftCurrencyModifier
{ 
    float SoftCurrencyModifier { get; }
}
