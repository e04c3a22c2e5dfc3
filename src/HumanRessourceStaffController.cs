/*
 * Runs the staff details screen for one staff type at a time. mSelectedTab holds the current
 * EStaffs value as an int, and every tab change, hire or member pick builds a new
 * HumanRessourceStaffData for Model.Data. The model then finds the selected member and raises its
 * update. InitializeModel expects mScreenData to be a HumanRessourceStaffData. Each exit path goes
 * through HideScreen, which hides the screen, clears the HUD blocker, shows the HUD navigation
 * menu again and unsubscribes OnShopClosed from ShopUtil.ShopClosed.
 */
using BelmeZa;
using UnityEngine;

[RequireComponent(typeof(HumanRessourceStaffView))]
public class HumanRessourceStaffController:BaseController<HumanRessourceStaffModel, HumanRessourceStaffView>
{
	private int mSelectedTab;
	/// <summary>
	/// Tabs run from 1 to StaffTabCount, so EStaffs value 0 is never reached by tab cycling; for
	/// example, an enum with four names gives tabs 1 to 3.
	/// </summary>
	private readonly int StaffTabCount = System.Enum.GetNames(typeof(EStaffs)).Length - 1;

	public void HireStaff()
	{
		// AvailableStaffCount returns -1 for types it does not handle, so those also stop here
		// before any sound or payment.
		if(Model.AvailableStaffCount < 1)
			return;

		ConManAudioManager.Instance.PlaySFX("sfx_inGame_hireStaff", .9f);
		MonoSingleton<InventoryModule>.Instance.GetCurrency(Model.StaffHiringCostCurrency).Substract(Model.StaffHiringCost);
		MonoSingleton<FacebookModule>.Instance.TrackSoftCurrencySpent(Model.StaffHiringCost, "HireStaff");
		// AddStaff runs on the type of the data in place before this assignment, and its returned
		// id becomes the selected member; setting Data looks that member up and raises the model
		// update before the list is rebuilt around it.
		Model.Data = new HumanRessourceStaffData((EStaffs)(byte)mSelectedTab, AddStaff(Model.Data.Type));
		View.PopulateStaffScrollList(Model.Data.Id);
	}

	/// <summary>
	/// Any type other than Security or Promo is added as maintenance staff.
	/// </summary>
	private static int AddStaff(EStaffs aType)
	{
		switch(aType)
		{
			case EStaffs.Security: return MonoSingleton<InventoryModule>.Instance.AddSecurityStaff();
			case EStaffs.Promo: return MonoSingleton<InventoryModule>.Instance.AddPromoStaff();
			default: return MonoSingleton<InventoryModule>.Instance.AddMaintenanceStaff();
		}
	}

	public void LocateSelectedStaff()
	{
        // Needs a selected member, because Data with an Id below 0 leaves mSelectedStaff null.
        CameraUtil.StartFollowing(Model.mSelectedStaff.gameObject);
        HideScreen();
		((Component)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown)).GetComponent<ShowdownHUDController>().ShowBackground();
	}

	public void UpdateSelectedStaff(int aId)
	{
		// aId must match a member that CrowdComponent can find, since the next line reads
		// mSelectedStaff.TaskSystem without a null check.
		Model.Data = new HumanRessourceStaffData((EStaffs)(byte)mSelectedTab, aId);
		View.UpdateDisplay(Model.mSelectedStaff.TaskSystem.AssignedTask != null? HumanRessourceStaffView.EDisplays.ClickedOwnedOnTaskStaff : HumanRessourceStaffView.EDisplays.ClickedOwnedNotTaskingStaff);
	}

	public void NavigateBack()
	{
		// This screen is hidden only in the callback, after the selection screen has been shown.
		ConManScreenManager.Instance.ShowScreen(EScreen.HumanRessourceStaff, OnStaffSelectionScreenDisplayed);
	}
	
	private void OnStaffSelectionScreenDisplayed(UIScreen aScreen)
	{
		HideScreen();

		HumanRessourceStaffSelectionController selectionController = aScreen.GetComponent<HumanRessourceStaffSelectionController>();
		if(selectionController != null)
		{
			selectionController.PlayOpenedAnimation();
		}
	}

	public void CloseScreen()
	{
		((Component)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown)).GetComponent<ShowdownHUDController>().ShowBackground();
		HideScreen();
	}

	public void NavigateStaffTabs(int aDirection)
	{
		// Stops any view coroutines started under these names, so a list still loading for the old
		// tab does not keep filling in.
		View.StopCoroutine("LoadStaffAnim");
		View.StopCoroutine("PopulateStaffScrollList");

		// Wraps at both ends; with StaffTabCount 3, tab 3 plus 1 gives 4, which becomes 1, and tab
		// 1 minus 1 gives 0, which becomes 3.
		mSelectedTab += aDirection;
		mSelectedTab = mSelectedTab > StaffTabCount ? mSelectedTab = 1 : mSelectedTab;
		mSelectedTab = mSelectedTab >= 1 ? mSelectedTab : StaffTabCount;

		// No id is given, so Id is -1 and the model clears the selected member; the list is then
		// rebuilt with nothing selected.
		Model.Data = new HumanRessourceStaffData((EStaffs)(byte)mSelectedTab);
		View.m_NavigationMenuStaffJobNameText.text = View.GetStaffTypeString((EStaffs)(byte)mSelectedTab);
		View.PopulateStaffScrollList(-1);
	}

	public void RushTask()
	{
		// If hard currency is short, the popup is given the shortfall; for example a cost of 10
		// with 4 owned reports 6.
		if(Model.SelectedStaffTaskSpeedUpCost > MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity)
		{
			MonoSingleton<PopupManager>.Instance.ShowNotEnoughCurrencyPopup(ECurrencyType.Hard, Model.SelectedStaffTaskSpeedUpCost - MonoSingleton<InventoryModule>.Instance.HardCurrency.Quantity);
			return;
		}

		Model.mSelectedStaff.OnTaskRushConfirmed();
		View.UpdateDisplay(HumanRessourceStaffView.EDisplays.JustClickedOwnedNotTaskingStaff);
	}

	public void AssignTask(ETasks aTask)
	{
		// The view is refreshed directly because this path does not assign Model.Data, so no model
		// update is raised here.
		Model.mSelectedStaff.TryToAssignTask(aTask, null);

		View.OnModelUpdated(Model);
	}

	private void HideScreen()
	{
		ConManScreenManager.Instance.HideScreen(EScreen.HumanRessourceStaffDetails);
		HUDBlockerUtil.BlockerActive = false;
		((Component)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown)).GetComponent<ShowdownHUDView>().ToggleNavigationMenu(true);
		ShopUtil.ShopClosed -= OnShopClosed;
	}
 
	/// <summary>
	/// The screen opens on the type (and member) it was shown with: its tab, the model's data and
	/// the list of hired members.
	/// </summary>
	protected override void InitializeModel()
	{
		base.InitializeModel();
		// The cast throws if the screen was shown with data of another type.
		HumanRessourceStaffData lData = (HumanRessourceStaffData)mScreenData;
		// Keeps the tab in step with the incoming type, so NavigateStaffTabs counts from the right
		// starting point.
		mSelectedTab = (byte)lData.Type;
		Model.Data = lData;
		View.PopulateStaffScrollList(lData.Id);
	}

	protected override void OnModelUpdated()
	{
		View.OnModelUpdated(Model);
	}

	/// <summary>
	/// Hides the HUD navigation menu; HideScreen removes this handler from ShopUtil.ShopClosed.
	/// </summary>
	private static void OnShopClosed()
	{
		((Component)MonoSingleton<HUDManager>.Instance.GetHudScreen(EScreen.HudShowdown)).GetComponent<ShowdownHUDView>().ToggleNavigationMenu(false);
	}

	protected override void Destroy()
	{

	}
}
