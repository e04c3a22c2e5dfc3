using System;
using BelmeZa;
using com.garrarel.conman.vip.type;

/// <summary>
/// The VIP tab of the human resources menu. A VIP's hire button pays its hire cost (in its
/// template's currency), hires it and seats it, once spawned, at a built VIP booth that has none.
/// A VIP already at work, or no free VIP booth, hires nothing; too little money shows the missing
/// amount.
/// </summary>
public class HumanRessourceVipController : BaseController
{
	/// <summary>
	/// A VIP's hire button: its reference identifier (EVip).
	/// </summary>
	public void HireVip(int aReferenceIdentifier)
	{
		EVip lVip = (EVip)aReferenceIdentifier;
		VipModule lVipModule = MonoSingleton<VipModule>.Instance;
		Vip lTemplate = lVipModule.GetVipTemplate(lVip);
		VIPSystem lBooth = FindFreeVipBooth();
		if (lTemplate == null || lBooth == null || lVipModule.GetVipController(lVip) != null)
		{
			return;
		}

		ECurrencyType lCurrencyType = (ECurrencyType)lTemplate.hireCostCurrencyType;
		Currency lCurrency = MonoSingleton<InventoryModule>.Instance.GetCurrency(lCurrencyType);
		if (!lCurrency.IsEnoughFund(lTemplate.hireCost))
		{
			MonoSingleton<PopupManager>.Instance.ShowNotEnoughCurrencyPopup(lCurrencyType, lTemplate.hireCost - lCurrency.Quantity);
			return;
		}
		lCurrency.Substract(lTemplate.hireCost);

		// The VIP is seated once its object is spawned, even if this screen is closed by then.
		Action<EVip, VIPController> lOnSpawned = null;
		lOnSpawned = (aVip, aController) =>
		{
			if (aVip != lVip)
			{
				return;
			}
			lVipModule.VipSpawned -= lOnSpawned;
			lVipModule.AssignVipToBooth(aVip, lBooth, false);
		};
		lVipModule.VipSpawned += lOnSpawned;
		lVipModule.HireVip(lVip);
		lVipModule.SpawnVip(lVip);
	}

	/// <summary>
	/// Closes the tab and brings back the HUD background.
	/// </summary>
	public void Close()
	{
		HideScreen();
		MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown).GetComponent<ShowdownHUDController>().ShowBackground();
	}

	/// <summary>
	/// A built VIP booth without a VIP (Wray's booth, reference 42, is not one to hire for), or
	/// null.
	/// </summary>
	private static VIPSystem FindFreeVipBooth()
	{
		foreach (BoothController lBooth in CrowdComponent.Instance.ConventionComponent.Booths)
		{
			VipBoothController lVipBooth = lBooth as VipBoothController;
			if (lVipBooth != null && lVipBooth.FloorObject.ReferenceIdentifier != BoothController.WrayBoothReferenceId && lVipBooth.FloorObject.IsBuilt && lVipBooth.VIPSystem.AssignedVIP == null)
			{
				return lVipBooth.VIPSystem;
			}
		}
		return null;
	}

	protected override void Destroy()
	{
	}
}
