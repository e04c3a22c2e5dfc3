/*
 * Shows the edit menu for the floor object the controller has selected, with a different set of
 * buttons, confirmation tags and price texts for each EditModeState. ToggleUI is the entry point:
 * it hides everything, stops running coroutines, stores the state and calls one Show method.
 * Building and repair states start coroutines that refresh the remaining time and rush cost once
 * per second from Controller.SelectedObject and the EconomyModule. The fever mode states read the
 * user level and the BuffModule's activator instead. Every price setter writes the shared m_Price
 * and then calls Controller.UpdateCanBuyCurrentItem.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using BelmeZa;

public class FloorObjectEditionMenuView : BaseView
{
    #region Public Attributes
    [Space(10)]
    [Header("Localiation")]
    public Text m_SpeedUpConstructionLabel;
    public Text m_SpeedUpRepairLabel;
    public Text m_SellConfirmationLabel;

    [Header("Toggleable Button")]
    public ButtonIgloo m_SpeedUpRepairButton;
    public ButtonIgloo m_SpeedUpBuildingButton;
    public ButtonIgloo m_FeverModeButton;
    public ButtonIgloo m_AddVipButton;
    public ButtonIgloo m_BuyButton;
    public ButtonIgloo m_InfoButton;
    public ButtonIgloo m_RotateButton;
    public ButtonIgloo m_SellButton;
    public ButtonIgloo m_CancelButton;
    public ButtonIgloo m_ReturnToInventoryButton;
    public ButtonIgloo m_ConfirmationAcceptButton;
    public ButtonIgloo m_ConfirmationCancelButton;

    [Header("Toggleable Tag")]
    public GameObject m_SellConfirmationTag;
    public GameObject m_SpeedBuildingConfirmationTag;
    public GameObject m_SpeedRepairConfirmationTag;
    public GameObject m_SpeedFeverModeConfirmationTag;

    [Header("Toggleable Information")]
    public Text m_BuyButtonPriceText;
    public GameObject m_BuyPriceContainer;
    public GameObject m_BuyIcoHardCurrency;
    public GameObject m_BuyIcoSoftCurrency;
    public Text m_SellButtonPriceText;
    public Text m_ConfirmationSellPriceText;
    public Text m_SpeedUpBuildingButtonPriceText;
    public Text m_SpeedUpBuildingConfirmationPriceText;
    public Text m_BuildingTimeLeftText;
    public Text m_SpeedUpRepairButtonPriceText;
    public Text m_SpeedUpRepairButtonConfirmationPriceText;
    public Text m_RepairTimeLeftText;
    
    [Header("Fever Mode Information")]
    public GameObject m_ConventionWrayLockedState;
    public GameObject m_SpeedFeverModePrice;
    public Text m_FeverModeStatusText;
    public SliderIgloo m_ConventionWrayBoothSlider;  
    public Text m_SpeedUpFeverModeLabel;
    public Text m_SpeedUpFeverModeButtonPriceText;
    public Text m_SpeedUpFeverModeButtonConfirmationPriceText;

    /// <summary>
    /// Last price written by ShowBuyUI, SetPrice or either price coroutine; whichever wrote last
    /// wins. It is hidden in the inspector because it is computed at runtime.
    /// </summary>
    [HideInInspector] public int m_Price;

    /// <summary>
    /// Both waits last one second and are created once, so the loops that yield them allocate no
    /// new WaitForSeconds on each pass.
    /// </summary>
    private readonly WaitForSeconds mWaitingTimeForTimer = new WaitForSeconds(1);
    private readonly WaitForSeconds mWaitingTimeBetweenUpdate = new WaitForSeconds(1);
    #endregion

    #region Properties
    /// <summary>
    /// Set by ToggleUI before the matching Show method runs.
    /// </summary>
    public EditModeState CurrentEditorState { get; set; }
    #endregion

    protected override void Destroy()
    {
    }
    #region Private Properties
    private FloorObjectEditionMenuController Controller
    {
        // Cast with as on every access, so it is null if the base controller is of another type;
        // every Show method reads SelectedObject through it.
        get { return mController as FloorObjectEditionMenuController; }
    }
    #endregion

    #region Methods From Interfaces - IModelListener
    /// <summary>
    /// Model events are not used; the view changes only through ToggleUI, the back button and its
    /// own coroutines.
    /// </summary>
    public override void OnModelInitialized(BaseModel aModel)
    {
    }
    public override void OnModelReady(BaseModel aModel)
    {
    }
    public override void OnModelUpdated(BaseModel aModel)
    {
    }
    #endregion

    #region Methods From Interfaces - IViewListener
    #region From Unity
    #endregion

    protected override void Localize()
    {

    }
    #endregion

    #region Methods From BaseElement
    protected override void OnStart()
    {

    }
    #endregion

    #region Methods From BaseView
    #endregion

    #region Public Methods
    /// <summary>
    /// Every state starts from a blank menu. Hiding all buttons and tags and stopping coroutines
    /// ends the timers and price loops of the previous state before the new Show method starts its
    /// own. A state with no case leaves the menu fully hidden.
    /// </summary>
    public void ToggleUI(EditModeState aState)
    {
        DisableAllGameObject();
        StopAllCoroutines();

        CurrentEditorState = aState;

        switch (aState)
        {
            case EditModeState.Buy:
                ShowBuyUI();
                break;
            case EditModeState.Building:
                ShowBuildingUI();
                break;
            case EditModeState.BuildingVip:
                ShowBuildingVipUI();
                break;
            case EditModeState.Selected:
                ShowSelectedUI();
                break;
            case EditModeState.Info:
                ShowInfoUI();
                break;
            case EditModeState.SpeedRepair:
                ShowSpeedRepairMenu();
                break;
            case EditModeState.ConfirmSpeedBuilding:
                ShowSpeedBuildingConfirmMenu();
                break;
            case EditModeState.ConfirmSell:
                ShowSellConfirmMenu();
                break;
            case EditModeState.ConfirmSpeedRepair:
                ShowSpeedRepairConfirmMenu();
                break;
            case EditModeState.ConfirmSpeedFeverMode:
                ShowSpeedFeverModeConfirmMenu();
                break;
        }
    }

    private void ShowBuyUI()
    {
        // Stackable templates show no price or currency icon, yet m_Price and the price text are
        // still set below.
        if (Controller.SelectedObject.BoothController.Template.stackable)
        {
            m_BuyPriceContainer.SetActive(false);
            m_BuyIcoHardCurrency.SetActive(false);
            m_BuyIcoSoftCurrency.SetActive(false);
        }
        else
        {
            m_BuyPriceContainer.SetActive(true);
            // At most one icon shows: hard currency for AC, soft currency for Gold, and neither
            // for any other currency type.
            m_BuyIcoHardCurrency.SetActive(Controller.SelectedObject.Template.buildCurrencyType == EEconomyCurrencyType.AC);
            m_BuyIcoSoftCurrency.SetActive(Controller.SelectedObject.Template.buildCurrencyType == EEconomyCurrencyType.Gold);
        }

        m_BuyButton.gameObject.SetActive(true);
        m_RotateButton.gameObject.SetActive(true);
        m_CancelButton.gameObject.SetActive(true);

        // The buy price is the template's flat build cost, e.g. a buildCost of 300 shows as the
        // formatted 300.
        m_Price = Controller.SelectedObject.Template.buildCost;
        m_BuyButtonPriceText.text = LocalizationUtil.Format(m_Price);
    }

    private void ShowBuildingUI()
    {
        m_SpeedUpBuildingButton.gameObject.SetActive(true);
        m_InfoButton.gameObject.SetActive(true);
        m_RotateButton.gameObject.SetActive(true);

        SetPriceWithRatio(true, m_SpeedUpBuildingButtonPriceText);
    }

    /// <summary>
    /// Same as ShowBuildingUI, but without the Info button.
    /// </summary>
    private void ShowBuildingVipUI()
    {
        m_SpeedUpBuildingButton.gameObject.SetActive(true);
        m_RotateButton.gameObject.SetActive(true);

        SetPriceWithRatio(true, m_SpeedUpBuildingButtonPriceText);
    }

    private void ShowInfoUI()
    {
        m_CancelButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Branches are tried in order and only the first match applies: a VIP booth with a VIPSystem,
    /// the Wray booth, a sole garbage bin, a decoration, then any other booth.
    /// </summary>
    private void ShowSelectedUI()
    {
        // Just to be safe, if it seems a VIP booth but doesn't have a VIPSystem on its controller, show Infos/Rotate/Sell
        if (Controller.SelectedObject.BoothController.IsVipBooth &&
            Controller.SelectedObject.GetComponent<VIPSystem>() != null)
        {
            // It is a VIP Booth and we have a VIPSystem component on it
            if (Controller.SelectedObject.GetComponent<VIPSystem>().AssignedVIP == null)
            {

                // With no VIP assigned, the booth can take one and can still be sold; Info shows
                // only while it is unbuilt.
                m_AddVipButton.gameObject.SetActive(true);
                if (!Controller.SelectedObject.IsBuilt)
                {
                    m_InfoButton.gameObject.SetActive(true);
                }

                m_RotateButton.gameObject.SetActive(true);
                m_SellButton.gameObject.SetActive(true);
                // The refund is buildCost scaled by refundPercentage, multiplied before dividing,
                // e.g. 400 at 25 gives 400 * 25 / 100 = 100.
                m_SellButtonPriceText.text = LocalizationUtil.Format(Controller.SelectedObject.Template.buildCost * Controller.SelectedObject.Template.refundPercentage / 100);
            }
            else
            {
                // With a VIP assigned, the booth offers neither Sell nor Add VIP.
                m_InfoButton.gameObject.SetActive(true);
                m_RotateButton.gameObject.SetActive(true);
            }
        }
        else if (Controller.SelectedObject.BoothController.Template.referenceId == BoothController.WrayBoothReferenceId)
        {
            // Fills the fever button and may start its countdown. This runs after ToggleUI has
            // stopped coroutines, so the countdown lasts until the next ToggleUI or
            // SetPriceWithRatio call.
            SetFeverModeButtonData();
            m_FeverModeButton.gameObject.SetActive(true);
            m_InfoButton.gameObject.SetActive(true);
            m_RotateButton.gameObject.SetActive(true);
        }
        else if (Controller.SelectedObject.BoothController.BoothType == EBoothType.GarbageBin &&
                 MonoSingleton<ConventionEditorModule>.Instance.GarbageBinsCount == 1)
        {
            // Sell is not offered when the editor counts exactly one garbage bin.
            m_InfoButton.gameObject.SetActive(true);
            m_RotateButton.gameObject.SetActive(true);
        }
        else if (Controller.SelectedObject.BoothController.BoothType == EBoothType.Decoration)
        {
            m_InfoButton.gameObject.SetActive(true);
            m_RotateButton.gameObject.SetActive(true);
            // Decorations offer a return to the inventory instead of Sell.
            m_ReturnToInventoryButton.gameObject.SetActive(true);
        }
        else
        {
            m_InfoButton.gameObject.SetActive(true);
            m_RotateButton.gameObject.SetActive(true);
            m_SellButton.gameObject.SetActive(true);
            m_SellButtonPriceText.text = LocalizationUtil.Format(Controller.SelectedObject.Template.buildCost * Controller.SelectedObject.Template.refundPercentage / 100);
        }
    }

    private void ShowSpeedBuildingConfirmMenu()
    {
        m_SpeedUpConstructionLabel.text = EUiStringId.GetString(EUiStringId.Floor_Object_Editor_Confirm_Speed_Up_Building);

        m_ConfirmationAcceptButton.gameObject.SetActive(true);
        m_ConfirmationCancelButton.gameObject.SetActive(true);
        m_SpeedBuildingConfirmationTag.SetActive(true);
        // The confirmation price keeps refreshing once per second, like the button price.
        SetPriceWithRatio(true, m_SpeedUpBuildingConfirmationPriceText);
    }

    private void ShowSellConfirmMenu()
    {
        m_ConfirmationAcceptButton.gameObject.SetActive(true);
        m_ConfirmationCancelButton.gameObject.SetActive(true);

        m_SellConfirmationLabel.text = EUiStringId.GetString(EUiStringId.Floor_Object_Editor_Confirm_Sell);
        m_SellConfirmationTag.SetActive(true);
        // Same refund formula as the Sell button, so the confirmed amount matches what the button
        // showed.
        m_ConfirmationSellPriceText.text = LocalizationUtil.Format(Controller.SelectedObject.Template.buildCost * Controller.SelectedObject.Template.refundPercentage / 100);
    }

    private void ShowSpeedRepairMenu()
    {
        m_SpeedUpRepairButton.gameObject.SetActive(true);
        m_InfoButton.gameObject.SetActive(true);
        m_RotateButton.gameObject.SetActive(true);
        // false selects the repair cost routine instead of the construction one.
        SetPriceWithRatio(false, m_SpeedUpRepairButtonPriceText);
    }

    private void ShowSpeedRepairConfirmMenu()
    {
        m_SpeedUpRepairLabel.text = EUiStringId.GetString(EUiStringId.Floor_Object_Editor_Confirm_Speed_Up_Repair);

        m_ConfirmationAcceptButton.gameObject.SetActive(true);
        m_ConfirmationCancelButton.gameObject.SetActive(true);
        m_SpeedRepairConfirmationTag.SetActive(true);
        SetPriceWithRatio(false, m_SpeedUpRepairButtonConfirmationPriceText);
    }
    
    /// <summary>
    /// Hides every toggleable button and the four confirmation tags. Labels and price texts are
    /// left as they are, since each Show method overwrites the ones it displays.
    /// </summary>
    public void DisableAllGameObject()
    {
        m_SpeedUpRepairButton.gameObject.SetActive(false);
        m_SpeedUpBuildingButton.gameObject.SetActive(false);
        m_FeverModeButton.gameObject.SetActive(false);
        m_AddVipButton.gameObject.SetActive(false);
        m_BuyButton.gameObject.SetActive(false);
        m_InfoButton.gameObject.SetActive(false);
        m_RotateButton.gameObject.SetActive(false);
        m_SellButton.gameObject.SetActive(false);
        m_CancelButton.gameObject.SetActive(false);
        m_ReturnToInventoryButton.gameObject.SetActive(false);
        m_ConfirmationAcceptButton.gameObject.SetActive(false);
        m_ConfirmationCancelButton.gameObject.SetActive(false);

        m_SellConfirmationTag.gameObject.SetActive(false);
        m_SpeedBuildingConfirmationTag.gameObject.SetActive(false);
        m_SpeedRepairConfirmationTag.gameObject.SetActive(false);
        m_SpeedFeverModeConfirmationTag.gameObject.SetActive(false);
    }

    #endregion

    #region Private Methods
    /// <summary>
    /// Fixed-price counterpart of the coroutines. It stores the price, shows the economy module's
    /// free text for zero or negative values, and then lets the controller recheck affordability.
    /// </summary>
    private void SetPrice(int price, Text aTextField)
    {
        m_Price = price;

        aTextField.text = m_Price <= 0
                    ? MonoSingleton<EconomyModule>.Instance.FreeText
                    : LocalizationUtil.Format(m_Price);

        Controller.UpdateCanBuyCurrentItem();
    }

    private void SetPriceWithRatio(bool aIsBuilding, Text aTextField)
    {
        // Stopping first keeps at most one timer and one price loop running; it also ends a fever
        // countdown.
        StopAllCoroutines();

        if (aIsBuilding)
        {
            // Set up & Timer
            StartCoroutine(SetRemainingTime());
            // Both branches run the same SetRemainingTime loop; only the price routine differs.
            StartCoroutine(SetBuildingPriceRoutine(aTextField));
        }
        else
        {
            // Repair & Timer
            StartCoroutine(SetRemainingTime());
            StartCoroutine(SetRepairPriceRoutine(aTextField));
        }

    }

    private IEnumerator SetBuildingPriceRoutine(Text aTextField)
    {
        while (true)
        {
            // While no construction time remains, the loop polls every frame without touching the
            // text, so the last shown price stays.
            if (Controller.SelectedObject.RemainingConstructionTime <= 0)
                yield return null;
            else
            {
                // Recomputed from the remaining time on each pass, so the rush cost follows the
                // countdown; the controller is notified after each new price.
                m_Price = MonoSingleton<EconomyModule>.Instance.GetRushCostForRemainingTime(Controller.SelectedObject.RemainingConstructionTime);

                aTextField.text = m_Price <= 0
                    ? MonoSingleton<EconomyModule>.Instance.FreeText
                    : LocalizationUtil.Format(m_Price);

                Controller.UpdateCanBuyCurrentItem();

                yield return mWaitingTimeBetweenUpdate;
            }
        }
    }

    private IEnumerator SetRepairPriceRoutine(Text aTextField)
    {
        while (true)
        {
            // Same pattern as the building loop, driven by the remaining repair time and the
            // repair cost.
            if (Controller.SelectedObject.RemainingRepairTime <= 0)
                yield return null;
            else
            {
                m_Price = MonoSingleton<EconomyModule>.Instance.GetRepairCostForRemainingTime(Controller.SelectedObject.RemainingRepairTime);

                aTextField.text = m_Price <= 0
                    ? MonoSingleton<EconomyModule>.Instance.FreeText
                    : LocalizationUtil.Format(m_Price);

                Controller.UpdateCanBuyCurrentItem();

                yield return mWaitingTimeBetweenUpdate;
            }
        }
    }

    private IEnumerator SetRemainingTime()
    {
        while (true)
        {
            // Repair is checked before construction, so an object in repair shows only the repair
            // timer. A built object that is not in repair is polled each frame with no text
            // change.
            if (Controller.SelectedObject.IsInRepair)
            {
                m_RepairTimeLeftText.text = FormatTime(Controller.SelectedObject.RemainingRepairTime);
                yield return mWaitingTimeForTimer;
            }
            else if (!Controller.SelectedObject.IsBuilt)
            {
                m_BuildingTimeLeftText.text = FormatTime(Controller.SelectedObject.RemainingConstructionTime);
                yield return mWaitingTimeForTimer;
            }
            else
            {
                yield return null;
            }
        }
    }

    private static string FormatTime(double aValue)
    {
        // The value is divided by 1000 before formatting, e.g. 90000 is passed on as 90.
        return TimeFormatUtil.FormatTimeFromValue(aValue / 1000f);
    }

    /// <summary>
    /// Handles the back button from the innermost open layer: a visible Cancel acts first, then a
    /// visible confirmation Cancel, then an active menu unselects the object. Returns false only
    /// when the view is inactive.
    /// </summary>
    public override bool ExecuteBackButton()
    {
        if (m_CancelButton.gameObject.activeInHierarchy)
        {
            Controller.OnCancelButtonClicked();
            return true;
        }
        else if (m_ConfirmationCancelButton.gameObject.activeInHierarchy)
        {
            Controller.OnConfirmationCancelClicked();
            return true;
        }
        else if (gameObject.activeInHierarchy)
        {
            MonoSingleton<ConventionEditorModule>.Instance.UnselectCurrentObject(false);
            return true;
        }

        return false;
    }

    #region Fever Mode Methods
    public void SetFeverModeButtonData()
    {
        var requirementForFeverModeUnlocked = Controller.SelectedObject.Template.levelRequirement;
        // Below the template's level requirement the button is locked: not interactable, locked
        // state shown, price hidden and slider full. The status text replaces [x] with the
        // required level, e.g. 12 in place of [x].
        if (MonoSingleton<InventoryModule>.Instance.UserLevel < requirementForFeverModeUnlocked)
        {
            m_FeverModeButton.interactable = false;
            m_ConventionWrayLockedState.SetActive(true);
            m_SpeedFeverModePrice.SetActive(false);
            var xToReplace = EUiStringId.GetString(EUiStringId.General_Unlock_Requirement_Level_Label);
            m_FeverModeStatusText.text = xToReplace.Replace("[x]", LocalizationUtil.Format(requirementForFeverModeUnlocked));
            m_ConventionWrayBoothSlider.value = 1;
        }
        else
        {
            // Unlocked: the price, slider and status depend on whether this booth's
            // WrayBoothController reports fever mode available.
            m_FeverModeButton.interactable = true;
            m_ConventionWrayLockedState.SetActive(false);
            var wrayBooth = Controller.SelectedObject.GetComponent<WrayBoothController>();
            if (wrayBooth.IsFeverModeAvailable)
            {
                m_SpeedFeverModePrice.SetActive(false);
                m_ConventionWrayBoothSlider.value = 0;
                m_FeverModeStatusText.text = EUiStringId.GetString(EUiStringId.Start_Fever_Mode);
            }
            else
            {
                m_SpeedFeverModePrice.SetActive(true);
                // Not yet available: a fixed price of 25 goes through SetPrice, which also updates
                // m_Price and affordability.
                SetPrice(25, m_SpeedUpFeverModeButtonPriceText);
            }
            // Started in both unlocked cases. If fever mode is already available, the routine
            // skips its loop and just reapplies the start state.
            StartCoroutine(UpdateFeverModeTimerRoutine());
        }
    }

    /// <summary>
    /// Counts down once per convention-time second until the buff module's activator reports fever
    /// mode available, then hides the price, enables the button and shows the start text.
    /// </summary>
    IEnumerator UpdateFeverModeTimerRoutine()
    {
        var feverActivator = MonoSingleton<BuffModule>.Instance.WrayBoothFeverModeActivator;
        // The suspend object is created once and yielded on every pass.
        var suspends = MonoSingleton<TimeModule>.Instance.SuspendForSeconds(ETimeContext.Convention, 1f);
        m_ConventionWrayBoothSlider.value = 0;

        while (!feverActivator.IsFeverModeAvailable)
        {
            m_FeverModeStatusText.text = TimeFormatUtil.FormatTimeFromValue(feverActivator.GetDurationBeforeNextFeverMode());
            yield return suspends;
        }

        m_SpeedFeverModePrice.SetActive(false);
        m_FeverModeButton.interactable = true;
        m_ConventionWrayBoothSlider.value = 0;
        m_FeverModeStatusText.text = EUiStringId.GetString(EUiStringId.Start_Fever_Mode);
    }

    private void ShowSpeedFeverModeConfirmMenu()
    {
        m_SpeedUpFeverModeLabel.text = EUiStringId.GetString(EUiStringId.Floor_Object_Editor_Confirm_Speed_Up_FeverMode);

        m_ConfirmationAcceptButton.gameObject.SetActive(true);
        m_ConfirmationCancelButton.gameObject.SetActive(true);
        m_SpeedFeverModeConfirmationTag.SetActive(true);
        // Uses the same fixed price of 25 as the fever button.
        SetPrice(25, m_SpeedUpFeverModeButtonConfirmationPriceText);
    }
    #endregion
    #endregion
}
