using UnityEngine;

/// <summary>
/// Identifies the different types of currency available.
/// </summary>
public enum ECurrencyType : byte
{ 
    /// <summary>
    /// Used when no currency is attached.
    /// </summary>
    None = 0,

    /// <summary>
    /// Soft in-game resources; earned through day-to-day tasks.
    /// </summary>
    Soft,

    /// <summary>
    /// Premium in-game resources; earned through special tasks or purchase via "Real" purchase.
    /// </summary>
    Hard,

    /// <summary>
    /// Real currency; used to purchase special offers.
    /// </summary>
    Real
}
