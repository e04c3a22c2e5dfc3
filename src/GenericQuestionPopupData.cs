
/// <summary>
/// Holds a question popup's title, message and two button texts; IsDuringLoading selects the
/// loading screen variant.
/// </summary>
public class GenericQuestionPopupData : AbstractPopupData
{
    public string TitleText;
    public string MessageText;
    public string CancelButtonText;
    public string AcceptButtonText;
    public bool IsDuringLoading;

    public override EScreen GetPopupType()
    {
        return IsDuringLoading ? EScreen.PopupGenericQuestionLoading : EScreen.PopupGenericQuestion;
    }
}
