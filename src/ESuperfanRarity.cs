/// <summary>
/// Defines the different type of Superfan rarity.
/// </summary>
public enum ESuperfanRarity : byte
{
    /// <summary>
    /// None.
    /// </summary>
    None = 0,

    /// <summary>
    /// A common Superfan.
    /// </summary>
    Common = 1,

    /// <summary>
    /// A rare Superfan.
    /// </summary>
    Rare = 2,

    /// <summary>
    /// A legendary Superfan.
    /// </summary>
    Legendary = 3
}
