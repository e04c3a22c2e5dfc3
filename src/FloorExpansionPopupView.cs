/*
 * Fills the floor expansion popup from its FloorExpansionPopupData and wires the yes and no
 * buttons to the controller's handlers, which close the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloorExpansionPopupView : BasePopupView {

    #region Inspector
    public Text m_Message;	


    public Text m_PriceSoft;
    public Text m_PriceHard;

    public GameObject SoftCurrencyGameObject;
    public GameObject HardCurrencyGameObject;

    public ButtonIgloo m_YesButton;
    public ButtonIgloo m_NoButton;
    #endregion Inspector

    #region Unity Callbacks

    protected override void Destroy() {}

    #endregion Unity Callbacks

    private FloorExpansionPopupController Controller {
        get {
            // Null when the attached controller is of another type.
            return mController as FloorExpansionPopupController;
        }
    }

    public override void OnModelInitialized(BaseModel aModel) {
    }
        

    #region BasePopupView Impl
    public override void OnModelReady(BaseModel aModel) {
        // The data is read through the controller, so PopupData must be a FloorExpansionPopupData
        // by the time the model is ready.
        FloorExpansionPopupData data = Controller.PopupData as FloorExpansionPopupData;
        m_PriceSoft.text = data.PriceSoft;
        m_PriceHard.text = data.PriceHard;

        // A null or empty price hides that currency's block, so the popup can offer a single
        // currency; the 99999 defaults show both.
        SoftCurrencyGameObject.gameObject.SetActive(!string.IsNullOrEmpty(data.PriceSoft));
        HardCurrencyGameObject.gameObject.SetActive(!string.IsNullOrEmpty(data.PriceHard));
    }

    public override void OnModelUpdated(BaseModel aModel) {
    }

    protected override void Localize() {
        m_Message.text = EUiStringId.GetString(EUiStringId.Build_Button_Expansion);
    }

    protected override void OnStart() {
    }

    protected override void RegisterEvents() {
        // Removed with the same method groups in UnregisterEvents.
        m_YesButton.onClick.AddListener(Controller.OnYesButtonClick);
        m_NoButton.onClick.AddListener(Controller.OnNoButtonClick);
    }

    protected override void UnregisterEvents() {
        m_YesButton.onClick.RemoveListener(Controller.OnYesButtonClick);
        m_NoButton.onClick.RemoveListener(Controller.OnNoButtonClick);
    }
    #endregion BasePopupView Impl

}
