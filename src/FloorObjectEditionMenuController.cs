using System;
using BelmeZa;

/// <summary>
/// The menu over the floor object being edited (HudFloorObjectEditionMenu). Its buttons move the
/// menu between states (EditModeState): sell, rush construction, rush repair and rush fever mode ask
/// for a confirmation first; the confirmed actions, buy, cancel, rotate, info and back are passed
/// to ConventionEditorModule through the events. Rushes are paid in hard currency at the price the
/// view shows (View.m_Price).
/// </summary>
public class FloorObjectEditionMenuController : BaseController<FloorObjectEditionMenuView>
{
    private const int SoftCurrencyType = 1;

    private EditModeState mStateBeforeConfirmation = EditModeState.Selected;
    private bool mIsPlacementValid = true;
    private bool mCanBuy = true;

    public event Action OnBuyItemClicked;
    public event Action OnCancelBuyClicked;
    public event Action OnSellItemClicked;
    public event Action OnRotateClicked;
    public event Action OnInfoClicked;
    public event Action OnBackClicked;
    public event Action<int> OnSpeedUpCliked;
    public event Action<int> OnSpeedUpRepairCliked;
    public event Action<int> OnSpeedUpFeverModeCliked;

    public ConventionFloorObject SelectedObject { get; private set; }

    public EditModeState CurrentEditorState
    {
        get { return View != null ? View.CurrentEditorState : EditModeState.None; }
    }

    protected override void Destroy()
    {
        OnBuyItemClicked = null;
        OnCancelBuyClicked = null;
        OnSellItemClicked = null;
        OnRotateClicked = null;
        OnInfoClicked = null;
        OnBackClicked = null;
        OnSpeedUpCliked = null;
        OnSpeedUpRepairCliked = null;
        OnSpeedUpFeverModeCliked = null;
    }

    public void SetSelectedObject(ConventionFloorObject aSelectedObject)
    {
        SelectedObject = aSelectedObject;
    }

    public void ToggleUI(EditModeState aState)
    {
        if (SelectedObject == null)
        {
            return;
        }

        View.ToggleUI(aState);
        UpdateCanBuyCurrentItem();
    }

    public void HideScreen()
    {
        MonoSingleton<HUDManager>.Instance.HideHud(EScreen.HudFloorObjectEditionMenu);
    }

    /// <summary>
    /// The buy button of a new object is usable only while the object sits on a free place.
    /// </summary>
    public void ToggleAcceptButton(bool aIsPlacementValid)
    {
        mIsPlacementValid = aIsPlacementValid;
        RefreshButtons();
    }

    /// <summary>
    /// Checks the shown price against the player's money: the build currency while buying, hard
    /// currency for the rushes.
    /// </summary>
    public void UpdateCanBuyCurrentItem()
    {
        if (SelectedObject == null || !InventoryModule.IsInstantiated)
        {
            return;
        }

        Currency currency = CurrentEditorState == EditModeState.Buy && SelectedObject.Template != null && SelectedObject.Template.buildCurrencyType == SoftCurrencyType
            ? InventoryModule.Instance.SoftCurrency
            : InventoryModule.Instance.HardCurrency;
        mCanBuy = currency == null || currency.Quantity >= View.m_Price;
        RefreshButtons();
    }

    private void RefreshButtons()
    {
        if (View == null)
        {
            return;
        }

        View.m_BuyButton.interactable = mIsPlacementValid && mCanBuy;
        View.m_ConfirmationAcceptButton.interactable = mCanBuy || CurrentEditorState == EditModeState.ConfirmSell;
    }

    #region Buttons
    public void OnBuyButtonClicked()
    {
        OnBuyItemClicked?.Invoke();
    }

    /// <summary>
    /// The info panel shows only the cancel button: there it goes back to the selection.
    /// </summary>
    public void OnCancelButtonClicked()
    {
        if (CurrentEditorState == EditModeState.Info)
        {
            OnBackButtonClicked();
            return;
        }

        OnCancelBuyClicked?.Invoke();
    }

    public void OnRotateButtonClicked()
    {
        OnRotateClicked?.Invoke();
    }

    public void OnInfoButtonClicked()
    {
        mStateBeforeConfirmation = CurrentEditorState;
        ToggleUI(EditModeState.Info);
        OnInfoClicked?.Invoke();
    }

    /// <summary>
    /// Leaves the info panel for the state it was opened from (a booth in construction or repair keeps
    /// its rush button).
    /// </summary>
    public void OnBackButtonClicked()
    {
        ToggleUI(mStateBeforeConfirmation);
        OnBackClicked?.Invoke();
    }

    public void OnSellButtonClicked()
    {
        AskConfirmation(EditModeState.ConfirmSell);
    }

    public void OnSpeedUpBuildingButtonClicked()
    {
        AskConfirmation(EditModeState.ConfirmSpeedBuilding);
    }

    public void OnSpeedUpRepairButtonClicked()
    {
        AskConfirmation(EditModeState.ConfirmSpeedRepair);
    }

    public void OnSpeedUpFeverModeButtonClicked()
    {
        AskConfirmation(EditModeState.ConfirmSpeedFeverMode);
    }

    /// <summary>
    /// The Wray booth's fever mode button: it starts the fever mode once its cooldown is over, and
    /// asks to rush the cooldown before.
    /// </summary>
    public void OnFeverModeButtonClicked()
    {
        FeverModeActivator lActivator = MonoSingleton<BuffModule>.Instance.WrayBoothFeverModeActivator;
        if (!lActivator.IsFeverModeAvailable)
        {
            OnSpeedUpFeverModeButtonClicked();
            return;
        }

        lActivator.ActivateFeverMode();
        MonoSingleton<ConventionEditorModule>.Instance.UnselectCurrentObject();
    }

    private void AskConfirmation(EditModeState aConfirmationState)
    {
        mStateBeforeConfirmation = CurrentEditorState;
        ToggleUI(aConfirmationState);
    }

    public void OnConfirmationAcceptClicked()
    {
        int price = View.m_Price;
        switch (CurrentEditorState)
        {
            case EditModeState.ConfirmSell:
                OnSellItemClicked?.Invoke();
                break;
            case EditModeState.ConfirmSpeedBuilding:
                if (mCanBuy)
                {
                    OnSpeedUpCliked?.Invoke(price);
                }
                break;
            case EditModeState.ConfirmSpeedRepair:
                if (mCanBuy)
                {
                    OnSpeedUpRepairCliked?.Invoke(price);
                }
                break;
            case EditModeState.ConfirmSpeedFeverMode:
                if (mCanBuy)
                {
                    OnSpeedUpFeverModeCliked?.Invoke(price);
                }
                break;
        }
    }

    /// <summary>
    /// Leaves the confirmation for the state it was asked from.
    /// </summary>
    public void OnConfirmationCancelClicked()
    {
        ToggleUI(mStateBeforeConfirmation);
    }
    #endregion
}
