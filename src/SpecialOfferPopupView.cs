using com.garrarel.conman.shop.type.item;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The special offer popup's widgets: the offer's message and store price with a buy button, or a
/// gift's text without one, and a close button.
/// </summary>
public class SpecialOfferPopupView : BasePopupView
{
    public Text MessageLabel;
    public Text PriceLabel;
    public ButtonIgloo BuyButton;
    public ButtonIgloo CloseButton;

    private SpecialOfferPopupController Controller
    {
        get { return (SpecialOfferPopupController)mController; }
    }

    protected override void Destroy() {}

    public override void OnModelInitialized(BaseModel aModel) {}

    public override void OnModelReady(BaseModel aModel)
    {
        InAppShopItem lOffer = Controller.Offer;
        BuyButton.gameObject.SetActive(lOffer != null);
        if (lOffer == null)
        {
            MessageLabel.text = Controller.Data.Gift.display;
            PriceLabel.text = string.Empty;
            return;
        }

        MessageLabel.text = LocalizationDriver.Instance.GetStringOrElse(lOffer.messageLocalizationId);
        // The store's price; none while the store does not sell the offer.
        ProductMetadata lPrice = ShopModule.Instance.GetInAppPurchasePrice(lOffer.inAppSku);
        PriceLabel.text = lPrice == null ? string.Empty : lPrice.localizedPriceString;
    }

    public override void OnModelUpdated(BaseModel aModel) {}

    protected override void Localize()
    {
        CloseButton.SetLabelText(EUiStringId.GetString(EUiStringId.General_Button_Close));
    }

    protected override void OnStart() {}

    protected override void RegisterEvents()
    {
        BuyButton.onClick.AddListener(Controller.OnBuyButtonClicked);
        CloseButton.onClick.AddListener(Controller.OnCloseButtonClicked);
    }

    protected override void UnregisterEvents()
    {
        BuyButton.onClick.RemoveListener(Controller.OnBuyButtonClicked);
        CloseButton.onClick.RemoveListener(Controller.OnCloseButtonClicked);
    }
}
