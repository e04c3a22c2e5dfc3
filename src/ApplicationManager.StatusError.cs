using BelmeZa;

/// <summary>
/// Boot step: the popup that tells the player the game status could not be read; closing it fetches
/// the status again.
/// </summary>
public partial class ApplicationManager
{
    partial void ShowGameStatusError(ref bool aIsShown)
    {
        aIsShown = true;
        var popupData = new GenericMessagePopupData
        {
            TitleText = EAppStringId.GetString(EAppStringId.App_Asset_Bundles_Template_Error_Title),
            MessageText = EAppStringId.GetString(EAppStringId.App_No_Network_Connection),
            ButtonText = EAppStringId.GetString(EAppStringId.General_Button_Okay),
            PopupClosedCallback = aPopupResponse => FetchGameStatus(),
            IsDuringLoading = true
        };
        MonoSingleton<PopupManager>.Instance.ShowPopup(popupData);
    }
}
