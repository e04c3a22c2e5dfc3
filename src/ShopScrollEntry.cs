using BelmeZa;

/// <summary>
/// One row of the shop's scroll list: the row prefab and the data it is set up with.
/// </summary>
public class ShopScrollEntry : VirtualScrollEntry
{
    /// <summary>
    /// Typed copy of the data given to the base, so callers need no cast.
    /// </summary>
    public ShopScrollEntryData EntryData;

    public ShopScrollEntry(RData aItemRData, ShopScrollEntryData aEntryData) : base(aItemRData, aEntryData)
    {
        EntryData = aEntryData;
    }
}
