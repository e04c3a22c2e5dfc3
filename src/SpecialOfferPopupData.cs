using MiveDor;

/// <summary>
/// Opens the special offer popup, either on one of the shop's special offers (ShopItemIndex) or on
/// a redeemed gift code's content (Gift).
/// </summary>
public class SpecialOfferPopupData : AbstractPopupData
{
	/// <summary>
	/// Index of the offer among the shop's special offers (the offer type minus one).
	/// </summary>
	public byte ShopItemIndex;

	/// <summary>
	/// The gift to show, when the popup is opened for a redeemed code; null otherwise.
	/// </summary>
	public Gift Gift;

	public override EScreen GetPopupType()
	{
		return EScreen.PopupSpecialOffer;
	}
}
