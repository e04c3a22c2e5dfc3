/*
 * Links the showdown HUD view and model to the game's modules. It subscribes to convention editor
 * events on start and unsubscribes on destroy. It forwards currency and timer updates to the
 * model, and turns button clicks into shop, popup or HUD requests. The statistics, shop and feed
 * handlers return early while the level editor grid is expanding. Notification badges remember the
 * last amount shown, and a flag stops the feed popup from being requested again before its open
 * callback runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using BelmeZa;

[RequireComponent(typeof(ShowdownHUDView))]
public class ShowdownHUDController : BaseController<ShowdownHUDModel, ShowdownHUDView>
{

    /// <summary>
    /// Handle_OnClick compares hit objects against this one by GameObject name, not by reference.
    /// </summary>
    private ConventionFloorObject mSelectedObject;
    /// <summary>
    /// HideDescription fills this the first time the item description HUD screen exists, and it
    /// stays null until then.
    /// </summary>
    private ItemDescriptionPopupHUDController mItemDescriptionPopupHUDController = null;
    /// <summary>
    /// Last amount written to the daily reward badge. It starts at 0, so a first call with 0 writes
    /// no text.
    /// </summary>
    private int					mCachedRewardAmount;
    /// <summary>
    /// Last amount written to the collectible office badge, with the same zero start as the daily
    /// reward cache.
    /// </summary>
    private int					mCachedCollectibleAmount;
    /// <summary>
    /// True from the feed popup request until its open callback fires.
    /// </summary>
    private bool mIsOpeningFeed;

    protected override void OnStart()
    {
        base.OnStart();

        // Each subscription here must be removed in Destroy, or the module singleton keeps a
        // reference to this controller after it is gone.
        ConventionEditorModule.Instance.ToggleEditModeEventDelegate += OnToggleEditModeEventDelegate;
        ConventionEditorModule.Instance.UnselectConventionFloorObject += UnSelectObject;
    }


    protected override void Destroy()
    {
        ConventionEditorModule.Instance.ToggleEditModeEventDelegate -= OnToggleEditModeEventDelegate;
        ConventionEditorModule.Instance.UnselectConventionFloorObject -= UnSelectObject;
    }

    /// <summary>
    /// Passes the flag unchanged to the view, so the navigation menu follows edit mode.
    /// </summary>
    void OnToggleEditModeEventDelegate(bool notEditMode)
    {
        View.ToggleNavigationMenu(notEditMode);
    }

    /// <summary>
    /// Pass-through to the view; the controller keeps no copy of the blocker state.
    /// </summary>
    public bool BlockerActive
    {
        get{
            return View.BlockerActive;
        }

        set{
            View.BlockerActive = value;
        }
    }


    public bool ConBagBlockerActive
    {
        get{
            return View.ConBagsBlockerActive;
        }

        set{
            View.ConBagsBlockerActive = value;
        }
    }

    /// <summary>
    /// A click on nothing, or any click with no selection, calls HideDescription. A hit whose name
    /// matches the selected object does nothing. Any other hit calls HideDescription, so distinct
    /// objects sharing the selected object's name count as the selection.
    /// </summary>
    private void Handle_OnClick(allalor.conman.input.TouchInfo aTouchInfo)
    {
        if( aTouchInfo.m_ObjectHit.collider == null)
        {
            HideDescription();
            return;
        }

        if( mSelectedObject == null)
        {
            HideDescription();
            return;
        }

        if( aTouchInfo.m_ObjectHit.collider.gameObject.name == mSelectedObject.gameObject.name)
            return;

        HideDescription();
    }

    public event Action StatisticsRequested;

    /// <summary>
    /// Works as a toggle. If the status HUD is already open, it restores camera control and removes
    /// that HUD. Otherwise it raises StatisticsRequested so subscribers can open it.
    /// </summary>
    public void OnStatisticsButtonClicked()
    {
        if( ConventionEditorModule.Instance.LevelEditorGridInstance.IsExpanding )
        {
            return;
        }

        // Avoid call to show hud if already showing
        if(HUDManager.Instance.GetHudScreen(EScreen.HudConventionStatus) != null )
        {
            CameraUtil.EnableCameraControl();
            HUDManager.Instance.RemoveHud(EScreen.HudConventionStatus);
        }
        else
        {
            // With no subscribers the click has no effect.
            if(StatisticsRequested != null)
            {

                StatisticsRequested();
            }
        }
    }

    public void ShowDailyRewardNotificationIcon()
    {
        if (!View.DailyRewardNotification.gameObject.activeSelf)
        {
            View.DailyRewardNotification.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Rewrites the badge text only when the amount changes, so calls with 3 and then 3 again write
    /// the text once. The cache is updated even when no child Text is found.
    /// </summary>
    public void SetDailyRewardNotificationAmount(int amount)
    {
        if( mCachedRewardAmount == amount )
        {
            return;
        }
        else
        {
            Text textRewardAmount = View.DailyRewardNotification.gameObject.GetComponentInChildren<Text>();
            if( textRewardAmount != null )
            {
                textRewardAmount.text = amount.ToString();
            }

            mCachedRewardAmount = amount;
        }
    }

    public void HideDailyRewardNotificationIcon()
    {
        if (View.DailyRewardNotification.gameObject.activeSelf)
        {
            View.DailyRewardNotification.gameObject.SetActive(false);
        }
    }

    public void ShowCollectibleOfficeNotificationIcon()
    {
        if (!View.CollectibleOfficeNotification.gameObject.activeSelf)
        {
            View.CollectibleOfficeNotification.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Same change-only update as the daily reward badge, using its own cache.
    /// </summary>
    public void SetCollectibleOfficeNotificationAmount(int amount)
    {
        if( mCachedCollectibleAmount == amount )
        {
            return;
        }
        else
        {
            Text textRewardAmount = View.CollectibleOfficeNotification.gameObject.GetComponentInChildren<Text>();
            if( textRewardAmount != null )
            {
                textRewardAmount.text = amount.ToString();
            }

            mCachedCollectibleAmount = amount;
        }
    }

    public void HideCollectibleOfficeNotificationIcon()
    {
        if (View.CollectibleOfficeNotification.gameObject.activeSelf)
        {
            View.CollectibleOfficeNotification.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// The model stores the value and raises its update; the timer text is formatted in the model.
    /// </summary>
    public void UpdateRemainingSeconds(int aRemainingSeconds)
    {
        Model.UpdateRemainingSeconds(aRemainingSeconds);
    }
    
    public void UpdateUserCashAmount(int aUserCash, int aHardCurrency)
    {
        Model.UpdateUserCashAmount(aUserCash, aHardCurrency);
    }

    public void UnSelectObject(BoothController aBoothController)
    {
        HideDescription();
    }

    public void OnCellphoneButtonClicked()
    {
    }

    public void OnSoftCurrencyButtonClicked()
    {
        if( ConventionEditorModule.Instance.LevelEditorGridInstance.IsExpanding )
        {
            return;
        }
        ShopModule.Instance.OpenShop(EShop.SoftCurrency);
    }

    public void OnHardCurrencyButtonClicked()
    {
        if( ConventionEditorModule.Instance.LevelEditorGridInstance.IsExpanding )
        {
            return;
        }
        ShopModule.Instance.OpenShop(EShop.HardCurrency);
    }

    public void OnConBagButtonClicked()
    {
        if( ConventionEditorModule.Instance.LevelEditorGridInstance.IsExpanding )
        {
            return;
        }
        ShopModule.Instance.OpenShop(EShop.ConBag);
    }

    public void OnCollectibleShopButtonClicked()
    {
        if( ConventionEditorModule.Instance.LevelEditorGridInstance.IsExpanding )
        {
            return;
        }
        ShopModule.Instance.OpenShop(EShop.Collectibles);
    }



    public void OnTweeterFeedButtonClicked()
    {
        if( ConventionEditorModule.Instance.LevelEditorGridInstance.IsExpanding )
        {
            return;
        }

        if( mIsOpeningFeed )
        {
            return ;
        }

        // The flag is set before ShowPopup, so further clicks are rejected while the popup opens.
        // Only OnConmunityFeedOpen clears it, so the button stays blocked until that callback
        // runs.
        mIsOpeningFeed = true;
        PopupManager.Instance.ShowPopup(EScreen.PopupTweeterFeed, this.OnConmunityFeedOpen);

    }

    private void OnConmunityFeedOpen(UIScreen aUiScreen)
    {
        mIsOpeningFeed = false;
    }


    /// <summary>
    /// Looks up the ItemDescriptionPopupHUDController on the item description HUD screen and caches
    /// it. The lookup repeats on every call until that screen exists, and is skipped after that.
    /// </summary>
    void HideDescription()
    {
        if (mItemDescriptionPopupHUDController == null)
        {
            UIScreen hud = HUDManager.Instance.GetHudScreen(EScreen.HudItemDescriptionPopup);
            if (hud != null)
            {
                mItemDescriptionPopupHUDController = hud.gameObject.GetComponent<ItemDescriptionPopupHUDController>();
            }
        }
    }


    /// <summary>
    /// Disables the first Canvas found on this object or its children, and the hype container.
    /// ShowAllComponent reverses both.
    /// </summary>
    public void HideAllComponent()
    {
        GetComponentInChildren<Canvas>().enabled = false;
        View.HypeAnimationContainer.SetActive(false);
    }


    public void ShowAllComponent()
    {
        GetComponentInChildren<Canvas>().enabled = true;
        View.HypeAnimationContainer.SetActive(true);
    }

    /// <summary>
    /// Enables the currency containers, navigation menu and status button together.
    /// DisableCurrenciesContainers mirrors this step for step.
    /// </summary>
    internal void EnableCurrenciesContainers()
    {
        View.EnableSoftCurrencyContainer();
        View.EnableHardCurrencyContainer();
        View.EnableConBagContainer();
        View.ToggleNavigationMenu( true );
        View.EnableConventionStatusButton();
    }

    internal void DisableCurrenciesContainers()
    {
        View.DisableSoftCurrencyContainer();
        View.DisableHardCurrencyContainer();
        View.DisableConBagContainer();
        View.ToggleNavigationMenu( false );
        View.DisableConventionStatusButton();
    }

    public void ShowBackground()
    {
        View.ShowBackground();
    }

    public void HideBackground()
    {
        View.HideBackground();
    }
}
