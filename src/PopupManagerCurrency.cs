using System;
using BelmeZa;

/// <summary>
/// The "not enough currency" question of PopupManager (apart because it opens the shop).
/// </summary>
public partial class PopupManager
{
	/// <summary>
	/// Asks the player to get the missing currency; Accept opens the shop of that currency. The
	/// answer is then given to the callback.
	/// </summary>
	public void ShowNotEnoughCurrencyPopup(ECurrencyType aCurrencyType, int aMissingAmount, Action<PopupResponse> aPopupClosedCallback = null)
	{
		bool lIsHard = aCurrencyType == ECurrencyType.Hard;
		string lMessageId = lIsHard ? EUiStringId.General_Popup_Not_Enough_Hard_Currency : EUiStringId.General_Popup_Not_Enough_Soft_Currency;

		ShowPopup(new GenericQuestionPopupData
		{
			TitleText = EUiStringId.GetString(EUiStringId.General_Popup_Error_Oops_Title),
			MessageText = string.Format(EUiStringId.GetString(lMessageId), aMissingAmount),
			CancelButtonText = EUiStringId.GetString(EUiStringId.General_Button_Cancel),
			AcceptButtonText = EUiStringId.GetString(EUiStringId.General_Popup_Not_Enough_Currency_Shop_Button),
			PopupClosedCallback = aResponse =>
			{
				if (aResponse == EPopupResponse.Accept)
				{
					MonoSingleton<ShopModule>.Instance.OpenShop(lIsHard ? EShop.HardCurrency : EShop.SoftCurrency);
				}
				if (aPopupClosedCallback != null)
				{
					aPopupClosedCallback(aResponse);
				}
			},
		});
	}
}
