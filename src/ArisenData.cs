/// <summary>
/// Holds the formula string evaluated into a revive health percentage.
/// </summary>
public class ArisenData : PowerAbilityData {
    public string HealthPercentFormula;
}
