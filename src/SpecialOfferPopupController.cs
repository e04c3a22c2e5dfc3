using BelmeZa;
using com.garrarel.conman.shop.type.item;
using UnityEngine;

/// <summary>
/// The special offer popup: one in-app offer of the special offer shop (the data's ShopItemIndex),
/// or the content of a redeemed gift code (the data's Gift). Buying goes through the shop module; a
/// completed purchase closes the popup with Confirm, and closing it answers Cancel.
/// </summary>
[RequireComponent(typeof(SpecialOfferPopupView))]
public class SpecialOfferPopupController : BasePopupController
{
    public SpecialOfferPopupData Data
    {
        get { return (SpecialOfferPopupData)PopupData; }
    }

    /// <summary>
    /// The offer on sale; null for a gift.
    /// </summary>
    public InAppShopItem Offer
    {
        get
        {
            return Data.Gift != null ? null : MonoSingleton<ShopModule>.Instance.GetInAppShop(EShop.SpecialOffer).shopItemList[Data.ShopItemIndex];
        }
    }

    protected override void Destroy()
    {
        if (MonoSingleton<ShopModule>.IsInstantiated)
        {
            MonoSingleton<ShopModule>.Instance.TransactionProcessed -= OnTransactionProcessed;
        }
        base.Destroy();
    }

    /// <summary>
    /// Listens for the one answer of the purchase it requests.
    /// </summary>
    public void OnBuyButtonClicked()
    {
        MonoSingleton<ShopModule>.Instance.TransactionProcessed += OnTransactionProcessed;
        MonoSingleton<ShopModule>.Instance.RequestTransaction(Offer);
    }

    public void OnCloseButtonClicked()
    {
        ClosePopup(EPopupResponse.Cancel);
    }

    /// <summary>
    /// A purchase that did not go through leaves the offer open; one that failed (the store closed or
    /// refusing it) is told with the in-app purchase error message.
    /// </summary>
    private void OnTransactionProcessed(ShopModule.ETransactionStatusCode aStatusCode)
    {
        MonoSingleton<ShopModule>.Instance.TransactionProcessed -= OnTransactionProcessed;

        if (aStatusCode == ShopModule.ETransactionStatusCode.Success)
        {
            ClosePopup(EPopupResponse.Confirm);
        }
        else if (aStatusCode == ShopModule.ETransactionStatusCode.UnknownError)
        {
            MonoSingleton<PopupManager>.Instance.ShowPopup(new GenericMessagePopupData
            {
                TitleText = EUiStringId.GetString(EUiStringId.In_App_Purchase_Error_Popup_Title),
                MessageText = EUiStringId.GetString(EUiStringId.In_App_Purchase_Error_Popup_Text),
                ButtonText = EAppStringId.GetString(EAppStringId.General_Button_Okay)
            });
        }
    }
}
