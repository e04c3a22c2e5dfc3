/// <summary>
/// Define the type of staffs.
/// </summary>
public enum EStaffs : byte
{
    /// <summary>
    /// Undefined
    /// </summary>
    None = 0, 

    /// <summary>
    /// Maintenance.
    /// </summary>
    Maintenance, 

    /// <summary>
    /// Security
    /// </summary>
    Security, 

    /// <summary>
    /// Promo
    /// </summary>
    Promo, 
}
