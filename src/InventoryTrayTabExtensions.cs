/*
 * Maps each inventory tray tab to the booth type it lists; the Booth tab maps to Generic.
 */
using com.garrarel.conman.booth.type;

public static class InventoryTrayTabExtensions
{
    public static EBoothType GetBoothType(this EInventoryTrayTab aThis)
    {
        switch (aThis)
        {
            case EInventoryTrayTab.Booth:
                return EBoothType.Generic;

            case EInventoryTrayTab.Decoration:
                return EBoothType.Decoration;

            case EInventoryTrayTab.Vip:
                return EBoothType.Vip;

            case EInventoryTrayTab.Food:
                return EBoothType.Food;

            case EInventoryTrayTab.Toilets:
                return EBoothType.Toilet;

            case EInventoryTrayTab.Trashcans:
                return EBoothType.GarbageBin;

            // Any tab without a case yields EBoothType.None.
            default:
                return EBoothType.None;
        }
    }
}
