/*
 * Fills a message popup from GenericMessagePopupData once the model is ready, setting the title
 * and message and hiding the accept or close button as the data asks. Button clicks go to the
 * controller, which closes the popup with Close or Accept.
 */
using UnityEngine;
using UnityEngine.UI;

public class GenericMessagePopupView : BasePopupView
{
    public Text TitleLabel;
    public Text MessageLabel;
    public ButtonIgloo AcceptButton;
    public ButtonIgloo CloseButton;

    protected override void Destroy()
    {
    }

    /// <summary>
    /// This hides the base Controller with a typed cast; the as cast gives null if a different
    /// controller type is attached.
    /// </summary>
    private new GenericMessagePopupController Controller
    {
        get { return mController as GenericMessagePopupController; }
    }

    public override void OnModelInitialized(BaseModel aModel)
    {
    }

    /// <summary>
    /// When the accept button is hidden, ButtonText is ignored.
    /// </summary>
    public override void OnModelReady(BaseModel aModel)
    {
        // Content comes from the popup data, not from the model argument, which is unused here.
        GenericMessagePopupData popupData = GetPopupData<GenericMessagePopupData>();
        TitleLabel.text = popupData.TitleText;
        MessageLabel.text = popupData.MessageText;

        if (popupData.IsAcceptButtonHidden)
        {
            // Deactivating the GameObject keeps the listener registered but makes the button
            // unclickable.
            AcceptButton.gameObject.SetActive(false);
        }
        else
        {
            AcceptButton.SetLabelText(popupData.ButtonText);
        }

        // CloseButton is optional in the layout, so every use of it is null-checked.
        if (popupData.IsCloseButtonHidden && CloseButton != null)
        {
            CloseButton.gameObject.SetActive(false);
        }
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
        // The close button listener is only wired when the layout has that button.
        if (CloseButton != null)
        {
            CloseButton.onClick.AddListener(Controller.OnCloseButtonPressed);
        }
        AcceptButton.onClick.AddListener(Controller.OnAcceptButtonPressed);
    }

    protected override void UnregisterEvents()
    {
        // This mirrors the null check in RegisterEvents, so removal never touches a missing
        // button.
        if (CloseButton != null)
        {
            CloseButton.onClick.RemoveListener(Controller.OnCloseButtonPressed);
        }
        AcceptButton.onClick.RemoveListener(Controller.OnAcceptButtonPressed);
    }

    #endregion // SIGNALS
}
