/*
 * Shows the showdown HUD and updates its hype, cash and tweet counts every frame. DisplayHUD asks
 * HUDManager for the screen. Only once it has loaded does the callback take its controller,
 * subscribe to StatisticsRequested and register with UpdateManager, so OnUpdate never runs before
 * mHUDController is set.
 */
using BelmeZa;
using UnityEngine;

public class ShowdownHUDComponent : AbstractConventionComponent, IUpdatable
{
    #region Attributes
    private ShowdownHUDController mHUDController; 
    #endregion

    #region Logic
    protected override void Destroy()
    {
        // Unregistering and unsubscribing happen only while UpdateManager still exists.
        if (MonoSingleton<UpdateManager>.IsInstantiated == true)
        {   
           MonoSingleton<UpdateManager>.Instance.Unregister(this);

            if (mHUDController != null)
            {
                mHUDController.StatisticsRequested -= OnStatisticsRequested;
            }
        }
    }

    #region Convention Component

    protected override void OnStart()
    {
        IsReady = true;
    }

    public override void OnConventionReady()
    {
        // Handled by Convention State
    }

    public void DisplayHUD()
    {
        MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudShowdown, OnShowdownHUDLoaded);
    }

    private void OnShowdownHUDLoaded(UIScreen aUIScreen)
    {
        mHUDController = aUIScreen.GetComponent<ShowdownHUDController>();
        mHUDController.StatisticsRequested += OnStatisticsRequested;

        // Registration comes last because OnUpdate uses mHUDController without a null check.
        MonoSingleton<UpdateManager>.Instance.Register(this);
    }

    #endregion

    #region Update

    public void OnUpdate()
    {
        mHUDController.Model.UpdateHypeAmount(MonoSingleton<ConventionModule>.Instance.NormalizedHype);

        mHUDController.Model.UpdateUserCashAmount(MonoSingleton<InventoryModule>.Instance.SoftCurrency.Quantity, MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity);
        mHUDController.Model.UpdateTweetNotificationAmount(MonoSingleton<TweetModule>.Instance.TweetNotificationList.Count);
    }

    public void OnUserCashAmountModified()
    {
        // Cash changes can arrive before the HUD has loaded, when no controller exists yet.
        if (mHUDController != null)
        {
            mHUDController.UpdateUserCashAmount(MonoSingleton<InventoryModule>.Instance.SoftCurrency.Quantity, MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity);
        }
    }

    #endregion

    #region Actions

    private static void OnStatisticsRequested()
    {
        // Disable camera movement on the page screen with gestures while on the statistic page
        CameraUtil.DisableCameraControl();
        
        MonoSingleton<HUDManager>.Instance.DisplayHud(EScreen.HudConventionStatus);
    }

    #endregion
    #endregion
}
