using BelmeZa;
using UnityEngine;

/// <summary>
/// The shop popup
/// </summary>
[RequireComponent (typeof (ShopPopupView))]
public class ShopPopupController : BasePopupController
{
    #region Properties

    /// <summary>
    /// PopupData as ShopPopupData
    /// </summary>
    public ShopPopupData PopupData
    {
        get
        {
            return base.PopupData as ShopPopupData;
        }
    }

    #endregion //Properties


    #region API

    protected override void OnModelReady()
    {
        base.OnModelReady();
        // The blocker stays on while the shop is open; ClosePopup turns it off again, so every
        // close path must go through it.
        HUDBlockerUtil.BlockerActive = true;
    }

    public override void ClosePopup(EPopupResponse aUserResponse)
    {
        // Cleared before the base close so the blocker never outlives the popup.
        HUDBlockerUtil.BlockerActive = false;
        base.ClosePopup(aUserResponse);
    }

    /// <summary>
    /// Handle the event coming from the view
    /// </summary>
    public void OnCloseButtonClicked()
    {
        ClosePopup(EPopupResponse.Negative);
    }

    #endregion
}
