/*
 * Shows the details HUD for one selected superfan and keeps it in step with that superfan's rank,
 * tokens, pictures and health. Assigning SuperfanController unhooks the previous superfan,
 * subscribes the view's update methods to the new one's events, refreshes the view and makes the
 * camera follow it. Input, save-unload and Destroy all tear down the same subscriptions. Healing
 * is a two-step flow: the heal button opens a confirmation, and confirming spends hard currency,
 * logs analytics and restores health.
 */
using allalor.conman.input;
using BelmeZa;
using UnityEngine;
using Allalor.ConMan.Tutorial;
using System.Collections;

public class SuperfanDescriptionController : BaseController
{
	private SuperfanController mSuperfanController;

	public SuperfanController SuperfanController
	{
		get { return mSuperfanController; }
		set
		{
			// Returning early on the same controller stops the view's handlers from being
			// subscribed twice to one superfan.
			if (value == SuperfanController)
			{
				return;
			}
			// UnhookSuperfan clears the field, and HookSuperfan reads Superfan through the new
			// field, so the assignment has to sit between these two calls.
			UnhookSuperfan();
			mSuperfanController = value;
			HookSuperfan();
			View.UpdateData(SuperfanController.Superfan);
			CameraUtil.StartFollowing(SuperfanController);
		}
	}

	private Superfan Superfan
	{
		get
		{
			return SuperfanController == null ? null : SuperfanController.Superfan;
		}
	}

	SuperfanDescriptionView View
	{
		get { return (SuperfanDescriptionView)mView; }
	}

	protected override void OnStart()
	{
		base.OnStart();
		SaveModule.Instance.SaveStateUnloaded += OnSaveStateUnloaded;
		InputManager.Instance.OnDown += OnInputDown;
	}

	/// <summary>
	/// Removes its own subscription as well as the input handler, so it runs at most once per
	/// OnStart.
	/// </summary>
	private void OnSaveStateUnloaded()
	{
		SaveModule.Instance.SaveStateUnloaded -= OnSaveStateUnloaded;
		InputManager.Instance.OnDown -= OnInputDown;
		UnhookSuperfan();
	}

	protected override void Destroy()
	{
		// Both handlers are removed on every path; the superfan is unhooked only when one is hooked.
		SaveModule.Instance.SaveStateUnloaded -= OnSaveStateUnloaded;
		InputManager.Instance.OnDown -= OnInputDown;
		if (mSuperfanController == null)
		{
			return;
		}
		UnhookSuperfan();
	}

	/// <summary>
	/// A press that lands on a collider in the world, outside any GUI element, closes the HUD. A
	/// press on the GUI or on empty space leaves it open.
	/// </summary>
	private void OnInputDown(TouchInfo aTouchInfo)
	{
		if (aTouchInfo.m_IsOverGUI || !aTouchInfo.m_ObjectHit.collider)
		{
			return;
		}
		RemoveScreen();
	}

	private void RemoveScreen()
	{
		HUDManager.Instance.RemoveHud(EScreen.HudSuperfanDescription);

		if (SuperfanController == null)
		{
			return;
		}
		CameraUtil.StopFollowing(SuperfanController);
	}

	/// <summary>
	/// Subscribes the six handlers that UnhookSuperfan removes. A change to either list has to be
	/// mirrored in the other, or handlers are left behind.
	/// </summary>
	private void HookSuperfan()
	{
		Superfan.Progression.TokenCollected += View.UpdateToken;
		Superfan.Progression.RankedUp += View.UpdateData;
		Superfan.PictureCollection.PictureTaken += View.UpdatePicture;
		Superfan.PictureCollection.PictureMaximumReached += View.UpdatePicture;
		Superfan.PictureCollection.PictureConsumed += View.UpdatePicture;
		Superfan.Health.HealthUpdated += View.UpdateHealth;
	}

	private void UnhookSuperfan()
	{
		if (SuperfanController == null)
		{
			return;
		}
		Superfan.Progression.TokenCollected -= View.UpdateToken;
		Superfan.Progression.RankedUp -= View.UpdateData;
		Superfan.PictureCollection.PictureTaken -= View.UpdatePicture;
		Superfan.PictureCollection.PictureMaximumReached -= View.UpdatePicture;
		Superfan.PictureCollection.PictureConsumed -= View.UpdatePicture;
		Superfan.Health.HealthUpdated -= View.UpdateHealth;
		// Handlers are removed while the field still points at the old controller, because
		// Superfan is derived from it. Afterwards Superfan returns null.
		mSuperfanController = null;
	}

	public void OnHealButtonClick()
	{
		if (!Superfan.Health.IsHurt)
		{
			return;
		}
		View.SetHealConfirmationActive(true);
	}

	public void OnHealConfirmButtonClick()
	{
		// Health is checked again because it may have changed while the confirmation was open.
		if (!Superfan.Health.IsHurt)
		{
			return;
		}
		int fullHealPrice = Superfan.Health.FullHealPrice;
		Currency hardcurrency = InventoryModule.Instance.GetCurrency(ECurrencyType.Hard);
		
		if (hardcurrency.Quantity < fullHealPrice)
		{
			PopupManager.Instance.ShowNotEnoughCurrencyPopup(hardcurrency.CurrencyType, fullHealPrice, null);
		}
		else
		{
			// The spent total is read before Substract runs. It is then passed to the analytics
			// call and reported as Price.
			int hardCurrencySpentTotal = AnalyticsManager.Instance.SavedData.HardCurrencySpentTotal;
			hardcurrency.Substract(fullHealPrice);
			// HealthFullness is read before RestoreHealthFully, so the event records the health
			// level the superfan had before it was healed.
			LogTransactionAnalytic(Superfan.Id.ToString(), Superfan.Health.HealthFullness, hardCurrencySpentTotal);
			SuperfanController.Health.RestoreHealthFully();
		}
		// The confirmation closes whether or not the purchase went through.
		View.SetHealConfirmationActive(false);
	}

	public void OnHealCancelButtonClick()
	{
		View.SetHealConfirmationActive(false);
	}

	public void OnGetMoreTokenButtonClicked()
	{
		RemoveScreen();
		ShopModule.Instance.OpenShop(EShop.Collectibles);
	}

	public void OnDetailsButtonClicked()
	{
		StartCoroutine(WaitForScreen());
	}
	
	private IEnumerator WaitForScreen()
	{
		// The HR screen is shown first. The HUD is removed and the camera released only after that
		// yield completes.
		yield return ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessourceSuperfan);
		HUDManager.Instance.RemoveHud(EScreen.HudSuperfanDescription);
		CameraUtil.StopFollowing(SuperfanController);
		
		var HRSuperfanScreenData = ConManScreenManager.Instance.GetScreenData(EScreen.HumanRessourceSuperfan).Screen;
		var HRSuperfanscreen = ConManScreenManager.Instance.GetScreen(HRSuperfanScreenData);
		HumanRessourceSuperfanView HumanRessourceSuperfanView = HRSuperfanscreen.GetComponentInChildren<HumanRessourceSuperfanView>();
		HumanRessourceSuperfanView.SelectSuperFanFromConvention(Superfan.Id);
	}

	private void LogTransactionAnalytic(string a_SuperfanName, float a_HealthRatio, int aHardCurrencySpentTotal)
	{
		// The first-purchase event fires once. It needs the last tutorial completed and the saved
		// flag unset, and the flag is set right after logging.
		if ( AnalyticsManager.Instance.SavedData.FirstHCPuchaseLogged == false && TutorialModule.Instance.IsTutorialCompleted( TutorialModule.LAST_FTUE_TUTORIAL_ID ))
		{
			FirstHcPurchaseAnalyticEvent eventFirstHC = new FirstHcPurchaseAnalyticEvent();
			eventFirstHC.Purchase = EHardCurrencyTarget.superFanHealed.ToString();
			eventFirstHC.BattleRatio = AnalyticsManager.Instance.GetBattleRatio();
			AnalyticsManager.Instance.LogEvent(eventFirstHC);
			AnalyticsManager.Instance.SavedData.FirstHCPuchaseLogged = true;
		}

		HcBattleDefeatSuperfanHealedAnalyticEvent analyticsEvent = new HcBattleDefeatSuperfanHealedAnalyticEvent();
		analyticsEvent.Superfan = a_SuperfanName;
		// A ratio of 0.42 becomes 42.
		analyticsEvent.HealthPercent = Mathf.RoundToInt(a_HealthRatio * 100);
		analyticsEvent.BattleRatio = AnalyticsManager.Instance.GetBattleRatio();
		analyticsEvent.Price = aHardCurrencySpentTotal;

		AnalyticsManager.Instance.LogEvent(analyticsEvent);
		FacebookModule.Instance.TrackHardCurrencySpent(aHardCurrencySpentTotal, "HealSuperfan");
	}
}
