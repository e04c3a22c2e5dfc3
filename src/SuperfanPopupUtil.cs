/*
 * Shows unlock and rank-up popups for a superfan, and advances its progression when the popup
 * closes, or at once when the player's level is too low for popups.
 */
using BelmeZa;

public static class SuperfanPopupUtil
{
    /// <summary>
    /// Popups appear only above user level 4.
    /// </summary>
    private static bool CanShowPopup => (MonoSingleton<InventoryModule>.Instance.UserLevel > 4);

    public static void ShowUnlockPopup(Superfan aSuperfan)
    {
        if (CanShowPopup == false)
        {
            aSuperfan.Progression.Progress();
            return;
        }
        
        MonoSingleton<PopupManager>.Instance.ShowPopup(new SuperfanUnlockData
        {
            Superfan          = aSuperfan, 
            PopupClosedCallback = (response => aSuperfan.Progression.Progress())
        });
    }

    public static void ShowRankUpPopup(Superfan aSuperfan)
    {
        if (CanShowPopup == false)
        {
            aSuperfan.Progression.Progress();
            return;
        }
        
        MonoSingleton<PopupManager>.Instance.ShowPopup(new SuperfanRankUpData
        {
            Superfan          = aSuperfan,
            PopupClosedCallback = (response => aSuperfan.Progression.Progress())
        });
    }
}
