/// <summary>
/// Power ability data that adds a damage formula string.
/// </summary>
public class BeamBlastData : PowerAbilityData {
    public string DamageFormula;
}
