/*
 * Serializable inventory entry holding an item reference id and quantity.
 */
using System;
using FullSerializer;

[Serializable]
public class InventoryItemData
{
    [fsProperty("rid")]
    public int ReferenceId;

    [fsProperty("q")]
    public int Quantity;
}
