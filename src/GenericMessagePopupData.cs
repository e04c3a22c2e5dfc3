
/// <summary>
/// Holds a message popup's texts and button-hiding flags; IsDuringLoading selects the loading
/// variant of the popup screen.
/// </summary>
public class GenericMessagePopupData : AbstractPopupData
{
    public string TitleText;
    public string MessageText;
    public string ButtonText;
    public bool IsDuringLoading;
    public bool IsAcceptButtonHidden;
    public bool IsCloseButtonHidden;

    public override EScreen GetPopupType()
    {
        return IsDuringLoading ? EScreen.PopupGenericMessageLoading : EScreen.PopupGenericMessage;
    }
}
