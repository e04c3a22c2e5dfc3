/*
 * Shows medication progress and the rush price for a GameEvent5, switching between a main menu and
 * a rush confirmation menu. Setting GameEvent subscribes to medication updates and redraws, and
 * each redraw checks affordability against hard currency. Button clicks either open the
 * confirmation, show a not-enough-currency popup, or call back into the controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class SickGuyCompleteMenuView : BaseView
{
	public GameObject MainMenu;

	public ButtonIgloo RushEventButton;

	public GameObject RushEventConfirmationMenu;

	public ButtonIgloo ConfirmationRushEventButton;

	public ButtonIgloo CancelRushEventButton;

	public Text ConfirmLabel;

	public Text CompletePrice;

	public Text CompletePriceConfirmation;

	public Text MedicationCountText;

	private GameEvent5 mGameEvent;

	public GameEvent5 GameEvent
	{
		get
		{
			return mGameEvent;
		}
		set
		{
			// Subscribes and redraws immediately; Destroy unsubscribes from the event held at
			// destruction.
			mGameEvent = value;
			mGameEvent.MedicationCollected += OnMedicationCollected;
			UpdateMedicationCount();
		}
	}

	private int MedicationValue
	{
		get
		{
			return GameEvent.CollectedMedication;
		}
	}

	private int CompleteEventCost
	{
		get
		{
			return GameEvent.CompleteEventCost;
		}
	}

	private SickGuyCompleteMenuController Controller
	{
		get
		{
			return (SickGuyCompleteMenuController)mController;
		}
	}

	protected override void Destroy()
	{
		mGameEvent.MedicationCollected -= OnMedicationCollected;
		RushEventButton.onClick.RemoveListener(OnRushEventButtonClicked);
		ConfirmationRushEventButton.onClick.RemoveListener(OnConfirmationRushEventButtonClicked);
		CancelRushEventButton.onClick.RemoveListener(OnCancelRushEventButtonClicked);
	}

	public override void OnModelInitialized(BaseModel aModel)
	{
	}

	public override void OnModelReady(BaseModel aModel)
	{
	}

	public override void OnModelUpdated(BaseModel aModel)
	{
	}

	protected override void Localize()
	{
		ConfirmLabel.text = EUiStringId.GetString(EUiStringId.Ui_Generic_Task_Speedup_For);
	}

	protected override void OnStart()
	{
	}

	protected override void RegisterEvents()
	{
		RushEventButton.onClick.AddListener(OnRushEventButtonClicked);
		ConfirmationRushEventButton.onClick.AddListener(OnConfirmationRushEventButtonClicked);
		CancelRushEventButton.onClick.AddListener(OnCancelRushEventButtonClicked);
	}

	private void OnMedicationCollected(int aCount)
	{
		UpdateMedicationCount();
	}

	private void UpdateMedicationCount()
	{
		// For example, 3 collected of 5 required reads 3/5.
		MedicationCountText.text = string.Format("{0}/{1}", MedicationValue, GameEvent.RequiredMedication);
		CompletePrice.text = CompletePriceConfirmation.text = CompleteEventCost.ToString();
		// The price turns red when it exceeds the hard currency balance, and an open confirmation
		// falls back to the main menu.
		bool isUnaffordable = CompleteEventCost > BelmeZa.MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity;
		CompletePrice.color = ((!isUnaffordable) ? Color.white : Color.red);
		if (isUnaffordable && RushEventConfirmationMenu.activeSelf)
		{
			RushEventConfirmationMenu.SetActive(false);
			MainMenu.SetActive(true);
		}
	}

	private void OnRushEventButtonClicked()
	{
		if (CompleteEventCost > BelmeZa.MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity)
		{
			// Requests only the shortfall: a cost of 10 with 4 held asks for 6.
			BelmeZa.MonoSingleton<PopupManager>.Instance.ShowNotEnoughCurrencyPopup(ECurrencyType.Hard, CompleteEventCost - BelmeZa.MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity, null);
		}
		else
		{
			MainMenu.SetActive(false);
			RushEventConfirmationMenu.SetActive(true);
		}
	}

	private void OnConfirmationRushEventButtonClicked()
	{
		// Confirming hands off to the controller, which raises EventRushConfirmed and then closes
		// the menu.
		Controller.RushEventConfirmed();
	}

	private void OnCancelRushEventButtonClicked()
	{
		Controller.Close();
	}
}
