/*
 * Fills a two-button question popup from GenericQuestionPopupData once the model is ready, and
 * sends cancel and accept clicks to the controller, which closes with Cancel or Accept. Neither
 * button can be hidden or is null-checked, so the layout must have both.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericQuestionPopupView : BasePopupView
{
    public Text TitleLabel;
    public Text MessageLabel;
    public ButtonIgloo CancelButton;
    public ButtonIgloo AcceptButton;

    protected override void Destroy()
    {
    }

    /// <summary>
    /// This is a typed cast of the base controller; the as cast gives null if another controller
    /// type is attached.
    /// </summary>
    private new GenericQuestionPopupController Controller
    {
        get { return mController as GenericQuestionPopupController; }
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    /// <summary>
    /// Both button labels come from the popup data, so the caller must set both texts.
    /// </summary>
    public override void OnModelReady(BaseModel aModel)
    {
        // All text comes from the popup data; the model argument is not used.
        GenericQuestionPopupData popupData = GetPopupData<GenericQuestionPopupData>();
        TitleLabel.text = popupData.TitleText;
        MessageLabel.text = popupData.MessageText;
        CancelButton.SetLabelText(popupData.CancelButtonText);
        AcceptButton.SetLabelText(popupData.AcceptButtonText);
    }

    public override void OnModelUpdated(BaseModel aModel)
    {
    }

    protected override void Localize()
    {
    }

    protected override void OnStart()
    {
    }

    #region SIGNALS

    protected override void RegisterEvents()
    {
        CancelButton.onClick.AddListener(Controller.OnCancelButtonPressed);
        AcceptButton.onClick.AddListener(Controller.OnAcceptButtonPressed);
    }

    protected override void UnregisterEvents()
    {
        // Removal matches on controller instance and method, so the new delegates created here
        // still remove the earlier ones.
        CancelButton.onClick.RemoveListener(Controller.OnCancelButtonPressed);
        AcceptButton.onClick.RemoveListener(Controller.OnAcceptButtonPressed);
    }

    #endregion // SIGNALS
}
