/// <summary>
/// Values of a floor object template's buildCurrencyType (what building it costs).
/// </summary>
public static class EEconomyCurrencyType
{
    /// <summary>Soft currency.</summary>
    public const int Gold = 1;

    /// <summary>Hard currency.</summary>
    public const int AC = 2;
}
