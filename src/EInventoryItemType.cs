using UnityEngine;

/// <summary>
/// Defines the different types of item in inventory.
/// </summary>
public enum EInventoryItemType : byte 
{
    /// <summary>
    /// Currency is the only item type so far.
    /// </summary>
    None = 0,
    Currency 
}
