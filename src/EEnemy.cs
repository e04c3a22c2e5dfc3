/// <summary>
/// Enemy kinds as bytes; the four kinds at 1 to 4 recur, in the same order, as variants at 5 to 12.
/// </summary>
public enum EEnemy : byte
{
    None = 0,
    Corpolian,
    Capuli,
    Teripian,
    Odran,
    CorpolianVanguard,
    CapuliMarksman,
    TeripianSpaceWarlock,
    OdranPrime,
    CorpolianElite,
    CapuliAssassin,
    TeripianSpaceMage,
    OdranBoothsEater
}
