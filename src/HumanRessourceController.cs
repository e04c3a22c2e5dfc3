/*
 * Drives the human resources menu. Before its in or opened animation plays, it hides the showdown
 * HUD background and shows badge counts for unhired staff, superfans and built VIP booths without
 * a VIP. Each tab opens another screen, and that screen's display callback hides this menu. Back
 * hides the menu and restores the HUD background.
 */
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(HumanRessourceView))]
public class HumanRessourceController : BaseController<HumainRessourceModel, HumanRessourceView>
{
    private Animator mAnimator;
    
    private readonly string IN_ANIMATION = "UI_ANIM_HRMenu_In";
    private readonly string OPENED_ANIMATION = "UI_ANIM_HRMenu_Opened";

    protected override void Destroy()
    {
    }

    #region ANIMATION

    public void PlayInAnimation()
    {
        SetViewData();
        mAnimator = GetComponent<Animator>();
        mAnimator.Play(IN_ANIMATION);
    }

    public void PlayOpenedAnimation()
    {
        SetViewData();
        mAnimator = GetComponent<Animator>();
        mAnimator.Play(OPENED_ANIMATION);
    }

    private void SetViewData()
    {
        MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDController>().HideBackground();
        InventoryModule inventoryModule = MonoSingleton<InventoryModule>.Instance;

        // Unhired staff is available minus owned, summed over maintenance, promo and security; for
        // example 3-1 + 2-2 + 4-1 gives 5. A negative difference in one category lowers the total.
        int availableStaffsCount =
            inventoryModule.AvailableMaintenanceStaffMembersCount - inventoryModule.OwnedMaintenanceStaffMembersCount +
            inventoryModule.AvailablePromoStaffMembersCount - inventoryModule.OwnedPromoStaffMembersCount +
            inventoryModule.AvailableSecurityStaffMembersCount - inventoryModule.OwnedSecurityStaffMembersCount;

        // A badge is shown only for a positive count.
        if (availableStaffsCount > 0)
        {
            View.DisplayStaffNotification(availableStaffsCount);
        }

        // The superfan count comes from the human resource notification data in the active save
        // state.
        short superfanCount = MonoSingleton<SaveModule>.Instance.ActiveSaveState.NotificationDataList.FindAs<HumanResourceNotificationData>().SuperfanCount;

        if (superfanCount > 0)
        {
            View.DisplaySuperfanNotification(superfanCount);
        }
        
        var noVipCount = 0;
        for (int i = 0, length = CrowdComponent.Instance.ConventionComponent.Booths.Count; i < length; i++)
        {
            VipBoothController vipBoothController = CrowdComponent.Instance.ConventionComponent.Booths[i] as VipBoothController;
            // Booths that are not VIP booths, and the booth with WrayBoothReferenceId, are
            // skipped; only built VIP booths with no assigned VIP are counted.
            if (vipBoothController == null || vipBoothController.FloorObject.ReferenceIdentifier == BoothController.WrayBoothReferenceId) continue;
            if (vipBoothController.VIPSystem.AssignedVIP == null && vipBoothController.FloorObject.IsBuilt)
            {
                noVipCount++;
            }
        }

        if (noVipCount > 0)
        {
            View.DisplayVipNotification(noVipCount);
        }   

        // The tray's human resource notification is cleared once this menu has shown its badges.
        MonoSingleton<ConventionEditorModule>.Instance.InventoryTrayHUD.RemoveHumanResourceNotification();
    }

    #endregion

    #region CLICK

    public void OpenStaffTab()
    {
        ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessourceStaff, OnAnyOtherScreenDisplayed);
    }
    
    public void OpenVIPTab()
    {
        ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessourceVip, OnAnyOtherScreenDisplayed);
    }
    
    public void OpenSuperfanTab()
    {
        ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessourceSuperfan, OnAnyOtherScreenDisplayed);
    }

    private void OnAnyOtherScreenDisplayed(UIScreen aScreen)
    {
        // The menu is hidden only after the new screen is displayed, because this runs as the
        // ShowScreen callback.
        ConManScreenManager.Instance.HideScreen(EScreen.HumanRessource);

        // Only a screen with a staff selection controller gets its in animation played here; other
        // screens are left as displayed.
        HumanRessourceStaffSelectionController humanRessourceSectionController = aScreen.GetComponent<HumanRessourceStaffSelectionController>();
        if (humanRessourceSectionController != null)
        {
            humanRessourceSectionController.PlayInAnimation();
        }
    }
    
    public void Back()
    {
        // Close also restores the HUD background that SetViewData hid.
        Close();
    }

    private void Close()
    {
        ConManScreenManager.Instance.HideScreen(EScreen.HumanRessource);
        MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDController>().ShowBackground();
    }

    #endregion
}
