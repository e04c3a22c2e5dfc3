using BelmeZa;

/*
 * It has to hold all we need to create the button/icons
 *
 */

public class InventoryTrayEntry : VirtualScrollEntry
{

    /// <summary>
    /// Typed copy of the data given to the base, so callers need no cast.
    /// </summary>
    public InventoryTrayEntryData EntryData;

    public InventoryTrayEntry(RData aButtonRData, InventoryTrayEntryData aEntryData) : base(aButtonRData, aEntryData)
    {
        EntryData = aEntryData;
    }
}
