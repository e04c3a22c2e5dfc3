/// <summary>
/// Defines the potential genders.
/// </summary>
public enum EGender : byte
{
    /// <summary>
    /// Unknown is zero, the default for an unset gender.
    /// </summary>
    Unknown = 0,
    Male,
    Female,
}
